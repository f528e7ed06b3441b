using UnityEngine;

/// <summary>
/// No behaviour beyond TopUIBase. Start and Update are empty.
/// </summary>
public class CreditScreen : TopUIBase {
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
