/*
 * Attack pickup: grants the collector an attack, skipping null, then defers to GameItem.
 */
using UnityEngine;

public class AttackItem : GameItem 
{
	public const int MAX_COUNT = 2;
	public override Items GetItem(PlayerController player)
	{
		if(player != null){
			player.SetAttack();
		}
		return base.GetItem(player);
	}
}
