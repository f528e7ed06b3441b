/*
 * Barrier pickup: enables the player's barrier, then defers to GameItem.
 */
using UnityEngine;

public class BarrierItem : GameItem 
{
	public Sprite barrierSprite;

	public override Items GetItem(PlayerController player)
	{
		player.SetBarrier();
		return base.GetItem(player);
	}
}
