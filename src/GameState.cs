/// <summary>
/// TITLE is the title menu, READY waits for the first tap, RUNNING is play, OVER follows the
/// player's death.
/// </summary>
public enum GameState
{
	TITLE,
	READY,
	RUNNING,
	OVER
}
