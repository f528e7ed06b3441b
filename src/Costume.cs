/*
 * Holds one costume built from a row of the character data table, copying its ids, Japanese and
 * English texts, mission settings, crystal values and time value. missionText turns the mission
 * type and parameter into display text through the string table. IsUnlocked asks the user data
 * about this id.
 */
using UnityEngine;

[System.Serializable]
public class Costume
{
	public int id;
	public int baseID;
	public int partsID;
	public LocalizedString name;
	public LocalizedString desc;
	public LocalizedString missionDesc;
	public MissionType missionType;
	public int missionParam;
	public int crystal1;
	public int crystal2;
	public int addTime;
	
	
	public Costume(Entity_ChrData.Param data)
	{
		id = data.id;
		baseID = data.baseID;
		name.ja = data.name_ja;
		name.en = data.name_en;
		desc.ja = data.desc_ja;
		desc.en = data.desc_en;
		missionType = (MissionType)data.mission_type;
		missionParam = data.mission_param;
		crystal1 = data.crystal1;
		crystal2 = data.crystal2;
		addTime = data.addTime;
	}

	public string missionText
	{
		get
		{
			string s = string.Empty;
			
			// Any type other than these three gives an empty string. For defeat missions, a
			// missionParam above 1 picks the plural string with the count filled in (3 gives the
			// plural with 3 for {0}). A value of 1 or less returns the singular string
			// unformatted.
			switch (missionType)
			{
			case MissionType.PlayTime:
				s = Singleton<StringData>.Instance.GetString("MISSION_TYPE1");
				return string.Format(s, missionParam);
				
			
			case MissionType.DefeatTriangle:
				if (missionParam>1)
				{
					s = Singleton<StringData>.Instance.GetString("MISSON_TYPE2_PLURAL");
					return string.Format(s, missionParam);
				}
				else
				{
					s = Singleton<StringData>.Instance.GetString("MISSON_TYPE2");
					return s;
				}
				
			case MissionType.DefeatCircle:
				if (missionParam>1)
				{
					s = Singleton<StringData>.Instance.GetString("MISSON_TYPE3_PLURAL");
					return string.Format(s, missionParam);
				}
				else
				{
					s = Singleton<StringData>.Instance.GetString("MISSON_TYPE3");
					return s;
				}
				
			default:
				return string.Empty;

			}
		}
	}
	
	public bool IsUnlocked()
	{
		return UserData.Instance.CostumeUnlocked(id);
	}
}
