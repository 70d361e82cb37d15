using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The message box of the "loading_tips" prefab: shows a text of a given kind.
/// </summary>
public class LocalMsgBox : MonoBehaviour
{
    public void OPenMsg(string strMsg, MsgType type)
    {
        Text text = GetComponentInChildren<Text>();
        if (text != null)
        {
            text.text = strMsg;
        }
        gameObject.SetActive(true);
        Debug.Log("MsgBox " + type + ": " + strMsg);
    }
}

/// <summary>
/// The "waitpanel" prefab, shown while reconnecting; it covers the UI.
/// </summary>
public class WaitPanel : MonoBehaviour
{
    public void ShowReconnectWait()
    {
        gameObject.SetActive(true);
    }

    public void HideReconectWait()
    {
        gameObject.SetActive(false);
    }
}

/// <summary>
/// The test server list of Resources/ServerList (SelServer).
/// </summary>
public class SelServerUI : MonoBehaviour
{
    public void OpenUI()
    {
        gameObject.SetActive(true);
    }
}

/// <summary>
/// iOS in-app purchase; the iOS path is not built (channelSDK's iOS hooks are empty).
/// </summary>
public class IAPiOS
{
}

public static class ExternFunction
{
    /// <summary>
    /// Shows or hides t by its depth: z -3000 is out of view, about -10 is above the ground.
    /// </summary>
    public static void SetAct(Transform t, float z)
    {
        Vector3 pos = t.localPosition;
        t.localPosition = new Vector3(pos.x, pos.y, z);
    }
}
