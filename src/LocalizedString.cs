using UnityEngine;
using System;


/// <summary>
/// LocalizedString.
/// String with multiple language support
/// </summary>
[System.Serializable]
public struct LocalizedString
{
	public string ja;
	public string en;
	
	// accessors
	public string str{
		// Both accessors use only the English field; ja is left untouched.
		get { return this.en; }
		set { this.en = value; }
	}
}
