/*
 * On start, in play or edit mode, copies the sprite renderer's sorting layer and order onto the
 * particle system renderer.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(ParticleSystem))]
[ExecuteInEditMode]
public class SetParticleRenderLayerScript : MonoBehaviour
{
	void Start()
	{
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		
		GetComponent<ParticleSystemRenderer>().sortingLayerID = sr.sortingLayerID;
		GetComponent<ParticleSystemRenderer>().sortingOrder   = sr.sortingOrder;
	}
}
