using UnityEngine;

/// <summary>
/// Base of the title menu's screens.
/// </summary>
public class TopUIBase : MonoBehaviour
{
}
