/*
 * Writes the live input state into two text fields each frame: the number of active touches, and
 * which mouse button is held. Buttons are checked left, right, then middle, so only the first one
 * held is reported.
 */
using TMPro;
using UnityEngine;

public class DebugScreen : MonoBehaviour
{
    [SerializeField] private TMP_Text m_mouseDebug;
    [SerializeField] private TMP_Text m_touchDebug;
    private void Update() {
        if(Input.touchCount > 0)
        {
            m_touchDebug.text = "Touching with " + Input.touchCount + " fingers";
        }
        else
        {
            m_touchDebug.text = "No touching detected";
        }


        if(Input.GetMouseButton(0)){
            m_mouseDebug.text = "The left mouse button is being held down.";
        }
        else if(Input.GetMouseButton(1)){
            m_mouseDebug.text = "The right mouse button is being held down.";
        }
        else if(Input.GetMouseButton(2)){
            m_mouseDebug.text = "The middle mouse button is being held down.";
        }
        else
            m_mouseDebug.text = "No clicking detected";
    }
}
