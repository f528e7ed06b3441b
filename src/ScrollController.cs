/*
 * Turns a horizontal strip of pages into a swipeable pager. A press records the strip's position,
 * and dragging moves the strip with the pointer along x only. On release the page changes when the
 * pointer travelled more than 300 pixels, and FixedUpdate then eases the strip toward that page's
 * slot and shows or hides the prev and next buttons. Child ButtonAnim components get a reference
 * to this trigger on enable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollController : EventTrigger {
	public CanvasGroup rootGroup;

	public int page;
	public Transform pages;
	public int maxPage;

	public GameObject prevBtn;
	public GameObject nextBtn;

    public bool disableDrag = false;

	void OnEnable()
	{
        ButtonAnim[] btnList = gameObject.GetComponentsInChildren<ButtonAnim>();
        foreach (var btn in btnList) {
            btn.parentTrigger = this;
        }

        dragging = false;
        pressed = false;
	}

	Vector3 beginDragPos;
	bool moving;
    bool dragging;
    bool pressed;

	public override void OnDrag (PointerEventData eventData)
	{
        if (pressed) {
            // Vertical movement is dropped, and more than 5 pixels of horizontal travel counts as
            // a drag, which IsMoving reports.
            Vector2 pos = eventData.position - eventData.pressPosition;            
            pos.y = 0;

            if (Mathf.Abs(pos.x) > 5) {
                dragging = true;
            }

            pages.GetComponent<RectTransform>().localPosition = beginDragPos + (Vector3)pos;
        }
	}

	public override void OnPointerDown(PointerEventData eventData)
	{      
        if (disableDrag) {
            return;
        }

        // A press only starts when the Selectable on this object reports itself interactable.
        if (GetComponent<Selectable>().IsInteractable()) {
            pressed = true;
            beginDragPos = pages.GetComponent<RectTransform>().localPosition;
        }        
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
        if (disableDrag) {
            return;
        }

        pressed = false;

        var vec = eventData.position - eventData.pressPosition;
        // A swipe to the right brings the previous page and a swipe to the left the next one;
        // shorter swipes just let the strip slide back.
        if (vec.x > 300) {
			PrevPage ();
        }
        else if (vec.x < -300) {
			NextPage ();
        }
    }

	public bool IsMoving()
	{
		return moving || dragging;
	}

	void FixedUpdate()
	{
		// Pages sit 1136 units apart, so page 2 targets x = -2272. Each step covers 15% of the
		// remaining distance, with rootGroup non-interactable, and the strip snaps into place once
		// it is within 10.
		var pos = -page * 1136;

        if (!pressed) {
            if (Mathf.Abs(pages.transform.localPosition.x - pos) >= 10) {
                rootGroup.interactable = false;
                moving = true;
                var t = pages.transform.localPosition;
                t.x = Mathf.Lerp(t.x, pos, 0.15f);
                pages.transform.localPosition = t;
            } else {
                var t = pages.transform.localPosition;
                t.x = pos;
                pages.transform.localPosition = t;
                rootGroup.interactable = true;
                moving = false;
                dragging = false;
            }
        }

		if (page == 0) {
			prevBtn.SetActive (false);
		} else {
			prevBtn.SetActive (true);
		}
		if (page == maxPage - 1) {
			nextBtn.SetActive (false);
		} else {
			nextBtn.SetActive(true);
		}
	}

	public void OnPrevPage()
	{
        if (moving) {
            return;
        }

        AudioManager.PlayDecide();
		page--;
		if (page < 0) {
			page = 0;
		}
	}

	public void OnNextPage()
	{
        if (moving) {
            return;
        }

        AudioManager.PlayDecide();
		page++;
		if (page >= maxPage) {
			page = maxPage - 1;
		}
	}

    /// <summary>
    /// Swipe versions of OnPrevPage and OnNextPage, without the sound; all four clamp page to
    /// 0..maxPage-1 and ignore requests while the strip is sliding.
    /// </summary>
    public void PrevPage() {
        if (moving) {
            return;
        }

        page--;
        if (page < 0) {
            page = 0;
        }
    }

    public void NextPage() {
        if (moving) {
            return;
        }

        page++;
        if (page >= maxPage) {
            page = maxPage - 1;
        }
    }
}
