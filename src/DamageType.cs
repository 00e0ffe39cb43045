/// <summary>
/// Kind of damage a character reacts to (ChatEvent.OnDamage): Fire picks the hot lines.
/// </summary>
public enum DamageType
{
    None,
    Fire,
}
