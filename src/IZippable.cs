/// <summary>
/// Contract for converting an object to and from bytes, with a size value.
/// </summary>
public interface IZippable
{
  byte[] zip();
  void unzip(byte[] b);
  int Size{get;}
}
