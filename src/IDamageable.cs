/// <summary>
/// Contract for objects with settable hit points and a read-only maximum.
/// </summary>
public interface IDamageable
{
    float HP{get;set;}
    float MaxHP{get;}
}
