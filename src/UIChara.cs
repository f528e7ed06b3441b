using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A character shown in the UI, dressed as PlayerController.setCostume dresses the player.
/// </summary>
public class UIChara : MonoBehaviour
{
	public Image body;
	public Image costume;

	public void SetCostume(int id)
	{
		Costume cos = Singleton<CostumeData>.Instance.GetCostume(id);
		body.sprite = Singleton<CostumeData>.Instance.chrSprites[cos.baseID*3];

		if (id > 0)
		{
			costume.enabled = true;
			costume.sprite = Singleton<CostumeData>.Instance.costumeSprites[id];
			if (costume.sprite == null)
			{
				costume.enabled = false;
			}
		}
		else
		{
			costume.enabled = false;
		}
	}
}
