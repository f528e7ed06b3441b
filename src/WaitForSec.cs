using UnityEngine;

// Same as WaitForSeconds but this yield instrcution stops when the game is paused.
public class WaitForSec : CustomYieldInstruction
{
	private readonly float secondsToWait;
    private float elapsedSec = 0;
	
    public WaitForSec (float secondsToWait)
	{
		this.secondsToWait = secondsToWait;
	}
	
	public override bool keepWaiting 
	{
		get
		{
            // Before boot finishes, time always counts. Afterwards it stops while the game is
            // paused, and at timeScale 0 since deltaTime is 0.
            if (!BootLoader.initialized)
            {
                elapsedSec += Time.deltaTime;
            }
            else if (!GameManager.Instance.isPaused)
            {
                elapsedSec += Time.deltaTime;
            }
            return (elapsedSec < secondsToWait);
		}
	}
}
