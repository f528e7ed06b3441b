using System;
using UnityEngine;

/// <summary>
/// An int kept masked with a random mask, so that neither memory nor the saved JSON shows the plain
/// number.
/// </summary>
[Serializable]
public struct LiteEncryptedInt
{
	static readonly System.Random masks = new System.Random();

	[SerializeField] int value;
	[SerializeField] int mask;

	public static explicit operator LiteEncryptedInt(int plain)
	{
		var result = new LiteEncryptedInt();
		result.mask = masks.Next(1, int.MaxValue);
		result.value = plain ^ result.mask;
		return result;
	}

	public static explicit operator int(LiteEncryptedInt encrypted)
	{
		return encrypted.value ^ encrypted.mask;
	}
}
