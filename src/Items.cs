/// <summary>
/// In the order of EntitySpawner's item prefabs.
/// </summary>
public enum Items
{
	ATTACK,
	BARRIER,
	CRYSTAL,
	CRYSTAL2
}
