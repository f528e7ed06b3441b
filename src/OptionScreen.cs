/*
 * Settings screen whose three toggles edit the music, sound effect and language fields on the
 * UserData singleton, save them at once and redraw their labels. Listeners are rebound in
 * OnEnable, and the toggles are synced from stored values only once UserData reports it is
 * initialized.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionScreen : TopUIBase {
    public Toggle music;
    public Toggle se;    
    public Toggle lang;

	void OnEnable () {		
        setEventListener(music, OnChangeMusic);
        setEventListener(se, OnChangeSE);
        setEventListener(lang, OnChangeLanguage);

        if (Singleton<UserData>.Instance.isInitialized) {
            Refresh();
        }
	}

    void Refresh() {
        setToggle(music, Singleton<UserData>.Instance.musicEnabled == 1, "Music", "on", "off");
        setToggle(se, Singleton<UserData>.Instance.seEnabled == 1, "Sound", "on", "off");
        // Any language other than ja counts as English and turns the toggle on.
        setToggle(lang, Singleton<UserData>.Instance.lang != "ja", "Language", "EN", "JP");
    }

    /// <summary>
    /// The label shows the title and then both options, with the inactive one greyed by a rich-text
    /// colour tag; for example, flag true gives "Music on/ off" with "off" in grey.
    /// </summary>
    void setToggle(Toggle toggle, bool flag, string title, string s1, string s2){
        toggle.isOn = flag;

        Text label = toggle.GetComponentInChildren<Text>();

        if (label != null) {
            label.text = title + " ";

            if (flag) {
                label.text += s1 + "/ <color=#808080>" + s2 + "</color>";
            }
            else {
                label.text += "<color=#808080>" + s1 + "</color>/ " + s2;
            }
        }
    }

    void setEventListener(Toggle toggle, UnityEngine.Events.UnityAction<bool> func) {
        // Clearing first keeps repeated enables from stacking the same handler.
        toggle.onValueChanged.RemoveAllListeners();
        toggle.onValueChanged.AddListener(func);
    }
    
    void OnChangeMusic(bool v) {
        AudioManager.PlayDecide();
        Singleton<UserData>.Instance.musicEnabled = (v) ? 1 : 0;
        Singleton<UserData>.Instance.Save();
        Refresh();
    }

    void OnChangeSE(bool v) {
        AudioManager.PlayDecide();
        Singleton<UserData>.Instance.seEnabled = (v) ? 1 : 0;
        Singleton<UserData>.Instance.Save();
        Refresh();
    }

    void OnChangeLanguage(bool v) {
        AudioManager.PlayDecide();
        Singleton<UserData>.Instance.lang = (v) ? "en" : "ja";
        Singleton<UserData>.Instance.Save();
        // Lets this object and its children update their text for the new language; objects
        // without an OnChangeLang method are skipped.
        gameObject.BroadcastMessage("OnChangeLang", SendMessageOptions.DontRequireReceiver);
        Refresh();
    }
}
