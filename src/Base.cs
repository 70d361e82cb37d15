/*
 * Gives every MonoBehaviour that derives from it lazy, shared access to the game's managers. Each
 * protected property checks a static field and, on first use, asks the AppFacade for the manager
 * under a fixed string key, so all subclasses share one cached reference per manager.
 * ResetManagers tears the set down: it calls Reset on each cached manager, removes every key from
 * the facade, then nulls the fields so that the next property access looks the manager up again.
 * The facade reference itself is cached once and is not cleared by ResetManagers.
 */
using UnityEngine;
using LuaFramework;


    public class Base : MonoBehaviour
    {
        protected  static AppFacade m_Facade;
        /// <summary>
        /// These static fields are shared by every subclass instance. Only the getters below fill
        /// them, and only ResetManagers empties them.
        /// </summary>
        protected  static LuaFramework.LuaManager m_LuaMgr;
        protected  static LuaFramework.NetworkManager m_NetMgr;
        protected  static LuaFramework.TimerManager m_TimerMgr;
        protected  static LuaFramework.MapManager m_MapMgr;
        protected  static LuaFramework.ImageManger m_ImageMgr;
        protected static LuaFramework.GameManager m_gameMgr;
        protected static LuaFramework.DBManager m_dbmgr;
        protected  static LuaFramework.PanelManager m_Panel;
        protected  static LuaFramework.CityManager m_City;
        protected  static LuaFramework.UpdateManager m_Update;       
        protected  static LuaFramework.MarchManager m_March;
        protected  static LuaFramework.WarManager m_War;
        protected  static LuaFramework.MusicManager m_Music;
        protected  static CacheManager m_Cache;
        protected  static LuaFramework.ChatManager m_Chat;
        protected  static LuaFramework.SDKManager m_sdk;
        protected  static LuaFramework.LogManager m_Log;
        /// <summary>
        /// AppFacade.Instance is read the first time a manager is needed, not when the type loads,
        /// and every getter goes through this property.
        /// </summary>
        protected static AppFacade facade
        {
            get
            {
                if (m_Facade == null)
                {
                    m_Facade = AppFacade.Instance;
                }
                return m_Facade;

            }
        }

        protected LuaFramework.LogManager Logmager
        {
            get
            {
                if (m_Log == null)
                {
                    // If the facade lookup yields null, the field stays null, so the next access
                    // asks the facade again.
                    m_Log = facade.GetManager<LuaFramework.LogManager>("LogManager");
                }
                return m_Log;
            }
        }
        protected CacheManager Cachemager
        {
            get
            {
                if (m_Cache == null)
                {
                    m_Cache = facade.GetManager<CacheManager>("CacheManager");
                }
                return m_Cache;
            }
        }
        protected LuaFramework.SDKManager SDKMager
        {
            get
            {
                if (m_sdk == null)
                {
                    // The key here is "SDK", not the type name, and ResetManagers removes the same
                    // key.
                    m_sdk = facade.GetManager<LuaFramework.SDKManager>("SDK");
                }
                return m_sdk;
            }
        }
        protected LuaFramework.WarManager Warmager
        {
            get
            {
                if (m_War == null)
                {
                    m_War = facade.GetManager<LuaFramework.WarManager>("WarManager");
                }
                return m_War;
            }
        }

        protected LuaFramework.UpdateManager UpdateMager
        {
            get
            {
                if (m_Update == null)
                {
                    m_Update = facade.GetManager<LuaFramework.UpdateManager>("UpdateManager");
                }
                return m_Update;
            }
        }

        protected LuaFramework.LuaManager LuaManager
        {
            get
            {
                if (m_LuaMgr == null)
                {
                    m_LuaMgr = facade.GetManager<LuaFramework.LuaManager>("LuaManager");
                }
                return m_LuaMgr;
            }
        }


        protected LuaFramework.NetworkManager NetManager
        {
            get
            {
                if (m_NetMgr == null)
                {
                    m_NetMgr = facade.GetManager<LuaFramework.NetworkManager>("NetworkManager");
                }
                return m_NetMgr;
            }

        }


        protected LuaFramework.TimerManager TimerManager
        {
            get
            {
                if (m_TimerMgr == null)
                {
                    m_TimerMgr = facade.GetManager<LuaFramework.TimerManager>("TimerManager");
                }
                return m_TimerMgr;
            }
        }
        //MapManager
        protected LuaFramework.MapManager mapManager
        {
            get
            {
                if (m_MapMgr == null)
                {
                    m_MapMgr = facade.GetManager<LuaFramework.MapManager>("MapManager");
                }
                return m_MapMgr;
            }
        }

        protected LuaFramework.MusicManager musicMager
        {
            get
            {
                if (m_Music == null)
                {
                    m_Music = facade.GetManager<LuaFramework.MusicManager>("MusicManager");
                }
                return m_Music;
            }
        }
        //gamemanager
        protected LuaFramework.GameManager gamemager
        {
            get
            {
                if (m_gameMgr == null)
                {
                    m_gameMgr = facade.GetManager<LuaFramework.GameManager>("GameManager");
                }
                return m_gameMgr;
            }
        }

        protected LuaFramework.ImageManger imagemager
        {
            get
            {
                if (m_ImageMgr == null)
                {
                    // The key "ImageManager" differs from the type name, and ResetManagers removes
                    // the entry under that same key.
                    m_ImageMgr = facade.GetManager<LuaFramework.ImageManger>("ImageManager");
                }
                return m_ImageMgr;
            }
        }


        protected LuaFramework.DBManager dbmager
        {
            get
            {
                if (m_dbmgr == null)
                {
                    m_dbmgr = facade.GetManager<LuaFramework.DBManager>("DBManager");
                }
                return m_dbmgr;
            }
        }

        protected LuaFramework.PanelManager Panelmager
        {
            get
            {
                if (m_Panel == null)
                {
                    m_Panel = facade.GetManager<LuaFramework.PanelManager>("PanelManager");
                }
                return m_Panel;
            }
        }



        //CityManager
        protected LuaFramework.CityManager citymager
        {
            get
            {
                if (m_City == null)
                {
                    m_City = facade.GetManager<LuaFramework.CityManager>("CityManager");
                }
                return m_City;
            }
        }


        protected LuaFramework.MarchManager marchmager
        {
            get
            {
                if (m_March == null)
                {
                    m_March = facade.GetManager<LuaFramework.MarchManager>("MarchManager");
                }
                return m_March;
            }
        }

        /// <summary>
        /// Runs three passes that must stay in this order. Reset runs on the managers still held,
        /// then their facade entries are removed, then the fields are nulled. A manager never
        /// fetched through a getter is skipped in the first pass but is still removed from the
        /// facade by key.
        /// </summary>
        public static void ResetManagers()
        {
            // The null checks skip managers that no getter has fetched yet, so only managers
            // already in use get a Reset call.
            if (m_LuaMgr != null) m_LuaMgr.Reset();
            if (m_NetMgr != null) m_NetMgr.Reset();
            if (m_TimerMgr != null) m_TimerMgr.Reset();
            if (m_MapMgr != null) m_MapMgr.Reset();
            if (m_ImageMgr != null) m_ImageMgr.Reset();
            if (m_gameMgr != null) m_gameMgr.Reset();
            if (m_dbmgr != null) m_dbmgr.Reset();
            if (m_Panel != null) m_Panel.Reset();
            if (m_City != null) m_City.Reset();
            if (m_Update != null) m_Update.Reset();
            if (m_March != null) m_March.Reset();
            if (m_War != null) m_War.Reset();
            if (m_Music != null) m_Music.Reset();
            if (m_Cache != null) m_Cache.Reset();
            if (m_Chat != null) m_Chat.Reset();
            if (m_sdk != null) m_sdk.Reset();
            if (m_Log != null) m_Log.Reset();
            // These keys mirror the ones the getters pass to GetManager, including "SDK" and
            // "ImageManager".
            facade.RemoveManager("LuaManager");
            facade.RemoveManager("GameManager");
            facade.RemoveManager("TimerManager");
            facade.RemoveManager("PanelManager");
            facade.RemoveManager("NetworkManager");
            facade.RemoveManager("DBManager");
            facade.RemoveManager("MusicManager");
            facade.RemoveManager("MapManager");
            facade.RemoveManager("CityManager");
            facade.RemoveManager("UpdateManager");
            facade.RemoveManager("MarchManager");
            facade.RemoveManager("WarManager");
            facade.RemoveManager("CacheManager");
            facade.RemoveManager("ChatManager");
            facade.RemoveManager("SDK");
            facade.RemoveManager("LogManager");
            facade.RemoveManager("ImageManager");

            // The fields are cleared after removal, so a later getter call goes back to the facade
            // instead of returning an instance that has been reset and removed.
            m_LuaMgr = null;
            m_NetMgr = null;
            m_TimerMgr = null;
            m_MapMgr = null;
            m_ImageMgr = null;
            m_gameMgr = null;
            m_dbmgr = null;
            m_Panel = null;
            m_City = null;
            m_Update = null;
            m_March = null;
            m_War = null;
            m_Music = null;
            m_Cache = null;
            m_Chat = null;
            m_sdk = null;
            m_Log = null;

        }

        /// <summary>
        /// Empty by default, so a subclass needs to override it only when it holds state to clear.
        /// </summary>
        public virtual void Reset() { }

    }
