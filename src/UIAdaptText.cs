/*
 * Sets a Text's string and colour, then sets the height of each given RectTransform to the text's
 * preferred height plus the top and bottom padding, and returns that height.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAdaptText : MonoBehaviour
{

    private Text UiText;
    private Vector2 vSize;
    private float fValue;

    private void Init()
    {
        if (UiText != null)
        {
            return;
        }
        UiText = transform.GetComponent<Text>();
    }

    public float SetText(string str, float fUpOffset, float fDownOffset, Color TextCol, params RectTransform[] RectArray)
    {
        Init();
        if (UiText == null)
        {
            // Without a Text on this object it returns 0 and changes nothing.
            return 0.0f;
        }
        UiText.text = str;
        UiText.color = TextCol;

        fValue = UiText.preferredHeight + fUpOffset + fDownOffset;
        if (RectArray != null)
        {
            for (int i = 0; i < RectArray.Length; ++i)
            {
                vSize = RectArray[i].sizeDelta;
                vSize.y = fValue;
                RectArray[i].sizeDelta = vSize;
            }
            
        }

        return fValue;
    }
}
