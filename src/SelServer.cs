/*
 * In test mode, taps on this button are counted. The third, fourth and fifth taps set
 * AppConst.bPostInfoToServer, and the sixth resets the count and opens the server list UI. That UI
 * is created from a Resources prefab the first time it is needed.
 */
using UnityEngine;
using UnityEngine.UI;
public class SelServer : MonoBehaviour
{

    UIButton btn;
    SelServerUI Severscr;
    int nClickCount = 0;
    /// <summary>
    /// Loads the ServerList prefab on first access, places it under GUIRoot's Canvas1/GuiCamera1 at
    /// zero position and unit scale, and caches its SelServerUI.
    /// </summary>
    public SelServerUI SelScr
    {
        get
        {
            if (Severscr == null)
            {
                GameObject obj = Resources.Load("ServerList") as GameObject;   //直接加载prefab，使用此方法，Resource路径要写正确
                obj = Instantiate(obj) as GameObject;
                obj.transform.SetParent(GameObject.Find("GUIRoot").transform.FindChild("Canvas1/GuiCamera1"));
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                Severscr = obj.GetComponent<SelServerUI>();
            }

            return Severscr;
        }

    }
    private void Awake()
    {
        // The click listener is added only in test mode, so outside it taps do nothing.
        if (AppConst.bTestMode == true)
        {
            btn = transform.GetComponent<UIButton>();
            btn.onClick.AddListener(BtnCallBack);
        }
    }

    private void BtnCallBack()
    {
        // Taps one to five only count. The tap after the count reaches 5 resets it and opens the
        // list.
        if (nClickCount < 5)
        {
            nClickCount++;
            if (nClickCount > 2)
            {
                AppConst.bPostInfoToServer = true;
            }
            return;
        }

        nClickCount = 0;
        if(SelScr != null)
        {
            SelScr.OpenUI();
        }

    }
}
