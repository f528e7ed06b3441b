/*
 * Holds the player's persistent state and writes it to PlayerPrefs as JSON encrypted with
 * EncryptUtil. Awake applies defaults through Init, and Start then calls Load, which overlays
 * saved values, reapplies audio volumes and falls back to costume 0 if the stored one is locked.
 * isInitialized becomes true only after that. Costume unlocks are bits of one long, and each
 * unlock or successful load reports the unlocked count to SocialManager.
 */
using UnityEngine;
using System;

public class UserData : Singleton<UserData> {
    public int playerCustomue;
    public LiteEncryptedInt _highScore;
    public int[] enemyDefeatCount;
    public long costumeUnlockedFlag = 0;
    public int _musicEnabled;
    public int _seEnabled;
    public LiteEncryptedInt _crystalCount1;
    public LiteEncryptedInt _crystalCount2;
    public int videoPlayCount = 0;
    public long lastTimePlayVideo = 0;
    public bool showFirstTutorial = false;
    public string lang;

    /// <summary>
    /// Excluded from the JSON, so a loaded save never sets it.
    /// </summary>
    [NonSerialized]
    public bool isInitialized = false;

    void Awake() {
        Init();
    }


    void Init() {
        enemyDefeatCount = new int[6];

        playerCustomue = 0;
        _highScore = (LiteEncryptedInt)0;
        costumeUnlockedFlag = 0;
        showFirstTutorial = false;
        _crystalCount1 = (LiteEncryptedInt)0;
        _crystalCount2 = (LiteEncryptedInt)0;
        _musicEnabled = 1;
        _seEnabled = 1;
        videoPlayCount = 0;
        lastTimePlayVideo = 0;
        // Costume 0 is unlocked by the defaults; this also reports a count of 1 to SocialManager,
        // which is below every achievement tier.
        UnlockCostume(0);
        
    }

    void Start() {
        Load();
        isInitialized = true;
    }

    /// <summary>
    /// UnlockCostumeNum counts only ids 0 to 29.
    /// </summary>
    private static int MAX_COSTUME = 30;

    public static readonly DateTime UnixEpoch =
        new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        

    public DateTime lastDateTimePlayVideo {
        get {
            return UnixEpoch.AddSeconds (lastTimePlayVideo);
        }
        set {
            // Stores whole seconds since UnixEpoch and drops fractions; e.g. 90.7 s after the
            // epoch is stored as 90. Subtraction ignores DateTimeKind, so pass a UTC time.
            long timestamp = (long)(value - UnixEpoch).TotalSeconds;
            lastTimePlayVideo = timestamp;
        }
    }



    public int highScore {
        get {
            return (int)_highScore;
        }
        set {
            _highScore = (LiteEncryptedInt)value;
        }
    }

    public int crystalCount1 {
        get {
            return (int)_crystalCount1;
        }
        set {
            _crystalCount1 = (LiteEncryptedInt)value;
        }
    }
    public int crystalCount2 {
        get {
            return (int)_crystalCount2;
        }
        set {
            _crystalCount2 = (LiteEncryptedInt)value;
        }
    }

    public int musicEnabled {
        get {
            return _musicEnabled;
        }
        set {
            _musicEnabled = value;
            // Only 1 means on and any other value mutes; the setter pushes the volume to
            // AudioManager right away.
            Singleton<AudioManager>.Instance.SetVolumeBGM((_musicEnabled == 1) ? 1f : 0f);
        }
    }

    public int seEnabled {
        get {
            return _seEnabled;
        }
        set {
            _seEnabled = value;
            Singleton<AudioManager>.Instance.SetVolumeSE((_seEnabled == 1) ? 1f : 0f);
        }
    }

    public bool CostumeUnlocked(int id) {
        // Each id is one bit of the long, so ids must stay within 0 to 63; e.g. id 3 tests mask 8.
        if ((costumeUnlockedFlag & (1L << id)) != 0) {
            return true;
        }
        return false;
    }

    public void UnlockCostume(int id) {
        // Setting a bit that is already set changes nothing, but the achievement report still
        // repeats.
        costumeUnlockedFlag |= (1L << id);

        Singleton<SocialManager>.Instance.UnlockCharacters(UnlockCostumeNum());
    }

    public int UnlockCostumeNum() {
        int num = 0;
        for (int i = 0; i < MAX_COSTUME; ++i) {
            if (CostumeUnlocked(i)) {
                ++num;
            }
        }
        return num;
    }

    public void Clear() {
        // Deletes every PlayerPrefs key, not just the save, then resets the fields and reloads.
        PlayerPrefs.DeleteAll();
        Init();
        Load();
    }

    public void Save() {
        // JsonUtility writes serializable fields, not properties, so the stored score and crystal
        // values come from the underscore fields.
        string json = JsonUtility.ToJson(this);
        // Load must decrypt with the same SaveDataKey.
        json = EncryptUtil.EncryptString(json, EncryptUtil.SaveDataKey());
        PlayerPrefs.SetString("savedata", json);
        Debug.Log("[savedata]\n" + json);

        // Writes PlayerPrefs to disk immediately.
        PlayerPrefs.Save();
    }

    public void Load() {
        

        string json = PlayerPrefs.GetString("savedata", string.Empty);
        json = EncryptUtil.DecryptString(json, EncryptUtil.SaveDataKey());

        if (json != string.Empty) {
            // Overwrites only the fields present in the JSON; assigning through the property
            // setters then sends the loaded volumes to AudioManager.
            JsonUtility.FromJsonOverwrite(json, this);
            musicEnabled = _musicEnabled;
            seEnabled = _seEnabled;
            Singleton<SocialManager>.Instance.UnlockCharacters(UnlockCostumeNum());
        }
        else {


            // With no save, audio is on and lang follows the system language: "ja" for Japanese,
            // otherwise "en".
            musicEnabled = 1;
            seEnabled = 1;
            if (Application.systemLanguage == SystemLanguage.Japanese) {
                lang = "ja";
            }
            else {
                lang = "en";
            }
        }

        // Falls back to costume 0 when the chosen one is not unlocked.
        Costume cos = Singleton<CostumeData>.Instance.GetCostume(playerCustomue);
        if (!cos.IsUnlocked()) {
            playerCustomue = 0;
        }
    }
}
