using UnityEngine;

/// <summary>
/// Instance is the scene's T, found once and remembered, and found again after that one is
/// destroyed. Where the scene has none, a new GameObject carrying a T is made.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
