/*
 * A ScriptableObject asset holding a serializable list of character rows: ids, Japanese and
 * English names and descriptions, mission settings, two crystal values and added time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Entity_ChrData : ScriptableObject
{
	public List<Param> param = new List<Param>();
	
	[Serializable]
	public class Param
	{
        public int id;
        public int baseID;
        public string name_ja;
        public string name_en;
        public string desc_ja;
        public string desc_en;
        public int mission_type;
        public int mission_param;

        public int crystal1;
        public int crystal2;

        public int addTime;
	}
}
