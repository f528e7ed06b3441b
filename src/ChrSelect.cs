/*
 * Drives the costume selection screen: each entry in skinItems is matched to the costume whose id
 * equals its index, and shows that costume's name, its description or crystal costs, a lock icon
 * and a check mark. OnEnable builds fresh tween collections, runs Setup and starts looping nudges
 * on the prev and next buttons. OnDisable kills every tween those collections hold. A tap reaches
 * OnSelect, which either selects and saves an unlocked costume or runs the UnlockCostume
 * coroutine, which asks for confirmation, spends crystals, plays UnlockAnim and then reruns Setup
 * so every item shows the new state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Analytics;
using DG.Tweening;
using Holoville.HOTween;
using Tweener = DG.Tweening.Tweener;
using LoopType = DG.Tweening.LoopType;

public class ChrSelect : TopUIBase {
    public int page;

    public CanvasGroup rootGroup;

    public Transform pages;

    public GameObject prevBtn;
    public GameObject nextBtn;

    public Text c1;
    public Text c2;

    public ScrollController sc;
    public GameObject[] skinItems;




    /// <summary>
    /// Looping button tweens started in OnEnable, kept so that OnDisable can kill them; infinite
    /// DOTween loops keep running until killed.
    /// </summary>
    List<Tweener> tweeners;
    /// <summary>
    /// Lock-icon pulse per costume id; setItemLocked kills the old entry before writing a new one,
    /// so an id never has two pulses on the same Image.
    /// </summary>
    Dictionary<int, Tweener> lockTweeners;

    void Start() {

    }

    void OnEnable() {
        // Recreated on every enable; OnDisable has already killed the previous contents, so
        // nothing still animating is dropped.
        tweeners = new List<Tweener>();
        lockTweeners = new Dictionary<int, Tweener>();

        Setup();

        // The arrow buttons start hidden; the tweens below still run and only move their anchored
        // positions.
        prevBtn.SetActive(false);
        nextBtn.SetActive(false);

        {
            RectTransform rt = prevBtn.GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector3(30f, 8f, 0f);

            // Bounces the prev button between x 30 and x 50, taking 0.5 s each way; -1 loops with
            // Yoyo reverses direction on every cycle, forever.
            tweeners.Add(
                DOTween.To(
                    () => rt.anchoredPosition,
                    v => rt.anchoredPosition = v,
                    new Vector3(50f, 8f, 0f),
                    0.5f
                ).SetLoops(-1, LoopType.Yoyo)
            );
        }


        {
            RectTransform rt = nextBtn.GetComponent<RectTransform>();
            rt.anchoredPosition = new Vector3(-30f, 8f, 0f);

            // Mirror of the prev button, moving between x -30 and x -50.
            tweeners.Add(
                DOTween.To(
                    () => rt.anchoredPosition,
                    v => rt.anchoredPosition = v,
                    new Vector3(-50f, 8f, 0f),
                    0.5f
                ).SetLoops(-1, LoopType.Yoyo)
            );
        }
    }

    void OnDisable() {
        if (tweeners != null) {
            foreach (Tweener tweener in tweeners) {
                tweener.Kill();
            }
        }

        if (lockTweeners != null) {
            // Killing does not remove the entries; OnEnable replaces the whole dictionary next
            // time.
            foreach (Tweener tweener in lockTweeners.Values) {
                tweener.Kill();
            }
        }
    }

    /// <summary>
    /// Refreshes the crystal totals and every item; it runs on each enable and again after an
    /// unlock, so everything it does must be safe to repeat.
    /// </summary>
    void Setup() {
        c1.text = Singleton<UserData>.Instance.crystalCount1.ToString();
        c2.text = Singleton<UserData>.Instance.crystalCount2.ToString();

        // Item index doubles as costume id, so skinItems must be ordered by costume id starting at
        // 0.
        int id = 0;
        foreach (GameObject item in skinItems) {
            Costume cos = Singleton<CostumeData>.Instance.GetCostume(id);
            setupItem(item, id);
            setItemLocked(item, cos);
            id++;
        }

        // Restores the check mark on the saved costume; an id with no matching item leaves every
        // check off.
        selectItem(Singleton<UserData>.Instance.playerCustomue);
    }

    /// <summary>
    /// Shows exactly one check, on the item whose index equals id; e.g. id 2 turns on the third
    /// item's check and clears all the others.
    /// </summary>
    void selectItem(int id) {
        int i = 0;
        foreach (GameObject item in skinItems) {
            if (i == id) {
                setItemChecked(item, true);
            }
            else {
                setItemChecked(item, false);
            }
            i++;
        }
    }

    /// <summary>
    /// Looks children up by path, so the item prefab must contain items/c1, items/c2, items/Plus,
    /// chr and Text; a missing child makes FindChild return null and the next member access throws.
    /// </summary>
    void setupItem(GameObject item, int id) {

        GameObject image_c1 = item.transform.FindChild("items/c1").gameObject;
        GameObject image_c2 = item.transform.FindChild("items/c2").gameObject;
        GameObject image_plus = item.transform.FindChild("items/Plus").gameObject;

        UIChara chr = item.transform.FindChild("chr").GetComponent<UIChara>();

        chr.SetCostume(id);

        Costume cos = Singleton<CostumeData>.Instance.GetCostume(id);

        Text text = item.transform.FindChild("Text").GetComponent<Text>();
        // The name comes first, in size-25 rich text; the description is appended only for
        // unlocked costumes, so locked ones show just the name and the costs.
        text.text = "<size=25>"+cos.name.str+"</size>\n";

        if (cos.IsUnlocked()) {
            image_c1.SetActive(false);
            image_c2.SetActive(false);
            image_plus.SetActive(false);
            text.text += cos.desc.str;
        }
        else {
            // count tracks how many of the two costs are non-zero, and Plus appears only when both
            // are; e.g. crystal1 5 and crystal2 0 shows only c1 with "5" and hides Plus, while 5
            // and 3 shows both icons and Plus.
            int count = 0;
            if (cos.crystal1 == 0) {
                image_c1.gameObject.SetActive(false);
            }
            else {
                image_c1.gameObject.SetActive(true);
                image_c1.transform.FindChild("Text").GetComponent<Text>().text = cos.crystal1.ToString();
                count++;
            }

            if (cos.crystal2 == 0) {
                image_c2.gameObject.SetActive(false);
            }
            else {
                image_c2.gameObject.SetActive(true);
                image_c2.transform.FindChild("Text").GetComponent<Text>().text = cos.crystal2.ToString();
                count++;
            }

            if (count == 2) {
                image_plus.SetActive(true);
            }
            else {
                image_plus.SetActive(false);
            }
        }

        Button btn = item.transform.GetComponentInChildren<Button>();
        // Setup runs this again on every enable and every unlock, so the old listeners are removed
        // first; otherwise one tap would call OnSelect once for each earlier setup.
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() => {
            OnSelect(item);
        });


    }

    void setItemChecked(GameObject item, bool flag) {
        GameObject image_check = item.transform.FindChild("check").gameObject;
        image_check.SetActive(flag);
    }

    /// <summary>
    /// The lock icon shows when the costume is locked; if the player can already pay both costs, it
    /// also pulses.
    /// </summary>
    void setItemLocked(GameObject item, Costume cos) {
        bool locked = !cos.IsUnlocked();

        GameObject image_lock = item.transform.FindChild("lock").gameObject;
        image_lock.SetActive(locked);
        Image image = image_lock.GetComponent<Image>();
        // Resets alpha to full, since a killed pulse or UnlockAnim's fade can leave the Image
        // partly or fully transparent.
        image.color = Color.white;

        if (lockTweeners.ContainsKey(cos.id)) {
            lockTweeners[cos.id].Kill();
        }

        // Both totals must cover their costs; e.g. totals 10 and 0 against costs 5 and 1 give no
        // pulse.
        if (locked
            && Singleton<UserData>.Instance.crystalCount1 >= cos.crystal1
            && Singleton<UserData>.Instance.crystalCount2 >= cos.crystal2)
        {
            // Alpha swings between 1 and 0.1, taking 0.8 s each way, until the tween is killed.
            lockTweeners[cos.id] = 
                DOTween.To(
                    () => image.color,
                    v => image.color = v,
                    new Color(1f, 1f, 1f, 0.1f),
                    0.8f
                ).SetLoops(-1, LoopType.Yoyo);
        }


    }

    /// <summary>
    /// Spins the lock to 120 degrees, grows it to 1.5 and fades it out, all linear over 0.5 s,
    /// while rootGroup blocks interaction.
    /// </summary>
    IEnumerator UnlockAnim(GameObject item) {
        Image image = item.transform.FindChild("lock").gameObject.GetComponent<Image>();

        rootGroup.interactable = false;

        float duration = 0.5f;
        // Rotation and scale are started without waiting; they share the fade's duration, so
        // waiting on the fade alone covers all three.
        HOTween.To(image.rectTransform, duration, new TweenParms().Prop("localRotation", Quaternion.Euler( 0f, 0f, 120f)).Ease(EaseType.Linear));
        HOTween.To(image.rectTransform, duration, new TweenParms().Prop("localScale", new Vector3(1.5f, 1.5f, 1f)).Ease(EaseType.Linear));


        // WaitForCompletion yields until the fade ends, and interaction comes back only after
        // that.
        yield return StartCoroutine(HOTween.To(image, duration, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).Ease(EaseType.Linear)).WaitForCompletion());


        rootGroup.interactable = true;

        yield return null;
    }

    /// <summary>
    /// Checks funds before asking, so a player who cannot pay sees only the not-enough message and
    /// nothing changes.
    /// </summary>
    IEnumerator UnlockCostume(Costume cos, GameObject obj) {
        if (Singleton<UserData>.Instance.crystalCount1 < cos.crystal1 || Singleton<UserData>.Instance.crystalCount2 < cos.crystal2) {
            yield return StartCoroutine(Singleton<ModalDialog>.Instance.Show(
                ModalDialog.Type.OK,
                Singleton<StringData>.Instance.GetString("MES_NOT_ENOUGH_ITEMS")
            ));
            yield break;
        }

        yield return StartCoroutine(Singleton<ModalDialog>.Instance.Show(
            ModalDialog.Type.Yes_No_RequiredItems,
            Singleton<StringData>.Instance.GetString("MES_UNLOCK_CONFIRM"),
            cos.crystal1,
            cos.crystal2
        ));

        // The answer is read from returnCode once the dialog's coroutine ends; any code other than
        // OK leaves everything untouched.
        if (Singleton<ModalDialog>.Instance.returnCode == ModalDialog.ReturnCode.OK) {
            // Funds are checked again after the dialog instead of relying on the earlier check.
            if (Singleton<UserData>.Instance.crystalCount1 >= cos.crystal1 && Singleton<UserData>.Instance.crystalCount2 >= cos.crystal2) {
                // The unlock flag, both deductions and the new selection are all set before Save,
                // so the saved data holds them together.
                Singleton<UserData>.Instance.UnlockCostume(cos.id);
                Singleton<UserData>.Instance.crystalCount1 -= cos.crystal1;
                Singleton<UserData>.Instance.crystalCount2 -= cos.crystal2;
                Singleton<UserData>.Instance.playerCustomue = cos.id;
                Singleton<UserData>.Instance.Save();


				// Reports the unlock to Unity Analytics with the costume's id and name.
				Analytics.CustomEvent("unlockChr", new Dictionary<string, object>{
					{"chrID", cos.id },
					{"chrName", cos.name.str }
				});

                // The pulse is killed before the fade so that it cannot keep writing the lock
                // Image's alpha while UnlockAnim fades it.
                if (lockTweeners.ContainsKey(cos.id)) {
                    lockTweeners[cos.id].Kill();
                }
                yield return StartCoroutine(UnlockAnim(obj));
                // Setup rebuilds every item so the unlocked one shows its description and the new
                // totals, and it drops pulses the spent crystals no longer cover.
                Setup();
                selectItem(cos.id);
            }
            else {
                yield return StartCoroutine(Singleton<ModalDialog>.Instance.Show(
                    ModalDialog.Type.OK,
                    Singleton<StringData>.Instance.GetString("MES_NOT_ENOUGH_ITEMS")
                ));
            }
        }
    }

    /// <summary>
    /// Returns before any sound or change while sc.IsMoving() is true.
    /// </summary>
    public void OnSelect(GameObject obj) {
        if (sc.IsMoving()) {
            return;
        }

        // Finds the tapped item's index, which is its costume id; an item not in skinItems would
        // leave id equal to skinItems.Length.
        int id = 0;
        foreach (GameObject item in skinItems) {
            if (item == obj) {
                break;
            }
            id++;
        }

        AudioManager.PlayDecide();

        Costume cos = Singleton<CostumeData>.Instance.GetCostume(id);
        // Unlocked costumes are selected and saved at once; locked ones start the unlock
        // coroutine, which OnSelect does not wait for.
        if (cos.IsUnlocked()) {
            selectItem(id);
            Singleton<UserData>.Instance.playerCustomue = id;
            Singleton<UserData>.Instance.Save();
        }
        else {
           // do anim
            StartCoroutine(UnlockCostume(cos, obj));
        }
    }
}
