/// <summary>
/// Contract for objects that carry a settable damage amount.
/// </summary>
public interface IDamager {
  float DamageValue {get;set;}
}
