/*
 * Looks up localized strings by key in the Entity_Strings table and returns the Japanese column or
 * font when UserData.lang is "ja", and the English one otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class StringData : Singleton<StringData> {

    [SerializeField]
    Font font_en;
    [SerializeField]
    Font font_ja;

    [SerializeField]
    Entity_Strings strdata = null;

    Dictionary<string, Entity_Strings.Param> cache = null;

    /// <summary>
    /// Scans the table linearly on the first request for a key and hits the dictionary after that;
    /// the cache holds whole rows, so a language switch needs no reset. Missing keys are not
    /// cached, so each request for one rescans and returns null.
    /// </summary>
    Entity_Strings.Param findByKey(string key)
    {
        if (cache == null) {
            cache = new Dictionary<string, Entity_Strings.Param>();
        }
        if (cache.ContainsKey(key)) {
            return cache[key];
        }

        foreach (Entity_Strings.Param param in strdata.param)
        {
            if (param.key == key)
            {
                cache[key] = param;
                return param;
            }
        }

        return null;
    }

    //// APIs
    public string GetString(string key)
    {
        Entity_Strings.Param p = findByKey(key);
        if (p != null)
        {
            if (Singleton<UserData>.Instance.lang == "ja") {
                return p.ja;
            }
            else {
                return p.en;
            }
        }

        // Unknown keys yield an empty string.
        return string.Empty;
    }
    
    public Font GetFont() {
        if (Singleton<UserData>.Instance.lang == "ja") {
            return font_ja;
        }
        else {
            return font_en;
        }
    }

}
