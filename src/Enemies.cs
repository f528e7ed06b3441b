/// <summary>
/// In the order of EntitySpawner's enemy prefabs; each name is also its pool child under enemyPool.
/// </summary>
public enum Enemies
{
	TRIANGLE,
	CIRCLE,
	DARK,
	RARE
}
