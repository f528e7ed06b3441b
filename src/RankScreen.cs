using UnityEngine;

/// <summary>
/// Rank screen with no behaviour of its own yet.
/// </summary>
public class RankScreen : TopUIBase {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
