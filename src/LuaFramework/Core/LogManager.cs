using System.Collections.Generic;
using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// The client's event log: boot funnel steps, analytics events and boot times, kept in memory
    /// for Lua to read and written to the log as they come.
    /// </summary>
    public class LogManager : Base
    {
        public List<string> DataList = new List<string>();
        public Dictionary<string, string> CacheData = new Dictionary<string, string>();
        public List<string> BootTimeList = new List<string>();

        public void AddDataToList(string strEvent, string strValue, string strCategory = "")
        {
            string strLine = strCategory + ":" + strEvent + ":" + strValue;
            DataList.Add(strLine);
            Debug.Log("LogManager " + strLine);
        }

        /// <summary>
        /// Keeps the latest value of a key (progress, connect times).
        /// </summary>
        public void AddDataToCache(string strKey, string strValue, string strCategory = "")
        {
            CacheData[strCategory + ":" + strKey] = strValue;
        }

        public void AddTalkingDataGAEvent(string strEvent)
        {
            AddDataToList(strEvent, string.Empty, "talkingdata");
        }

        public void AddBootTime(string strMsg, string strTag)
        {
            BootTimeList.Add(strTag + ":" + strMsg);
        }

        public override void Reset()
        {
            DataList.Clear();
            CacheData.Clear();
            BootTimeList.Clear();
        }
    }

    /// <summary>
    /// Chat state lives in Lua; the manager is registered and reset with the others.
    /// </summary>
    public class ChatManager : Base
    {
    }
}

/// <summary>
/// The current world map's tile caches, by map position.
/// </summary>
public class CacheManager : Base
{
    public Dictionary<int, MapBaseCacheData> CurMapData = new Dictionary<int, MapBaseCacheData>();

    public void ClearCurMapData()
    {
        CurMapData.Clear();
    }

    public override void Reset()
    {
        ClearCurMapData();
    }
}
