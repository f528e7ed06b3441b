/*
 * On each enable, sets the attached Text's font and string for stringKey in the current language;
 * without a Text it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour {

    public string stringKey;



	// Use this for initialization
	void OnEnable () {
        OnChangeLang();
	}

    void OnChangeLang() {
        Text text = GetComponent<Text>();
        if (text != null) {
            text.font = Singleton<StringData>.Instance.GetFont();
            text.text = Singleton<StringData>.Instance.GetString(stringKey);
        }
    }
	
}
