/*
 * Finds a costume by id in the serialized character table, building a new Costume from the first
 * matching row, or null.
 */
using UnityEngine;

public class CostumeData : Singleton<CostumeData> 
{
	[SerializeField]
	private Entity_ChrData chrdata;
	public Sprite[] chrSprites;
	public Sprite[] costumeSprites;

	public CostumeData()
	{
		
	}
	
	public Costume GetCostume(int no)
	{
		foreach (Entity_ChrData.Param param in chrdata.param)
		{
			if (param.id== no) return new Costume(param);
		}
		return null;
	}
}
