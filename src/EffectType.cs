/// <summary>
/// Effect kinds, valued 0 to 2 in declaration order: Explosion, Fire, Blood.
/// </summary>
public enum EffectType
{
	Explosion,
	Fire,
	Blood
}
