/// <summary>
/// Told of the game's updates: 0 start, 10 a kill's bonus time, 11 a combo, 20 game over.
/// </summary>
public interface IGameObserver
{
	void OnGameStateUpdate(int updateID);
}
