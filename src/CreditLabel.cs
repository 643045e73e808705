using UnityEngine;

/// <summary>
/// Credit label.
/// </summary>
public class CreditLabel : MonoBehaviour
{
    public UILabel _label;
    
    /// <summary>
    /// Sets the text.
    /// </summary>
    /// <param name='text'>
    /// Text.
    /// </param>
    public void SetText(string text)
    {
        _label.text = text;
    }
    
    /// <summary>
    /// Sets NGUI fontSize directly. How it scales depends on the label's overflow settings.
    /// </summary>
    public void SetFontSize(int size)
    {
        _label.fontSize = size;
    }
}
