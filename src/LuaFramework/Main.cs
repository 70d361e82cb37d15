/*
 * Registers each manager component found on the shared game-manager object with the facade under a
 * string key, then initialises the GameManager, and afterwards checks a static flag every frame to
 * carry out an app restart. Other code looks managers up by these keys, so the key strings, not
 * the types, are what callers depend on. The SDK manager is stored under "SDK" rather than under
 * its type name.
 */
using UnityEngine;
namespace LuaFramework
{
    public class Main : MonoBehaviour
    {
        /// <summary>
        /// Static so that any code can request a restart by setting it; Update acts on it on the
        /// next frame and then clears it.
        /// </summary>
        public static bool bRestart = false;

        void Start()
        {
            // Object here is UnityEngine.Object. GetComponent returns null when a component is
            // missing, and that null is passed on to AddManager as it is.
            Object tempManager = null;
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<UpdateManager>();
            AppFacade.Instance.AddManager("UpdateManager", tempManager);
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<ImageManger>();
            AppFacade.Instance.AddManager("ImageManager", tempManager);
            //添加UI管理器
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<PanelManager>();
            AppFacade.Instance.AddManager("PanelManager", tempManager);
            //添加计时器管理模块
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<TimerManager>();
            AppFacade.Instance.AddManager("TimerManager", tempManager);
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<DBManager>();
            AppFacade.Instance.AddManager("DBManager", tempManager);
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<NetworkManager>();
            AppFacade.Instance.AddManager("NetworkManager", tempManager);
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<MapManager>();
            AppFacade.Instance.AddManager("MapManager", tempManager);
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<CityManager>();
            AppFacade.Instance.AddManager("CityManager", tempManager);
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<MusicManager>();
            AppFacade.Instance.AddManager("MusicManager", tempManager);
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<LuaManager>();
            AppFacade.Instance.AddManager("LuaManager", tempManager);
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<MarchManager>();
            AppFacade.Instance.AddManager("MarchManager", tempManager);
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<WarManager>();
            AppFacade.Instance.AddManager("WarManager", tempManager);
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<CacheManager>();
            AppFacade.Instance.AddManager("CacheManager", tempManager);
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<ChatManager>();
            AppFacade.Instance.AddManager("ChatManager", tempManager);
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<SDKManager>();
            AppFacade.Instance.AddManager("SDK", tempManager);
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<LogManager>();
            AppFacade.Instance.AddManager("LogManager", tempManager);
            // GameManager is registered last and initialised only after that, so every other
            // manager key is already in the facade when Init runs.
            tempManager = AppFacade.Instance.AppGameManager.GetComponent<GameManager>();
            AppFacade.Instance.AddManager("GameManager", tempManager);
            (tempManager as GameManager).Init();
        }

        void Update()
        {
            if (bRestart)
            {
                // The restart runs from Update on the main thread. The flag is cleared only after
                // RestartAppImplement returns, so a request made during the restart itself is
                // dropped.
                AppFacade.RestartAppImplement();
                bRestart = false;
            }
        }
    }
}
