/*
 * Stores the latest text passed to OnTextChanged and forwards it to any OnTextChangedEvent
 * subscribers. ShowKeyboard and HideKeyboard only toggle the flag that IsKeyboardActive reports,
 * which starts true.
 */
using UnityEngine;

public class AndroidListener : MonoBehaviour 
{
	public event System.Action<string> OnTextChangedEvent;
    private bool m_keyboardActive = true;
    private string m_curText = string.Empty;
    
    public string GetCurText()
    {
        return m_curText;
    }

    public void ShowKeyboard(string param)
    {
        m_keyboardActive = true;
    }
    
    public void HideKeyboard(string param)
    {
        m_keyboardActive = false;
    }
    
    public void OnTextChanged(string text)
    {
        m_curText = text;
        if (OnTextChangedEvent != null)
			OnTextChangedEvent(text);
    }
    

    public bool IsKeyboardActive()
    {
        return m_keyboardActive;
    }
}
