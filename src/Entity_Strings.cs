/*
 * A ScriptableObject asset listing keyed text rows, each with English and Japanese versions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Entity_Strings : ScriptableObject
{
	public List<Param> param = new List<Param>();
	
	[Serializable]
	public class Param
	{
		public string key;
		public string en;
		public string ja;
	}
}
