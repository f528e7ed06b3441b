// Stand-in for NGUI: panels and sprites keep their alpha, colour and size; nothing is drawn.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1;
}

public class UISprite : MonoBehaviour
{
	public Color color = Color.white;
	public int width;
	public int height;
	/// <summary>The placeholder art, whose size is the sprite's own.</summary>
	public Sprite sprite;

	public float alpha { get { return color.a; } set { color.a = value; } }

	public void MakePixelPerfect()
	{
		width = (int)sprite.rect.width;
		height = (int)sprite.rect.height;
	}
}

public class UICamera : MonoBehaviour { }

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = (GameObject)Object.Instantiate(prefab);
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}
}
