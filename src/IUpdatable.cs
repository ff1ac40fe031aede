/// <summary>
/// Contract for objects that refresh their state and link to a parent updatable.
/// </summary>
public interface IUpdatable
{
    IUpdatable Parent { get; set; }
    void UpdateState();
}
