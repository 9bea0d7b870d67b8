/*
 * Switches the active dancer to this button's index when clicked.
 */
using UnityEngine;

public class BtnDancer : MonoBehaviour {
    public int NUM;
    void OnClick()
    {
        DanceController.Instance.SetDancer(NUM);
    }
}
