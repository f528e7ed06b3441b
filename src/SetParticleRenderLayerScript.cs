using UnityEngine;

/// <summary>
/// Particles take the sprite's sorting layer and order once at Start, in the editor too.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(ParticleSystem))]
[ExecuteInEditMode]
public class SetParticleRenderLayerScript : MonoBehaviour
{
	void Start()
	{
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		
		GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerID = sr.sortingLayerID;
		GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder   = sr.sortingOrder;
	}
}
