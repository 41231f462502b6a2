/// <summary>
/// Decal kinds, valued from zero in declaration order: BulletHole is 0, GlowHole is 1.
/// </summary>
public enum DecalType
{
	BulletHole,
	GlowHole
}
