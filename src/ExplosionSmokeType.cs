/// <summary>
/// Smoke kinds, valued 0 to 2 in declaration order: Smokey, Firey, Purple.
/// </summary>
public enum ExplosionSmokeType
{
	Smokey,
	Firey,
	Purple
}
