/*
 * Debug panel whose toggles write the static muteki and alwaysAttack flags for other code to read.
 * Its buttons add time, spawn an enemy of a given kind, show an ad, grant crystals or wipe the
 * save. Show slides the window in or out by its anchored position, and Update prints GameManager's
 * speedBias every frame.
 */
using UnityEngine;
using UnityEngine.UI;


public class DebugWindow : Singleton<DebugWindow> {
    public static bool muteki = false;
    public static bool alwaysAttack = false;


    public GameObject panel;
    public Toggle mutekiToggle;
    public Toggle alwaysAttackToggle;
    public Toggle alwaysAdsToggle;
    public Text speedText;


    bool showing = false;
    // Use this for initialization
    void Start() {
        // Starts slid out, with panel inactive.
        Show(false);
        panel.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        speedText.text = string.Format("Speed: {0}", Singleton<GameManager>.Instance.speedBias);
    }

    public void Show(bool flag) {
        showing = flag;

        RectTransform rt = GetComponent<RectTransform>();
        // y 0 when shown and y -480 when hidden; showing records the state that OnShow toggles.
        rt.anchoredPosition = new Vector2(0f, flag ? 0 : -480);
    }

    public void OnShow() {
        AudioManager.PlayDecide();
        Show(!showing);
    }

    public void OnMuteki(Toggle toggle) {
        muteki = toggle.isOn;
    }
    public void OnAlwaysAttack(Toggle toggle) {
        alwaysAttack = toggle.isOn;
    }

    public void Add1Min() {
        Singleton<GameManager>.Instance.AddTime(60);
    }

    public void PopRareEnemey() {
        Singleton<GameManager>.Instance.spawner.SpawnOneEnemy(Enemies.RARE);
    }

    public void PopDarkEnemey() {
        Singleton<GameManager>.Instance.spawner.SpawnOneEnemy(Enemies.DARK);
    }


    public void OnPlayAD() {
        Singleton<AdsManager>.Instance.ShowAd();
    }

    public void OnGetCrystals() {
        // Adds 1000 to each total and saves at once, so the grant survives a restart.
        Singleton<UserData>.Instance.crystalCount1 += 1000;
        Singleton<UserData>.Instance.crystalCount2 += 1000;

        Singleton<UserData>.Instance.Save();
    }

    public void OnClearSavedata() {
        Singleton<UserData>.Instance.Clear();
    }

    public void OnHide() {
        Show(false);
    }

}
