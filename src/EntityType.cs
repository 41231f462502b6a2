/// <summary>
/// What the peers create for an entity they are told about; sent as its number.
/// </summary>
public enum EntityType
{
	Player,
	Hero,
	Stinq,
	ShitOgre,
	CrapoDemon,
	EffectsController,
	GameController,
	HeroController,
	MapController,
	EnemyController,
	WaveController,
	ProjectileController,
	ChatController
}
