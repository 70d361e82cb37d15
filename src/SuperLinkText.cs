/*
 * Turns a Text into a clickable link. CreateSuperLink stores up to five integer parameters and
 * lays a line of underscores over the Text; this line is cloned from the Text, stretched to cover
 * it and carries a Button. A click calls the named callback with those parameters, on the panel's
 * script when a panel is set and otherwise as a global method. CloseSuperLink hides the line, and
 * a later CreateSuperLink shows it again.
 */
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;

public class SuperLinkText : MonoBehaviour
{

    public Text content;
    public Transform panel;

    private Text underline;
	public string callback;
	private int mParam1;
	private int mParam2;
	private int mParam3;
	private int mParam4;
	private int mParam5;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

	public void CreateSuperLink(int param1 = 0, int param2 = 0, int param3 = 0, int param4 = 0, int param5 = 0)
    {
        if (content == null)
        {
            return;
        }
		mParam1 = param1;
		mParam2 = param2;
		mParam3 = param3;
		mParam4 = param4;
		mParam5 = param5;
        // The clone is made only once and then reused; its Button routes clicks to onClickBtn.
        if (underline == null)
        {
            underline = Instantiate(content);
            underline.name = "Underline";
            underline.transform.SetParent(content.transform);
            underline.raycastTarget = true;
            Button btn = underline.gameObject.AddComponent<Button>();
            btn.onClick.AddListener(onClickBtn);
        }
        underline.gameObject.SetActive(true);
        RectTransform rect = underline.rectTransform;
        rect.anchoredPosition3D = Vector3.zero;
        rect.offsetMax = Vector2.zero;
        rect.offsetMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.anchorMin = Vector2.zero;
        underline.text = "_";
        float width = underline.preferredWidth;
        float contentWidth = content.preferredWidth;
        // Underscores are repeated to roughly match the text width: a 100-wide text with 10-wide
        // underscores gets 10. The loop starts at 1 because one underscore is already set, so at
        // least one remains.
        int count = (int)Mathf.Round(contentWidth / width);
        for (int i = 1; i < count; i++)
        {
            underline.text += "_";
        }
    }

    public void CloseSuperLink()
    {
        if (content == null)
        {
            return;
        }
        Transform trans = content.transform.FindChild("Underline");
        if (trans != null)
        {
            trans.gameObject.SetActive(false);
        }
    }

    void onClickBtn()
    {
        // Nothing is called when the callback is null or empty.
        if (callback != null && callback != string.Empty)
        {
            if (panel != null)
            {
				Util.CallMethod(panel.name, callback, mParam1, mParam2, mParam3, mParam4, mParam5);
            }
            else
            {
                Util.CallGlobalMethod(callback, mParam1, mParam2, mParam3, mParam4, mParam5);
            }
        }
    }

}
