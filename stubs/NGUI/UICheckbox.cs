// Replaces NGUI's UICheckbox class for this project.
using UnityEngine;

/// <summary>A toggle; checkboxes sharing a radioButtonRoot form a group where one is checked.</summary>
public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public OnStateChange onStateChange;
    public bool startsChecked;
    public Transform radioButtonRoot;

    [SerializeField]
    private bool m_checked;

    public bool isChecked
    {
        get { return m_checked; }
        set
        {
            if (value == m_checked)
            {
                return;
            }
            if (value && radioButtonRoot != null)
            {
                UncheckGroup(radioButtonRoot);
            }
            // This stub only sets the field and calls the delegate, while NGUI's UICheckbox also
            // fades its checkSprite and messages its eventReceiver.
            m_checked = value;
            if (onStateChange != null)
            {
                onStateChange(value);
            }
        }
    }

    private void Start()
    {
        m_checked = !startsChecked;
        isChecked = startsChecked;
    }

    /// <summary>The message a tap sends.</summary>
    public void OnClick()
    {
        isChecked = radioButtonRoot != null || !m_checked;
    }

    private void UncheckGroup(Transform t)
    {
        UICheckbox other = t.GetComponent<UICheckbox>();
        if (other != null && other != this && other.radioButtonRoot == radioButtonRoot)
        {
            other.isChecked = false;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            UncheckGroup(t.GetChild(i));
        }
    }
}
