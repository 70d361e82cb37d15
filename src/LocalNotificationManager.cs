using UnityEngine;
using LuaFramework;

public class LocalNotificationManager : MonoBehaviour
{
    protected static LuaFramework.GameManager m_gameMgr;
    protected LuaFramework.GameManager gamemager
    {
        get
        {
                if (null == m_gameMgr) {
                
                    m_gameMgr = AppFacade.Instance.GetManager<LuaFramework.GameManager>("GameManager");
            }
            return m_gameMgr;
        }
    }
    void Awake()
    {
        this.CleanNotification();
    }

    void OnApplicationPause(bool isPause)
    {
        if (null != gamemager && this.gamemager.GetGameState() >= (int)GameState.Game_Playing)
        {
            if (isPause)
            {
#if (UNITY_ANDROID || UNITY_IPHONE )
                Util.CallGlobalMethod("registerProgressLocalNotify");
#endif
            }
            else
            {
                this.CleanNotification();
            }
        }

    }

    public void SendNotification(int id, long delay, string title, string message)
    {
        LocalNotification.SendNotification(id, delay, title, message, new Color32(0xff, 0x44, 0x44, 255), true, true, true, string.Empty);        
    }

    private void CleanNotification()
    {
        LocalNotification.ClearNotifications();
    }
}
