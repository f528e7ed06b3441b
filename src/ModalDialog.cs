/*
 * Shows a modal message box as a coroutine that the caller yields on. Show activates the root and
 * has setupDialogType pick the button labels, cost slots and panel size for the chosen Type. It
 * then fades the CanvasGroup in and loops until OnOK or OnCancel clears isOpen, then fades out and
 * deactivates. returnCode is reset to Cancel at the start of each Show and is final only once the
 * coroutine has finished, so callers read it after the yield.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using UnityEngine.UI;

public class ModalDialog : Singleton<ModalDialog>
{
    public enum ReturnCode {
        Cancel,
        OK,
    }

    public enum Type {
        OK_Cancel,
        Yes_No,
        OK,
        Yes_No_RequiredItems,
        OK_Items,
        Continue
    }    

    public ReturnCode returnCode;
    
    [SerializeField]
    private CanvasGroup root;
    
    [SerializeField]
    private RectTransform panel;

    [SerializeField]
    private Text text;

    [SerializeField]
    private Button okBtn;

    [SerializeField]
    private Button cancelBtn;

    [SerializeField]
    private GameObject itemBox;

    [SerializeField]
    private GameObject itemOwnedBox;

    /// <summary>
    /// Set true once the fade-in completes; clearing it from OnOK or OnCancel releases the wait
    /// loop in Show.
    /// </summary>
    bool isOpen = false;
    ModalDialog.Type type = ModalDialog.Type.OK_Cancel;

    // Use this for initialization
    void Start () {
        root.gameObject.SetActive(false);
    }

    void setButtonText(Button btn, string text) {
        btn.GetComponentInChildren<Text>().text = text;
    }

    /// <summary>
    /// c1 and c2 are two cost amounts, and a zero hides that slot. Panel height grows with the
    /// message: baseHeight plus preferredHeight minus 40, so a 100-pixel message gives 260, and the
    /// item rows add 32 more.
    /// </summary>
    void setupDialogType(Type _type, string msg, int c1, int c2, bool centeringText)
    {
        type = _type;

        if (centeringText)
        {
            this.text.alignment = TextAnchor.UpperCenter;
        }
        else
        {
            this.text.alignment = TextAnchor.UpperLeft;
        }

        if (type == Type.Continue)
        {
            // Continue dialogs start with a blank line above the message.
            msg = "\n" + msg;
        }

        this.text.text = msg;

        int width = 600;
        int baseHeight = 200;
        int buttonHeight = 120;

        Rect rect = panel.rect;
        int height = baseHeight + ((int)this.text.preferredHeight - 40);

        int numButtons = 2;

        // Both buttons are re-enabled on every call because an earlier one-button dialog leaves
        // the cancel button hidden.
        okBtn.gameObject.SetActive(true);
        cancelBtn.gameObject.SetActive(true);
        
        switch (type)
        {
            case Type.OK_Cancel:
                setButtonText(okBtn, "OK");
                setButtonText(cancelBtn, "Cancel");
                break;

            case Type.Yes_No_RequiredItems:
            case Type.Continue:
                // Fall Through
            case Type.Yes_No:
                setButtonText(okBtn, "Yes");
                setButtonText(cancelBtn, "No");
                break;

            case Type.OK_Items:
                // Fall Through
            case Type.OK:
                setButtonText(okBtn, "OK");
                numButtons = 1;
                break;
        }

        if (numButtons == 1)
        {
            cancelBtn.gameObject.SetActive(false);
        }

        Text itemText = itemBox.transform.Find("Text").GetComponent<Text>();
        Text c1Text = itemBox.transform.Find("c1/Text").GetComponent<Text>();
        Text c2Text = itemBox.transform.Find("c2/Text").GetComponent<Text>();
        var plus = itemBox.transform.FindChild("Plus").gameObject;

        // cCount counts the non-zero amounts, and the plus sign appears only when both are shown;
        // for example c1 = 5, c2 = 0 shows just the c1 slot with no plus.
        int cCount = 0;
        if (c1 != 0) {
            c1Text.transform.parent.gameObject.SetActive(true);
            c1Text.text = c1.ToString();
            cCount++;
        } else {
            c1Text.transform.parent.gameObject.SetActive(false);            
        }

        if (c2 != 0) {
            c2Text.transform.parent.gameObject.SetActive(true);
            c2Text.text = c2.ToString();
            cCount++;
        } else {
            c2Text.transform.parent.gameObject.SetActive(false);            
        }

        if (cCount == 2) {
            plus.SetActive(true);
        } else {
            plus.SetActive(false);
        }

        switch (type)
        {
            // These types show the required-items row with its caption, OK_Items shows the cost
            // slots without the caption, and every other type hides the row.
            case Type.Yes_No_RequiredItems:
                // Fall Through
            case Type.Continue:
                height += 32;
                itemBox.gameObject.SetActive(true);
                itemText.gameObject.SetActive(true);
                itemText.text = Singleton<StringData>.Instance.GetString("MES_ITEM_REQUIRED");
                break;

            case Type.OK_Items:
                height += 32;
                itemBox.gameObject.SetActive(true);
                itemText.gameObject.SetActive(false);
                break;

            default:
                itemBox.gameObject.SetActive(false);
                break;
        }

        // 所持アイテム
        if (type == Type.Continue)
        {
            // Only Continue dialogs show the owned-items row, filled from the user's two crystal
            // counts whatever c1 and c2 are.
            itemOwnedBox.gameObject.SetActive(true);

            itemText = itemOwnedBox.transform.Find("Text").GetComponent<Text>();
            itemText.text = Singleton<StringData>.Instance.GetString("MES_ITEM_OWNED");
            c1Text = itemOwnedBox.transform.Find("c1/Text").GetComponent<Text>();
            c2Text = itemOwnedBox.transform.Find("c2/Text").GetComponent<Text>();

            c1Text.transform.parent.gameObject.SetActive(true);
            c1Text.text = Singleton<UserData>.Instance.crystalCount1.ToString();
            c2Text.transform.parent.gameObject.SetActive(true);
            c2Text.text = Singleton<UserData>.Instance.crystalCount2.ToString();
        }
        else
        {
            itemOwnedBox.gameObject.SetActive(false);
        }

        panel.sizeDelta = new Vector2(width, height);
    }

    public bool IsShowing() {
        // True from the start of Show until the fade-out ends; activeInHierarchy also reads false
        // if a parent object is inactive.
        return root.gameObject.activeInHierarchy;
    }

	public IEnumerator Show(Type _type, string msg, int c1 = 0, int c2 = 0, bool centeringText = true) {
        root.gameObject.SetActive(true);

        // Reset so a value left from an earlier dialog never carries into this one.
        returnCode = ReturnCode.Cancel;
        // Input stays off during the fade-in so a tap can't end the dialog before it is fully
        // visible.
        root.interactable = false;

        setupDialogType(_type, msg, c1, c2, centeringText);

        root.alpha = 0f;
        yield return StartCoroutine(HOTween.To(root, 0.1f, new TweenParms().Prop("alpha", 1).Ease(EaseType.Linear)).WaitForCompletion());

        root.interactable = true;

        isOpen = true;

        // Wait For Complete Dialog
        while (isOpen) {
            yield return null;
        }

        root.interactable = false;

        yield return StartCoroutine(HOTween.To(root, 0.1f, new TweenParms().Prop("alpha", 0).Ease(EaseType.Linear)).WaitForCompletion());

        root.gameObject.SetActive(false);
    }

    public void OnOK()
    {
        AudioManager.PlayDecide();
        // returnCode is set before isOpen is cleared, so Show sees the final value when it resumes
        // on the next frame.
        returnCode = ReturnCode.OK;
        isOpen = false;
    }

    public void OnCancel()
    {
        AudioManager.PlayDecide();
        returnCode = ReturnCode.Cancel;
        isOpen = false;
    }
}
