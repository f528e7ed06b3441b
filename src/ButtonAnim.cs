using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Shrinks a little while pressed. While parentTrigger scrolls it does nothing, so a swipe doesn't
/// animate the buttons it crosses.
/// </summary>
public class ButtonAnim : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public ScrollController parentTrigger;

	public void OnPointerDown(PointerEventData eventData)
	{
		if (parentTrigger != null && parentTrigger.IsMoving())
			return;

		transform.localScale = new Vector3(0.9f, 0.9f, 1f);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (parentTrigger != null && parentTrigger.IsMoving())
			return;

		transform.localScale = Vector3.one;
	}
}
