/// <summary>
/// Shotgun comes first: it is the weapon a hero starts with.
/// </summary>
public enum WeaponType
{
	Shotgun,
	RocketLauncher,
	RocketChainsawLauncher
}
