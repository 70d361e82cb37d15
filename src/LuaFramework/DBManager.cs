/*
 * Queues asset-bundle loads and SQLite orders and returns their results through callbacks on later
 * frames. SetDBCtr sends cached bundle gets to WWW_LoadFun, which reads files from the persistent
 * folder and falls back to streaming assets. Other orders go to the ProcessDBOrder coroutine,
 * which runs them one at a time on a single SQLite handle opened by a Type_Open order. Repeating
 * invokes started in Awake dispatch the results: ProcessWWW_Result serves requests that waited on
 * a loading bundle, and ProcessDBResultData calls order callbacks and releases keys. BundleList is
 * the bundle cache that both paths read and fill.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
using SQLiteExtension;
namespace LuaFramework
{
    public class DBManager : Manager 
    {
        private const string DBFileName = "DataFile.db";
        public static bool bShowFps = true;
        public static string strTempLog = string.Empty;
        /// <summary>
        /// Shared by the Android database copy, CreateDBFile and WWW_LoadFun, which overwrites it
        /// on every bundle load.
        /// </summary>
        private string strPath = string.Empty;
        private string strFolderPath = string.Empty;
        /// <summary>
        /// A synchronous connection used only by OpenDB, CloseDB, GetDataByType and CreateDBFile.
        /// The queued orders use DBHandle instead.
        /// </summary>
        private SQLiteDB DB;
        // 所有加载完的 AB
        private Dictionary<string, AssetBundle> BundleList = new Dictionary<string, AssetBundle>();
        private GUIStyle titleStyle2 = new GUIStyle();
        /// <summary>
        /// The one asynchronous handle for queued SQL orders. A successful Type_Open sets it, and a
        /// failed open or a successful close sets it back to null.
        /// </summary>
        private SQLiteExt.Handle DBHandle = null;
        
        /// <summary>
        /// Loop condition of ProcessDBOrder. OnDestroy clears it, and Type_Open and Reset set it
        /// again.
        /// </summary>
        private bool bDBOpen = true;

        // WWW Load
        private Queue<DBCtrData> WWW_LoadList = new Queue<DBCtrData>();
        // WWW Result
        private Queue<DBCtrData> WWW_ResultDataList = new Queue<DBCtrData>();
        // WWW Wait
        private Dictionary<string, Queue<DBCtrData>> WWW_WaitResultList = new Dictionary<string, Queue<DBCtrData>>();
        /// <summary>
        /// Keys whose WWW load is in progress. Requests for such a key wait in WWW_WaitResultList.
        /// </summary>
        private List<string> WWW_RunningList = new List<string>();

        /// <summary>
        /// SQL orders waiting to run, in arrival order. ProcessDBOrder drains it.
        /// </summary>
        private Queue<DBCtrData> DataList = new Queue<DBCtrData>();
        // 执行完的 数据
        private Queue<DBCtrData> ResultDataList = new Queue<DBCtrData>();
        // 等待分发处理的数据
        private Dictionary<string, Queue<DBCtrData>> WaitResultList = new Dictionary<string, Queue<DBCtrData>>();
        // 正在执行的队列
        private List<string> RunningList = new List<string>();


        private string sql_end = ";";
        /// <summary>
        /// Query.Bind fills the '?' placeholders in order: the key first and, for the insert, the
        /// bundle bytes second. sql_insert carries its own ';', so sql_end is never appended to it.
        /// </summary>
        private string sql_select = "SELECT * FROM AssertData WHERE ABName=?";
        private string sql_delete = "DELETE FROM AssertData WHERE ABName=?";
        private string sql_insert =
            "INSERT INTO AssertData (ABName,ABData) VALUES(?,?);";

        private int n;
        private float fFps;
        /// <summary>
        /// getABName appends this to the names that have small-picture bundles.
        /// </summary>
        private string smallPicSuffix = "_small";
        /// <summary>
        /// The column read as a blob when a Type_Get order finds a row.
        /// </summary>
        private string str_ABData = "ABData";

        /// <summary>
        /// From now on, results are dispatched every 0.1 s and the bundle loader runs for the life
        /// of the object. The SQL coroutine starts only when a Type_Open order arrives.
        /// </summary>
        private void Awake()
        {
            titleStyle2.normal.textColor = Color.green;
            titleStyle2.fontSize = 50;

            InvokeRepeating("ProcessDBResultData", 0, 0.1f);
            InvokeRepeating("ProcessWWW_Result", 0, 0.1f);
            StartCoroutine("WWW_LoadFun");
        }

        /// <summary>
        /// Appends "name":"value" with the value placed between quotes exactly as given. A trailing
        /// comma follows unless bEnd marks the last member.
        /// </summary>
        private void FormatStringToJson(string name, string strValue,ref StringBuilder strBuild, bool bEnd = false)
        {
            strBuild.Append("\"");
            strBuild.Append(name);
            strBuild.Append("\":");
            strBuild.Append("\"");
            strBuild.Append(strValue);
            strBuild.Append("\"");
            if (!bEnd)
            {
                strBuild.Append(",");
            }
        }

        /// <summary>
        /// Works like FormatStringToJson but leaves the value unquoted, for numbers.
        /// </summary>
        private void FormatNumToJson(string name, string strValue, ref StringBuilder strBuild, bool bEnd = false)
        {
            strBuild.Append("\"");
            strBuild.Append(name);
            strBuild.Append("\":");
            strBuild.Append(strValue);
            if (!bEnd)
            {
                strBuild.Append(",");
            }
        }
        /// <summary>
        /// Builds JSON from the hashtable and stores it as UTF-8 bytes. For gameversion "1.2",
        /// fileversion 3 and abversion {ui: 5}, the text is
        /// {"gameversion":"1.2","fileversion":3,"abversion":{"ui":5}}. A null hashtable stores
        /// nothing.
        /// </summary>
        public void SaveVerSion(Hashtable hash)
        {
            if (hash == null)
            {
                return;
            }
            StringBuilder strBuild = new StringBuilder();
            strBuild.Append("{");
            int tempNum = 0;
            string tempKey;
            FormatStringToJson("gameversion",Convert.ToString(hash["gameversion"]),ref strBuild);

            #region 当前文件版本	fileversion
            // fileversion defaults to 1. It ends the object without a comma when there is no
            // abversion table.
            tempNum = 1;
            if (hash.ContainsKey("fileversion"))
            {
                tempNum = Convert.ToInt32(hash["fileversion"]);
            }
            FormatNumToJson("fileversion", tempNum.ToString(), ref strBuild, !hash.ContainsKey("abversion"));
            #endregion

            #region AB 资源当前版本
            if (hash.ContainsKey("abversion"))
            {
                strBuild.Append("\"abversion\":{");

                // Counting from 1 makes tempCount equal Count on the last entry, so only that
                // entry has no comma. Entries follow the hashtable's own enumeration order.
                int tempCount = 1;
                Hashtable assetHash = (Hashtable)hash["abversion"];
                foreach (DictionaryEntry de in assetHash)
                {
                    tempKey = Convert.ToString(de.Key);
                    tempNum = Convert.ToInt32(de.Value);

                    FormatNumToJson(tempKey, tempNum.ToString(), ref strBuild, tempCount == assetHash.Count);
                    tempCount++;
                }

                // Closes the abversion object and then the outer object.
                strBuild.Append("}}");
            }
            else
            {
                strBuild.Append("}");
            }
            #endregion

            byte[] dataFile = Encoding.UTF8.GetBytes(strBuild.ToString());
            // bCache is false, so this goes through the SQL update path rather than bundle
            // loading, under the key "UY_local_version".
            SetDBCtr(DBCtrlType.Type_Updata, "UY_local_version", dataFile, null, null, false);
        }
        /// <summary>
        /// 读取版本文本内容到内存
        /// </summary>
        public static VersionData ParseByteToVerSion(string strData, bool bIsLocal = false)
        {
            // Reads version text line by line. The part after ':' on the first line is the file
            // version, or 1 when it is absent or not a number. Remote text has a second line of
            // groups split by ';' with names split by ','. Every other non-empty line is
            // "name,version". For "ver:3\ngrp:a,b;c\nui,5\nmap,x" the result is version 3, groups
            // [[a,b],[c]] and versions {ui:5, map:0}.
            if (strData == string.Empty)
            {
                return null;
            }

            VersionData vData = new VersionData();
            vData.FileVersion = new Dictionary<string, int>();

            string[] strLine = null;
            int i = 0;
            int nVersion = 0;
            string[] sArray = strData.Split('\n');

            if (sArray.Length == 0)
            {
                return null;
            }
            strLine = sArray[i++].Split(new char[1] { ':' });

            vData.nFileVerSion = 1;
            if (strLine.Length > 1 && !int.TryParse(strLine[1], out vData.nFileVerSion))
            {
                vData.nFileVerSion = 1;
            }

            // Local text has no group line, so name lines follow the first line directly. Remote
            // text needs at least two lines, or the index read throws.
            if (!bIsLocal)
            {
                strLine = sArray[i++].Split(new char[1] { ':' });
                vData.FileGroup = new List<List<string>>();
                if (strLine.Length > 1)
                {
                    strLine = strLine[1].Split(new char[1] { ';' });
                    for (int j = 0; j < strLine.Length; j++)
                    {
                        if (strLine[j] == string.Empty)
                        {
                            continue;
                        }
                        string[] childLine = strLine[j].Split(new char[1] { ',' });
                        List<string> childList = new List<string>();
                        for (int k = 0; k < childLine.Length; k++)
                        {
                            if (childLine[k] == string.Empty)
                            {
                                continue;
                            }
                            childList.Add(childLine[k]);
                        }
                        vData.FileGroup.Add(childList);
                    }
                }
            }

            for (; i < sArray.Length; i++)
            {
                if (sArray[i] == string.Empty)
                {
                    continue;
                }
                strLine = sArray[i].Split(new char[1] { ',' });
                nVersion = 0;
                // An unreadable version counts as 0. A line without a comma throws
                // IndexOutOfRangeException, and a repeated name throws from Dictionary.Add.
                int.TryParse(strLine[1], out nVersion);
                vData.FileVersion.Add(strLine[0], nVersion);
            }
            return vData;
        }

        /// <summary>
        /// Convert DB Data to Struct
        /// </summary>
        public object SetByteToStruct(byte[] data, Type DestType)
        {
            // Copies the first Marshal.SizeOf(DestType) bytes into unmanaged memory and marshals
            // them into a boxed DestType. Data shorter than that size makes Marshal.Copy throw.
            // The buffer is freed either way.
            if (data == null)
            {
                return null;
            }
            int size = Marshal.SizeOf(DestType);
            IntPtr buffer = Marshal.AllocHGlobal(size);

            try
            {
                Marshal.Copy(data, 0, buffer, size);
                return Marshal.PtrToStructure(buffer, DestType);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
        public void InitDataByEdit()
        {
            // Opens the packaged file in place instead of copying it, and only when File.Exists
            // can see it. The result callback ignores the outcome.
            string original_data_path = Application.streamingAssetsPath + "/DataFolder/" + DBFileName;

            if (!File.Exists(original_data_path))
            {
                return;
            }

            SetDBCtr(DBCtrlType.Type_Open, original_data_path, null, delegate(DBCtrData data)
            {
            }, null , false);
        }
        /// <summary>
        /// 1. load infile of the original data file
        /// 2. write it to the persistent data path
        /// 3. if done open the db from the new file
        /// </summary>
        /// <returns></returns>
        public IEnumerator LoadFormWWWForAndroid()
        {
            strPath = Application.streamingAssetsPath + "/DataFolder/" + DBFileName;

            
            if (File.Exists(strPath))
                Util.Log("文件存在！");
            else
                Util.Log("文件不存在！");
            
            Util.Log("开始转移DB !" + strPath);
            // On Android the streaming assets are inside the package, so the file is read through
            // WWW rather than File. The File.Exists check above only writes a log line.
            WWW www = new WWW(strPath);
            yield return www;

            // A failed read stops here: nothing is written or opened and the DB version is not
            // recorded, so the next start copies again.
            if (www.error != null)
            {
                Util.Log(www.error);
                Util.Log("转移DB 失败!"+strPath);
                Logmager.AddTalkingDataGAEvent("MoveDBFail");
                www.Dispose();
                gamemager.OpenMsg("DB Order is error \nPlease restart game.", MsgType.None);
                yield break;
            }

            if (www.isDone)
            {
                Util.Log("转移DB 成功!" + strPath);
                string strNewPath = Application.persistentDataPath + "/" + DBFileName;
                // The persistent copy is fully replaced by the packaged one.
                if (File.Exists(strNewPath))
                {
                    File.Delete(strNewPath);
                }
                Util.Log("转移DB 到 " + strNewPath);
                using (FileStream DestF = new FileStream(strNewPath, FileMode.Create, FileAccess.Write))
                {
                    Util.Log("本地DB创建成功,DB 长度 " + www.bytes.Length);

                    DestF.Write(www.bytes, 0, www.bytes.Length);
                    DestF.Close();
                    DestF.Dispose();
                    www.Dispose();

                    // Progress is set to 40 once the copy is written. A failed open later sets it
                    // to 45.
                    UpdateMager.RefreshProcess(40, 100);
                    // This only queues the open, which completes frames later. The logging,
                    // version and StartBaseLua calls below therefore run before the open finishes,
                    // and success is reported separately through DBOpenSuccessCallBack.
                    SetDBCtr(DBCtrlType.Type_Open, strNewPath, null, delegate(DBCtrData data)
                    {
                        if (data == null || !data.bSucces)
                        {
                            gamemager.OpenMsg("DB Order is error \nPlease restart game.", MsgType.None);
                            Logmager.AddTalkingDataGAEvent("OpenNewDBFail");
                            UpdateMager.RefreshProcess(45, 100);
                        }
                        else
                        {
                            gamemager.DBOpenSuccessCallBack();
                        }
                    }, null, false);

                    gamemager.SetGameStartLog(GameStartTimeNode.Game_RePlaceDB);

                    gamemager.SetVersionNum();
                    gamemager.StartBaseLua();
                }
            }
        }

  

        /// <summary>
        /// Replaces the file at whatever path strPath last held with an empty file and gives DB a
        /// new, unopened SQLiteDB. After the delete the file is gone, so the create branch is the
        /// one normally taken.
        /// </summary>
        public void CreateDBFile()
        {
            DB = new SQLiteDB();

            if (File.Exists(strPath))
                File.Delete(strPath);
            Stream sw;
            FileInfo fileInfo = new FileInfo(strPath);
            Debuger.Log(strPath);
            if (!fileInfo.Exists)
            {
                sw = fileInfo.Create();
            }
            else
            {
                return;
            }

            byte[] dataFile = new byte[0];

            sw.Write(dataFile, 0, 0);
            sw.Close();
            sw.Dispose();
            Debuger.Log("DB Create");
        }

        /// <summary>
        /// Returns path/FolderName, creating the folder when it is missing. An existing folder is
        /// left as it is.
        /// </summary>
        public string CreateFolder(string path ,string FolderName)
        {
            string foldPath = path + "/" + FolderName;
            if (!Directory.Exists(foldPath))
            {
                Directory.CreateDirectory(foldPath);
            }

            return foldPath;
        }

        /// <summary>
        /// The name is resolved as SetDBCtr does it: lowercase, plus the small-picture suffix.
        /// Callers therefore pass the plain name, and an already resolved name stays the same.
        /// Unload(false) frees the bundle but keeps objects already loaded from it.
        /// </summary>
        public void RemoveBundle(string strName)
        {
            strName = getABName(strName);           
            if (BundleList.ContainsKey(strName))
            {
                if (BundleList[strName] != null)
                {
                    BundleList[strName].Unload(false);
                }
                BundleList[strName] = null;
                BundleList.Remove(strName);
            }
        }

        /// <summary>
        /// An endless loader. Every 0.03 s it drains WWW_LoadList one request at a time and yields
        /// while each file loads. Each request is served from BundleList if the bundle is there,
        /// parked if its key is already loading, or loaded otherwise.
        /// </summary>
        private IEnumerator WWW_LoadFun()
        {

            WWW www = null;
            DBCtrData data = null;
            while (true)
            {
                while (WWW_LoadList.Count > 0)
                {
                    data = WWW_LoadList.Dequeue();

                    // Every request here came from SetDBCtr with bCache set, so this works as a
                    // plain cache check.
                    if (data.bNeedDeCompress && BundleList.ContainsKey(data.strKey))
                    {
                        if (data.act2 != null)
                        {
                            data.act2(BundleList[data.strKey]);
                        }
                    }
                    else if (WWW_RunningList.Contains(data.strKey))
                    {
                        if (WWW_WaitResultList.ContainsKey(data.strKey))
                        {
                            WWW_WaitResultList[data.strKey].Enqueue(data);
                        }
                        else
                        {
                            Queue<DBCtrData> templist = new Queue<DBCtrData>();
                            templist.Enqueue(data);
                            WWW_WaitResultList.Add(data.strKey, templist);
                        }
                    }
                    else
                    {
                        WWW_RunningList.Add(data.strKey);

                        // This overwrites the shared strPath field that the database copy also
                        // uses. The persistent folder is a plain path, which WWW reads only as a
                        // file:// URL (on Android, streamingAssetsPath is a URL already).
                        strPath = Application.persistentDataPath + "/Assetbundles/" + data.strKey;
                        www = new WWW("file://" + strPath);

                        yield return www;

                        if (www.error != null)
                        {
                            // If the persistent folder has no copy, the packaged bundle under
                            // streaming assets is tried.
                            strPath = Application.streamingAssetsPath + "/Assetbundles/" + data.strKey;
                            www = new WWW(strPath);
                            yield return www;

                            if (www.error != null)
                            {
                                data.bSucces = false;
                                Util.Log(www.error);
                                data.ab = null;
                            }
                            else
                            {
                                data.bSucces = true;
                                data.ab = www.assetBundle;
                            }
                        }
                        else if (www.isDone)
                        {
                            data.bSucces = true;
                            data.ab = www.assetBundle;
                        }

                        // The result is queued for ProcessWWW_Result, which serves the waiting
                        // requests and unloads picture bundles. This request's own callback runs
                        // right away.
                        WWW_ResultDataList.Enqueue(data);
                        if (data.act2 != null)
                        {
                            data.act2(data.ab);
                        }
                        // A failed load is still cached as null, so later requests with
                        // bCache get a null bundle instead of a retry.
                        if (!BundleList.ContainsKey(data.strKey))
                        {
                            BundleList.Add(data.strKey, data.ab);
                        }
                        else
                        {
                            BundleList[data.strKey] = data.ab;
                        }

                        // Clearing the running mark means a later request for this key is served
                        // by the cache check above.
                        WWW_RunningList.Remove(data.strKey);
                        www.Dispose();
                        www = null;
                    }
                }

                yield return new WaitForSeconds(0.03f);
            }
        }

        /// <summary>
        /// 根据类型名称 减少图片下载
        /// </summary>
        private bool IsABNeedCache(string ABname)
        {
            // Compares resolved lowercase keys, including the _small variants that getABName
            // produces. maptexture and citytexture are not listed, so they stay cached.
            if (ABname == "deckflag"
                || ABname == "flag"
                || ABname == "shop_pic"
                || ABname == "avatarpic"
                || ABname == "avatarpic_small"
                ||ABname== "build" 
                ||ABname== "build_small"
                ||ABname== "worldbuild"
                ||ABname== "worldbuild_small"
            )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs every 0.1 s and drains every finished load. Each waiting request receives the same
        /// bundle, in the order the requests arrived.
        /// </summary>
        private void ProcessWWW_Result()
        {
            while (WWW_ResultDataList.Count > 0)
            {
                DBCtrData data = WWW_ResultDataList.Dequeue();
                if (WWW_WaitResultList.ContainsKey(data.strKey))
                {
                    Queue<DBCtrData> waiters = WWW_WaitResultList[data.strKey];

                    while (waiters.Count > 0)
                    {
                        DBCtrData waiter = waiters.Dequeue();
                        if (waiter.act2 != null)
                        {
                            waiter.act2(data.ab);
                        }
                    }

                    WWW_WaitResultList.Remove(data.strKey);
                }

                // Picture bundles are unloaded once their callbacks have run, so a callback must
                // take what it needs before this pass. A later request loads the file again. For
                // example, with small pictures on, AvatarPic resolves to avatarpic_small, which is
                // loaded, handed out and then unloaded here.
                if (!IsABNeedCache(data.strKey))
                {
                    RemoveBundle(data.strKey);
                }
            }
        }

        private string getABName(string ABName)
        {
            // A null name stays null. When gamemager.bUseSmallPic is on, five names get "_small",
            // so "Build" becomes "build_small". Names already ending in the suffix are not in the
            // list, so resolving a name twice gives the same key.
            string strName = ABName?.ToLower();

            if (gamemager.bUseSmallPic)//小图
            {//以下为需要替换的Assetbundle 小图源属性
                if (strName == "avatarpic"
                    || strName == "worldbuild"
                        || strName == "build"
                        || strName == "maptexture"
                        || strName == "citytexture")
                {
                    strName = strName + smallPicSuffix;
                }
            }

            return strName;
        }

        /// <summary>
        /// Turns a request into a DBCtrData and routes it by type. Gets with bCache never reach
        /// SQL: they are answered from BundleList or queued for WWW_LoadFun. Other gets, deletes
        /// and updates need a key, and updates also need bytes; these are queued for ProcessDBOrder
        /// with their statements. An invalid request is logged and dropped, and an unknown type is
        /// dropped without a log.
        /// </summary>
        public void SetDBCtr(DBCtrlType nType, string strKey, byte[] byteArray = null, Action<DBCtrData> act = null, Action<AssetBundle> act2 = null, bool bCache = false)
        {
            DBCtrData data = new DBCtrData();
            // The key is resolved and lowercased before any lookup, so bundle cache keys are
            // always lowercase; a DB path to open is kept as it is.
            strKey = nType == DBCtrlType.Type_Open ? strKey : getABName(strKey);
            data.strKey = strKey?.ToLower();
            data.ByteData = byteArray;
            data.act1 = act;
            data.act2 = act2;

            data.nCtrType = nType;
            data.bNeedDeCompress = bCache;

            switch(data.nCtrType)
            {
                case DBCtrlType.Type_Get:
                    if (strKey == null || strKey == string.Empty)
                    {
                        Util.Log("DB Order \"get\"is error");
                        return;
                    }

                    if (bCache && BundleList.ContainsKey(strKey))
                    {
                        if (act2 != null)
                        {
                            act2(BundleList[strKey]);
                        }
                        return;
                    }
                    else if (bCache)
                    {

                        WWW_LoadList.Enqueue(data);
                        return;
                    }

                    data.strQuery1 = sql_select + sql_end;
                    break;
                case DBCtrlType.Type_Del:
                    if (strKey == null || strKey == string.Empty)
                    {
                        Util.Log("DB Order \"del\"is error");
                        return;
                    }
                    data.strQuery1 = sql_delete + sql_end;
                    break;
                case DBCtrlType.Type_Updata:
                    if (strKey == null || strKey == string.Empty || byteArray == null)
                    {
                        Util.Log("DB Order \"update\"is error");
                        return;
                    }
                    // An update runs a select, then a delete if a row exists, then an insert, all
                    // bound to the same key.
                    data.strQuery1 = sql_select + sql_end;
                    data.strQuery2 = sql_delete + sql_end;
                    data.strQuery3 = sql_insert;
                    break;
                case DBCtrlType.Type_Open:
                    // Opening discards every queued or running order and replaces the processing
                    // coroutine, so the open is processed first and one coroutine uses the handle.
                    DataList.Clear();
                    RunningList.Clear();
                    WaitResultList.Clear();
                    data.strKey = strKey;
                    bDBOpen = true; 
                    StopCoroutine("ProcessDBOrder");
                    StartCoroutine("ProcessDBOrder");
                    break;
                // Close is queued with no statement. ProcessDBOrder closes the handle when it
                // reaches this order.
                case DBCtrlType.Type_Close:

                    break;
                default:
                    return;
            }

            DataList.Enqueue(data);
        }

        /// <summary>
        /// Runs one order at a time, awaiting each SQLite step as a nested coroutine, and puts each
        /// finished order on ResultDataList. It waits a frame between passes. It stops when bDBOpen
        /// is false or after a close.
        /// </summary>
        private IEnumerator ProcessDBOrder()
        {
            DBCtrData data = null;
            while (bDBOpen)
            {
                while (DataList.Count > 0)
                {
                    data = DataList.Dequeue();
                    // Open and Close skip the key bookkeeping, so they are never parked behind
                    // another order.
                    if (data.nCtrType != DBCtrlType.Type_Open && data.nCtrType != DBCtrlType.Type_Close)
                    {
                        // A cached bundle ends the order here. act2 gets the bundle, no result is
                        // queued and the key is not marked running.
                        if (data.bNeedDeCompress && BundleList.ContainsKey(data.strKey))
                        {
                            if (data.act2 != null)
                            {
                                data.act2(BundleList[data.strKey]);
                            }
                            continue;
                        }
                        else if (RunningList.Contains(data.strKey))
                        {
                            if (WaitResultList.ContainsKey(data.strKey))
                            {
                                WaitResultList[data.strKey].Enqueue(data);
                            }
                            else
                            {
                                Queue<DBCtrData> temp = new Queue<DBCtrData>();
                                temp.Enqueue(data);
                                WaitResultList.Add(data.strKey, temp);
                            }
                            continue;
                        }
                        else
                        {
                            RunningList.Add(data.strKey);
                        }
                    }

                    // With no open handle, every order except Open comes back failed.
                    if (DBHandle != null)
                    {
                        // Reset before each order so a result never reads the previous order's
                        // Success.
                        DBHandle.Success = false; 
                        switch (data.nCtrType)
                        {
                            case DBCtrlType.Type_Close:
                                if (DBHandle != null)
                                {
                                    yield return StartCoroutine(SQLiteExt.SQLiteCloseDatabase(this, DBHandle));
                                    data.bSucces = DBHandle.Success;
                                    if (data.bSucces)
                                    {
                                        DBHandle = null;
                                    }
                                    ResultDataList.Enqueue(data);
                                }
                                DataList.Clear();
                                // After a close the coroutine ends and the remaining orders are
                                // dropped. Only a new Type_Open starts it again.
                                yield break;
                        }

                        yield return StartCoroutine(SQLiteExt.SQLiteQuery(this, data.strQuery1, DBHandle));

                        // A failed prepare skips the order's steps and reports the failure.
                        if (DBHandle.Success)
                        {
                            switch (data.nCtrType)
                            {
                                case DBCtrlType.Type_Open:

                                    break;
                                case DBCtrlType.Type_Updata:

                                    DBHandle.Query.Bind(data.strKey);
                                    yield return StartCoroutine(SQLiteExt.SQLiteStep(this, DBHandle));

                                    // Stepping the select succeeds only when a row for the key
                                    // exists.
                                    if (DBHandle.Success) //数据已经存在并删除
                                    {
                                        yield return StartCoroutine(SQLiteExt.SQLiteRelease(this, DBHandle));
                                        yield return StartCoroutine(SQLiteExt.SQLiteQuery(this, data.strQuery2, DBHandle));
                                        DBHandle.Query.Bind(data.strKey);
                                        yield return StartCoroutine(SQLiteExt.SQLiteStep(this, DBHandle));
                                        yield return StartCoroutine(SQLiteExt.SQLiteRelease(this, DBHandle));

                                        yield return StartCoroutine(SQLiteExt.SQLiteQuery(this, data.strQuery3, DBHandle));
                                        DBHandle.Query.Bind(data.strKey);
                                        DBHandle.Query.Bind(data.ByteData);
                                        yield return StartCoroutine(SQLiteExt.SQLiteStep(this, DBHandle));
                                        // The order's outcome is the result of the insert step.
                                        data.bSucces = DBHandle.Success;
                                        ResultDataList.Enqueue(data);
                                    }
                                    else //数据不存在直接插入
                                    {
                                        yield return StartCoroutine(SQLiteExt.SQLiteRelease(this, DBHandle));
                                        yield return StartCoroutine(SQLiteExt.SQLiteQuery(this, data.strQuery3, DBHandle));
                                        DBHandle.Query.Bind(data.strKey);
                                        DBHandle.Query.Bind(data.ByteData);
                                        yield return StartCoroutine(SQLiteExt.SQLiteStep(this, DBHandle));
                                        data.bSucces = DBHandle.Success;
                                        ResultDataList.Enqueue(data);
                                    }

                                    break;
                                case DBCtrlType.Type_Get:
                                    DBHandle.Query.Bind(data.strKey);
                                    yield return StartCoroutine(SQLiteExt.SQLiteStep(this, DBHandle));
                                    data.bSucces = DBHandle.Success;
                                    if (DBHandle.Success)
                                    {
                                        // Only the first matching row is read.
                                        data.ByteData = DBHandle.Query.GetBlob(str_ABData);
                                    }
                                    ResultDataList.Enqueue(data);
                                    break;
                                
                                case DBCtrlType.Type_Del:
                                    DBHandle.Query.Bind(data.strKey);
                                    yield return StartCoroutine(SQLiteExt.SQLiteStep(this, DBHandle));
                                    data.bSucces = DBHandle.Success;
                                    ResultDataList.Enqueue(data);
                                    break;
                            }
                        }
                        else
                        {
                            data.bSucces = DBHandle.Success;
                            ResultDataList.Enqueue(data);
                        }
                        // The statement prepared for this order is released on every path.
                        yield return StartCoroutine(SQLiteExt.SQLiteRelease(this, DBHandle));
                    }
                    else
                    {
                        if (data.nCtrType == DBCtrlType.Type_Open)
                        {
                            // Each open gets a new handle, which is set back to null if the open
                            // fails.
                            DBHandle = new SQLiteExt.Handle();
                            yield return StartCoroutine(SQLiteExt.SQLiteOpenDatabase(this, data.strKey, DBHandle));
                            data.bSucces = DBHandle.Success;
                            if (!data.bSucces)
                            {
                                DBHandle = null;
                            }
                        }
                        ResultDataList.Enqueue(data);
                    }
                }
                // Waits one frame before checking the queue again.
                yield return 1;
            }
            yield return 0;
        }

        public AssetBundle ReloadAB(string strName, byte[] bytedata)
        {
            AssetBundle ab = null;
            // Loads the bytes as a bundle and caches it under strName exactly as given, without
            // getABName or lowercasing. Null bytes return null and leave the cache unchanged.
            if (bytedata != null)
            {
                ab = AssetBundle.LoadFromMemory(bytedata);
                if (BundleList.ContainsKey(strName))
                {
                    BundleList[strName] = ab;
                }
                else
                {
                    BundleList.Add(strName, ab);
                }
            }
            return ab;
        }

        private void ProcessDBResultData()
        {
            // Handles at most one result per call. With the 0.1 s repeat, ten queued results take
            // about a second to reach their callbacks.
            if (ResultDataList.Count > 0)
            {
                DBCtrData data = ResultDataList.Dequeue();
                if (data != null)
                {
                    // For orders flagged with bCache, the bytes are loaded as a bundle, cached
                    // under the key and passed to act2, which gets null when there were no bytes.
                    // Other orders go to act1 with the whole DBCtrData.
                    if (data.bNeedDeCompress)
                    {
                        AssetBundle ab = null;
                        if (data.ByteData != null)
                        {
                            ab = AssetBundle.LoadFromMemory(data.ByteData);
                            if (BundleList.ContainsKey(data.strKey))
                            {
                                BundleList[data.strKey] = ab;
                            }
                            else
                            {
                                BundleList.Add(data.strKey, ab);
                            }
                        }
                        if (data.act2 != null)
                        {
                            data.act2(ab);
                        }
                    }
                    else if (data.act1 != null)
                    {
                        data.act1(data);
                    }

                    // Orders parked behind this key go back to the front of the queue in their
                    // order, so each runs its own query, before later orders for the key.
                    if (WaitResultList.ContainsKey(data.strKey))
                    {
                        DataList = new Queue<DBCtrData>(System.Linq.Enumerable.Concat(WaitResultList[data.strKey], DataList));
                        WaitResultList.Remove(data.strKey);
                    }

                    // The key is released, so the next order for it runs its own query.
                    if (RunningList.Contains(data.strKey))
                    {
                        RunningList.Remove(data.strKey);
                    }
                }
            }
        }

        private void OpenDB(string strPath)
        {
            // These helpers use the separate synchronous DB connection, not the queued handle.
            if (DB == null)
            {
                DB = new SQLiteDB();
            }
            DB.Open(strPath);
        }

        private void CloseDB()
        {
            if (DB != null)
            {
                DB.Close();
            }
        }

        private SQLiteQuery GetDataByType<T>(T data)
        {
            // DB stays null until OpenDB or CreateDBFile creates it.
            if (DB == null)
            {
                return null;
            }
            return DBUtil<T>.SelectData(ref DB, data);
        }

        public void ClearBundle()
        {
            // Unloads each cached bundle with Unload(false), then empties the SQL queues and the
            // running-key marks. The WWW queues and their running keys are left as they are.
            foreach (var kv in BundleList)
            {
                if (kv.Value != null)
                {
                    kv.Value.Unload(false);
                }
            }
            BundleList.Clear();
            DataList.Clear();
            ResultDataList.Clear();
            WaitResultList.Clear();
            RunningList.Clear();
        }

        private void OnDestroy()
        {
            // Stops the SQL loop first, so no order uses the handle while it closes.
            bDBOpen = false;
            StopCoroutine("ProcessDBOrder");
            if (DBHandle != null)
            {
                // Run to its end here: an object being destroyed is inactive and starts no coroutine.
                IEnumerator close = SQLiteExt.SQLiteCloseDatabase(this, DBHandle);
                while (close.MoveNext()) { }
            }
            DBHandle = null;
            ClearBundle();
            Util.Log("~DBManager was destroyed");
        }

        public override void Reset()
        {
            // Returns the manager to its starting state through OnDestroy and new collections. The
            // SQL coroutine is not restarted here; the next Type_Open does that, and bDBOpen is
            // set again so its loop runs. Awake's repeating invokes and the bundle loader keep
            // running.
            OnDestroy();
            DB = null;
            strPath = string.Empty;
            strFolderPath = string.Empty;
            BundleList = new Dictionary<string, AssetBundle>();
            titleStyle2 = new GUIStyle();
            DBHandle = null;

            DataList = new Queue<DBCtrData>();
            // 执行完的 数据
            ResultDataList = new Queue<DBCtrData>();
            // 等待分发处理的数据
            WaitResultList = new Dictionary<string, Queue<DBCtrData>>();
            // 正在执行的队列
            RunningList = new List<string>();

            bDBOpen = true;

            bShowFps = true;
            strTempLog = string.Empty;
            n = 0;
            fFps = 0;
        }
    }

}
