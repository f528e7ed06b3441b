using UnityEngine;
/// <summary>
/// Attaching this script to a UI element will make it always remain visible no matter the resolution or the origin of the UI.
/// Useful when creating UI for 3D games.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
	
	Camera mCam;
	
	void Start ()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null) sourceCamera = Camera.main;
	}
	
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			
			// Viewport rects are normalized with the origin at the bottom left, so y comes from
			// bottomRight. For example, tl.x of 200 on a 1000-pixel-wide screen gives x = 0.2.
			Rect rect = new Rect(
				tl.x / Screen.width,
				br.y / Screen.height,
				(br.x - tl.x) / Screen.width,
				(tl.y - br.y) / Screen.height);
			
			// Scaling by the height fraction keeps world units per pixel equal to a full-screen
			// camera of size fullSize. For example, half the screen height gives size 0.5.
			float size = fullSize * rect.height;
			
			// Assign only on change.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
