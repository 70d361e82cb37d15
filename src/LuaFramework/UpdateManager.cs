/*
 * Drives the startup update flow: it shows a loading bar, runs Lua update scripts, fetches files
 * from a gateway over a raw TCP socket or over HTTP, saves downloaded asset bundles to persistent
 * storage and reports each result back to the Lua update_check module. Lua calls in through the
 * public methods, while Update polls shared flags each frame to animate the bar toward fDest, tick
 * elapsed-time text, advance timed progress and detect when batched gateway requests finish. The
 * progress phases share nProcessIndex as a base percent and nComplete/nTotal as counters, so
 * StartUpdateData must run before StartUpdateByHash to set the bundle URL and the file total. Init
 * binds the bar and text lazily, and Reset returns every field to its start state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Text;
using System.Net.Sockets;  
using UnityEngine.UI;
using LuaInterface;


namespace LuaFramework {
    public class UpdateManager : Base
    {
        /// <summary>
        /// Base URL for the build-model file server, built in Init from gamemager.strLocalIP.
        /// </summary>
        private string strDownUrl = string.Empty;
        private Image ProcessPic;
        private Text ProcessText;
        /// <summary>
        /// Bundle names that failed on the first pass of DownLoadByHash, mapped to their folder
        /// number; they are retried once and the list is cleared at the end of each run.
        /// </summary>
        Dictionary<string, int> ErrorList = new Dictionary<string, int>();
        /// <summary>
        /// Gateway TCP connection, kept open across getGaywayFile calls until a failure or
        /// CloseGateWaySocket drops it.
        /// </summary>
        Socket m_gateWaySock = null;
        /// <summary>
        /// Loading panel under the GUI root; it is null before Init finds it and after HideUpDateUI
        /// destroys it.
        /// </summary>
        GameObject UpdateUI;
        public Image pic;
        public Image pic1;
        /// <summary>
        /// HTTP requests started by AddGatewayReq; a request's list index is the handle that
        /// GetGatewayReq, DoGatewayFile and ParseProtoCol take.
        /// </summary>
        public List<WWW> gatewayReq = new List<WWW>();
        /// <summary>
        /// While true, Update polls gatewayReq each frame until every request is done.
        /// </summary>
        public bool gatewayReqStart = false;
        /// <summary>
        /// The first gateway IP passed in is kept and reused by later gateway calls until
        /// GetLocalVersion or Reset clears it.
        /// </summary>
        string strGateIP = string.Empty;
        /// <summary>
        /// The first CDN URL passed to StartUpdateData, kept in the same way until it is cleared.
        /// </summary>
        string strcdn = string.Empty;
        /// <summary>
        /// Base percent of the current progress phase; UpdateDownLoadProcess adds the phase's share
        /// on top of it.
        /// </summary>
        int nProcessIndex = 0;
        /// <summary>
        /// Shared total for whichever counter is running: build-model files, bundle downloads or
        /// timed progress.
        /// </summary>
        int nTotal = 0;
        /// <summary>
        /// Bundle download root, built in StartUpdateData.
        /// </summary>
        string strCurUrl = string.Empty;
        int nComplete = 0;
        string strProcess = string.Empty;
        /// <summary>
        /// While true, Update rewrites the text each second with the elapsed seconds and the
        /// complete/total count.
        /// </summary>
        bool bRecordTime = false;
        /// <summary>
        /// Time of the last one-second tick, used by both the elapsed-time display and timed
        /// progress.
        /// </summary>
        float fStartTime = 0;
        int nCostTime = 0;
        /// <summary>
        /// When set, a failed download run asks Lua to retry instead of going on to
        /// gamemager.OnInitialize.
        /// </summary>
        bool bMandatoryUpdate = false;
        /// <summary>
        /// Counts DownLoadByHash runs; it only labels the timing log entries.
        /// </summary>
        int nUpdateCount = 0;
        public const int nMapX = 8;
        public const int nMapY = 4;
        /// <summary>
        /// When set, Update moves the bar fill toward fDest, the target fraction in the range 0 to
        /// 1.
        /// </summary>
        bool bStartProcesAnima = false;
        float fDest = 0;
        /// <summary>
        /// Lua callback run once when timed progress reaches nTotal.
        /// </summary>
        LuaFunction CompleteCall;
        bool bTimeProcess = false;
        string strTimeInfo = string.Empty;
        static Dictionary<string, int> nt;
        void Awake()
        {
        }
        /// <summary>
        /// Downloads two test images, saves PNG and JPG re-encodings to streaming assets and shows
        /// them as sprites on pic and pic1.
        /// </summary>
        private IEnumerator TestDownLoad()
        {
            WWW temp = new WWW("http://192.168.1.15:9898/android/testpic/512.png");
            yield return temp;
            if (temp.isDone)
            {
                Texture2D tex = temp.texture;
                tex.filterMode = FilterMode.Bilinear;
                tex.wrapMode = TextureWrapMode.Clamp;
                byte[] bytes = tex.EncodeToPNG();
                File.WriteAllBytes(Application.streamingAssetsPath + "/test1.png", bytes);
                Sprite tempSp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
                this.pic.sprite = tempSp;
            }
            temp.Dispose();

             temp = new WWW("http://192.168.1.15:9898/android/testpic/icon_union_alliance_lv4.png");
            yield return temp;
            if (temp.isDone)
            {
                Texture2D tex = temp.texture;
                tex.filterMode = FilterMode.Bilinear;
                tex.wrapMode = TextureWrapMode.Clamp;
                byte[] bytes = tex.EncodeToJPG();
                File.WriteAllBytes(Application.streamingAssetsPath + "/test2.jpg", bytes);
                Texture2D tex1 = new Texture2D(64, 64);
                if (tex1.LoadImage(bytes))
                {
       
                    Sprite tempSp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
                    this.pic1.sprite = tempSp;
                }
            }
            temp.Dispose();
           
        }
        /// <summary>
        /// Binds the loading panel, bar image and text once; the ProcessPic check makes later calls
        /// return at once, so after HideUpDateUI destroys the panel it is not looked up again until
        /// Reset clears ProcessPic.
        /// </summary>
        void Init()
        {
            if (ProcessPic != null)
            {
                return;
            }
          // Build-model files come from a fixed port on the local IP that gamemager supplies.
          strDownUrl = "http://"+gamemager.strLocalIP+":9999/";

          Util.Log(strDownUrl, true, false, "<color=#ffffff>");
            GameObject guiroot = GameObject.Find("GUIRoot/Canvas1/GuiCamera1");
            Transform t = guiroot.transform.FindChild("Cover/loading");
            // If the loading panel is absent, UpdateUI stays null, which ShowUpdateUI and
            // HideUpDateUI check before touching the panel.
            if (t != null)
            {
                UpdateUI = guiroot.transform.FindChild("Cover/loading").gameObject;
            }
          
            ProcessPic = Util.Get<Image>(UpdateUI, "Image/Image/Image");
            ProcessText = Util.Get<Text>(UpdateUI, "Image/Text");
        }
        /// <summary>
        /// Call this after queuing requests with AddGatewayReq; Update then calls
        /// update_check.onGatewayReqFinish once all of them are done, or on the next frame if the
        /// list is empty.
        /// </summary>
        public void StartGatewayReq()
        {
            gatewayReqStart = true;
        }
        /// <summary>
        /// The request starts at once; its position in gatewayReq is the index later passed to the
        /// getters.
        /// </summary>
        public void AddGatewayReq(string url)
        {
            WWW temp = new WWW(url);
            gatewayReq.Add(temp);
        }
        /// <summary>
        /// Returns "index_error" for an index outside the list, an empty string when the request
        /// failed, and otherwise the response text.
        /// </summary>
        public string GetGatewayReq(int i)
        {
            if(i < 0 || i > gatewayReq.Count - 1)
            {
                return "index_error";
            }
            if(gatewayReq[i].error!=null)
            {
                return string.Empty;
            }
            return gatewayReq[i].text;
        }
        /// <summary>
        /// Runs the response text of request i as a Lua chunk named filename; it returns
        /// "index_error" for a bad index and "ok" otherwise.
        /// </summary>
        public string DoGatewayFile(string filename, int i)
        {
            if (i < 0 || i > gatewayReq.Count - 1)
            {
                return "index_error";
            }
            string file = gatewayReq[i].text;
            LuaManager.DoFileByByte(filename,System.Text.Encoding.Default.GetBytes(file));
            return "ok";
        }
        public void ShowUpdateUI()
        {
            Init();
            if (UpdateUI ==null)
            {
                return;
            }
            // Stopping all coroutines cancels any download running on this component before the
            // bar is reset to empty.
            StopAllCoroutines();
            ProcessPic.fillAmount = 0;
            ProcessText.text = string.Empty;
            UpdateUI.SetActive(true);
            bStartProcesAnima = false;
        }
        public void HideUpDateUI()
        {
            Init();
            if(UpdateUI!=null)
            {
                StopAllCoroutines();
                // The bar is filled and shows total/total just before the panel is destroyed.
                ProcessPic.fillAmount = 1;
                ProcessText.text = nTotal + "/" + nTotal;
                UpdateUI.SetActive(false);
                bStartProcesAnima = false;
                DestroyImmediate(UpdateUI);
            }
            UpdateUI = null;
        }

        /// <summary>
        /// Starts the update check: it clears the remembered gate IP and CDN so that the next calls
        /// take fresh ones, sets the bar to 50 percent, loads the stored proto_all chunk if one
        /// exists, runs update_check, and passes the stored local version text to
        /// update_check.connectserver, or an empty string when none is stored.
        /// </summary>
        public void GetLocalVersion()
        {
            strGateIP = string.Empty;
            strcdn = string.Empty;
            gamemager.CurState = GameState.Game_Update;
            nProcessIndex = 50;
            // Post-increment: the bar goes to 50 and nProcessIndex becomes 51, so each later step
            // moves the bar one percent.
            RefreshProcess(nProcessIndex++, 100);
            Init();
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "proto_all", null, (data) =>
            {
                if (data == null || data.ByteData == null)
                {
                    return;
                }
                this.LuaManager.SetFileData("proto_all.lua", data.ByteData);
                this.LuaManager.DoFile("proto_all");
            }, null, false);
            // The two log calls bracket the DoFile so that its run time is recorded.
            gamemager.SetGameStartLog(GameStartTimeNode.Game_DoFile, "update_check");
            this.LuaManager.DoFile("update_check");
            gamemager.SetGameStartLog(GameStartTimeNode.Game_DoFile, "update_check");
            dbmager.SetDBCtr(DBCtrlType.Type_Get, "uy_local_version", null, (data) =>
            {
                gamemager.SetGameStartLog(GameStartTimeNode.Game_GetLocalVersion);
                if (data == null || data.ByteData == null)
                {
                    string strNone = string.Empty;
                    ProcessText.text = "Connect Update Sever....";
                    Util.CallMethod("update_check", "connectserver", strNone);
                    RefreshProcess(nProcessIndex++, 100);
                    return;
                }
                string strData = System.Text.Encoding.UTF8.GetString(data.ByteData);
                ProcessText.text = "Connect Update Sever....";
                Util.CallMethod("update_check", "connectserver", strData);
                RefreshProcess(nProcessIndex++, 100);
            }, null, false);
          
        }
		/// <summary>
		/// Fetches one gateway command result and hands its UTF-8 text to func, returning true; any
		/// result other than ok logs the failure, shows the nonet notice through panel_tongzhi and
		/// returns false.
		/// </summary>
		public bool GetDataFromGate(string strcmd, string strIP, int port, string domain, int port2, string strFile, LuaFunction func)
		{
            if (strIP == null)
            {
                return false;
            }
            byte[] bytes = null;
            Logmager.AddDataToList("boot", "getdataformgate", "boot");
            Util.Log("Donwload " + strcmd, true, false, "<color=#ffffff>");
            Util.Log("Download " + strFile, true, false, "<color=#ffffff>");
            // Only the first IP is used; later, different IPs are ignored until strGateIP is
            // cleared.
            if (strGateIP==string.Empty)
            {
                strGateIP = strIP;
            }
            RefreshProcess(nProcessIndex++, 100);
            gamemager.SetGameStartLog(GameStartTimeNode.Game_ConnectGate, "Start DownLoad " + strcmd);
            // getGaywayFile blocks on the socket's connect, send and receive, so the frame stalls
            // until the reply arrives or fails.
            string strRet = getGaywayFile(strcmd, strGateIP, port, domain, port2, strFile, ref bytes);
            gamemager.SetGameStartLog(GameStartTimeNode.Game_ConnectGate,strcmd);
            Util.Log("download " + strRet, true, false, "<color=#ffffff>");
            if (strRet == "ok")
            {              
                string strTemp = System.Text.Encoding.UTF8.GetString(bytes);
                if (func != null)
                {
                    func.Call(strTemp);
                }
                gamemager.SetGameStartLog(GameStartTimeNode.Game_ConnectGate, strcmd + " fun costtime ");
                return true;
            }
            Util.Log("Download Fail " + strFile, true, false, "<color=#ffffff>");
            Logmager.AddDataToList("boot", "connectgatefail", "boot");
            Util.CallMethod("panel_tongzhi", "InitData", new object[] { "nonet" });
            return false;
		}
		
        /// <summary>
        /// Requests strFile plus .txt with the file command, runs the bytes as a Lua chunk named
        /// strFile and then calls func with no arguments.
        /// </summary>
        public bool  ConnectGateWayByIp(string strIP, int port, string domain, int port2, string strFile, LuaFunction func)
        {
            if (strIP == null)
            {
                return false;
            }
            byte[] bytes = null;
            Logmager.AddDataToList("boot", "get" + strFile+"formgate", "boot");
            Util.Log("Download " + strFile, true, false, "<color=#ffffff>");
            if (strGateIP == string.Empty)
            {
                strGateIP = strIP;
            }
            RefreshProcess(nProcessIndex++, 100);
            gamemager.SetGameStartLog(GameStartTimeNode.Game_ConnectGate, "Start DownLoad " + strFile);
            string strRet = getGaywayFile("file", strGateIP, port, domain,port2, strFile+".txt", ref bytes);
            gamemager.SetGameStartLog(GameStartTimeNode.Game_ConnectGate, "DownLoad " + strFile);
            Util.Log("download " + strRet, true, false, "<color=#ffffff>");
            // A reply of 100 bytes or fewer is treated as a failure, the same as a transport
            // error.
            if (strRet == "ok" && bytes.Length > 100)
            {
                string strTemp = System.Text.Encoding.UTF8.GetString(bytes);
                this.LuaManager.DoFileByByte(strFile, bytes);
                if (func != null)
                {
                    func.Call();
                }
                gamemager.SetGameStartLog(GameStartTimeNode.Game_ConnectGate, strFile + " fun costtime ");
                return true;
            }
            Logmager.AddDataToList("boot", "get"+strFile+"fail", "boot");
            Util.CallMethod("panel_tongzhi", "InitData", new object[] { "nonet" });
            return false;
        }
        /// <summary>
        /// Build-model path: it downloads FileList.txt, a comma-separated list of names, then loads
        /// each listed file into the Lua manager's file data while filling the bar from 30 toward
        /// 50 percent; gamemager.InitEnd runs at the end whether or not files fail.
        /// </summary>
        public  IEnumerator GetLuaDataFormSeverByBuildModel()
        {
            Init();
            StopCoroutine("StartGameByBar");
            nProcessIndex = 30;
            WWW temp = new WWW(strDownUrl + "FileList.txt");
            yield return temp;
            if (temp.error != null)
            {
                Util.Log("FileList DownLoad Fail", true, true, "<color=#ffffff>");
                gamemager.InitEnd();
                temp.Dispose();
                yield break;
            }
            string[] FileList=null;
            if (temp.isDone)
            {
                string strret = System.Text.Encoding.UTF8.GetString(temp.bytes);
                FileList = strret.Split(',');
                temp.Dispose();
            }
            // For returning players the total is enlarged by a fixed count, so this loop fills
            // only part of its 20-percent window; for example, 10 files top out at 30 + 9/53*20,
            // which is 33 percent.
            if (gamemager.bNewPlayer)
            {
                nTotal = FileList.Length;
            }
            else
            {
                nTotal = FileList.Length + 32 + 11;
            }
            for (int i = 0; i < FileList.Length;i++)
            {
                // Empty entries, such as the one after a trailing comma, are skipped.
                if (FileList[i]==string.Empty)
                {
                    continue;
                }
                temp = new WWW(strDownUrl + FileList[i]);
                yield return temp;
                // A failed file is logged and skipped; this path makes no retry.
                if (temp.error != null)
                {
                    Util.Log(FileList[i] + " DownLoad Fail", true, true, "<color=#ffffff>");
                    temp.Dispose();
                    continue;
                }
                if(temp.isDone)
                {
                    // Progress uses the list index, so skipped entries still advance the bar.
                    UpdateDownLoadProcess(i, nTotal, 20);
                    this.LuaManager.SetFileData(FileList[i], temp.bytes);
                    Util.Log(FileList[i]+"is Download ok!!!", true, false, "<color=#ffffff>");
                    temp.Dispose();
                    continue;
                }
            }         
            gamemager.InitEnd();
            Util.Log("InitEnd", true, false, "<color=#ffffff>");
        }
        /// <summary>
        /// Must run before StartUpdateByHash: it sets the total that decides success, the bundle
        /// root and whether a failure forces a retry, and it moves the bar to 70 percent.
        /// </summary>
        public void StartUpdateData(string strUrl, int nFileCount, bool bValue)
        {
            nComplete = 0;
            nTotal = nFileCount;
            if (strcdn==string.Empty)
            {
                strcdn = strUrl;
            }
            // For example, a CDN of X/ gives X/android/AB/, and a bundle named ui3 in folder 3 is
            // later fetched from X/android/AB/3/ui3.
            strCurUrl = strcdn + GetCurPlatform() + "AB/";
            bMandatoryUpdate = bValue;
            nProcessIndex = 70;
            RefreshProcess(nProcessIndex, 100);
            nUpdateCount = 0;
        }
        /// <summary>
        /// Starts the elapsed-time display and the bundle download; hash maps each bundle name to
        /// its folder number.
        /// </summary>
        public void StartUpdateByHash(Hashtable hash)
        {
            nCostTime = 0;
            fStartTime = Time.time;
            bRecordTime = true;
            strProcess = "File downLoading";
            StopCoroutine("StartGameByBar");
            StartCoroutine(DownLoadByHash(hash));
        }
        /// <summary>
        /// Writes one bundle under persistentDataPath/Assetbundles and replaces any older copy.
        /// </summary>
        private void DownLoadToLocal(string fileName, byte[] data)
        {
            string fileP = Application.persistentDataPath + "/" + "Assetbundles/" + fileName;
            if (!Directory.Exists(Application.persistentDataPath + "/" + "Assetbundles/"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/" + "Assetbundles/");
            }
            else
            {
                // The old file is deleted first because FileMode.CreateNew throws an IOException
                // when the file already exists.
                if (File.Exists(fileP))
                {
                    File.Delete(fileP);
                }
            }
            FileStream file = new FileStream(fileP, FileMode.CreateNew);
            file.Write(data, 0, data.Length);
            file.Flush();
            file.Close();
        }
        /// <summary>
        /// Downloads every bundle in the hash, then retries each failure once. Each success
        /// increases nComplete, moves the bar within the 70 to 80 percent window, saves the file,
        /// reloads it if it is a bundle in use and tells update_check it is done. Failures on the
        /// second pass go to update_check.addtoerrorlist.
        /// </summary>
        IEnumerator DownLoadByHash(Hashtable hash)
        {
            nUpdateCount++;
            float fTime = Time.realtimeSinceStartup;
            Logmager.AddDataToList("boot", "startdownload", "boot");
            gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadBundle);
            foreach (DictionaryEntry item in hash)
            {
                string strFile = Convert.ToString(item.Key);
                int nFolder = Convert.ToInt32(item.Value);
                Util.Log(strCurUrl + nFolder + "/" + strFile, true, false, "<color=#ffffff>");
                WWW temp = new WWW(strCurUrl + nFolder + "/" + strFile);
                gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadBundle, "Start DownLoad " + strFile);
                yield return temp;
                if (temp.error != null)
                {
                    gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadBundle, "DownLoad " + strFile + " Fail");
                    // A name already in the list is not added twice, so a bundle is retried at
                    // most once per run.
                    if (!ErrorList.ContainsKey(strFile))
                    {
                        ErrorList.Add(strFile, nFolder);
                    }
                    temp.Dispose();
                    continue;
                }
                if (temp.isDone)
                {
                    gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadBundle, "DownLoad " + strFile + " OK");
                    nComplete++;
                    UpdateDownLoadProcess(nComplete, nTotal);
                    DownLoadToLocal(strFile, temp.bytes);
                    CheckReLoad(strFile, temp.bytes);
                    Util.CallMethod("update_check", "addtodonelist", strFile, nFolder);
                }
                temp.Dispose();
            }
            // ErrorList is only read during this loop and cleared after it, because changing a
            // Dictionary while enumerating it throws.
            foreach (KeyValuePair<string, int> item in ErrorList)
            {
                WWW temp = new WWW(strCurUrl + item.Value + "/" + item.Key);
                Util.Log(strCurUrl + item.Value + "/" + item.Key, true, false, "<color=#ffffff>");
                gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadBundle, "Start DownLoad " + item.Key);
                yield return temp;
                if (temp.error != null)
                {
                    gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadBundle, "DownLoad " + item.Key + " Fail");
                    Util.CallMethod("update_check", "addtoerrorlist", item.Key, item.Value);
                }
                else if (temp.isDone)
                {
                    gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadBundle, "DownLoad " + item.Key + " OK");
                    nComplete++;
                    UpdateDownLoadProcess(nComplete, nTotal);
                    DownLoadToLocal(item.Key, temp.bytes);
                    CheckReLoad(item.Key, temp.bytes);
                    Util.CallMethod("update_check", "addtodonelist", item.Key, item.Value);
                }
                temp.Dispose();
            }
            ErrorList.Clear();
            bRecordTime = false;
            // Success is judged by count; for example, with nTotal 20 and one bundle failing on
            // both passes, nComplete is 19 and the else branch runs.
            if (nComplete >=nTotal )
            {
                gamemager.SetGameStartLog(GameStartTimeNode.Game_DownLoadComplete);
                ProcessText.text ="Complete";
                LocalVerSionData curdata = new LocalVerSionData();
                Util.CallMethod("update_check", "saveserverversion");
                Logmager.AddDataToList("boot", "downloadcomplete", "boot");
                fTime = Time.realtimeSinceStartup - fTime;
                Logmager.AddDataToList("updateok "+nUpdateCount, fTime.ToString("F4"));
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                ProcessText.text =( nTotal-nComplete)+"File Update Fail";
                Util.CallMethod("update_check", "savelocalversion");
                fTime = Time.realtimeSinceStartup-fTime;
                // A mandatory update ends here and leaves the next attempt to
                // update_check.retrydownload, so gamemager.OnInitialize is not reached.
                if (bMandatoryUpdate)
                {                   
                    yield return new WaitForSeconds(1.0f);
                    ProcessText.text = "Retry...";
                    yield return new WaitForSeconds(1.0f);
                    Util.CallMethod("update_check", "retrydownload");
                    Logmager.AddDataToList("updatefail "+nUpdateCount, fTime.ToString("F4"));
                    yield break;
                }
                Logmager.AddDataToList("updatefail "+nUpdateCount, fTime.ToString("F4"));
            }
            // Reached after success or after a failed optional update, so the game starts with
            // whatever bundles arrived.
            gamemager.OnInitialize();
        }
        /// <summary>
        /// Swaps a freshly downloaded bundle into memory when it is one already in use: the lua
        /// bundle is cleared from the Lua manager and rebuilt from the bytes, and ui3 is rebuilt
        /// and handed to imagemager. Bundles with other names are only saved to disk.
        /// </summary>
        private void CheckReLoad(string strName, byte[] bytedata)
        {
            switch (strName)
            {
                case "lua":
                    {
                        this.LuaManager.ClearLuaBundle();
                        dbmager.RemoveBundle("lua");
                        AssetBundle t = dbmager.ReloadAB(strName, bytedata);
                        if (t!=null)
                        {
                            this.LuaManager.SetLuaBundle(t);
                        }                     
                    }
                    break;
                case "ui3":
                    {
                        dbmager.RemoveBundle("ui3");

                        AssetBundle t = dbmager.ReloadAB(strName, bytedata);
                        if (t != null)
                        {
                            imagemager.SetABToDependImage(t);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Starts a single-file download whose bytes go to dbmager storage rather than to disk.
        /// </summary>
        public void DownLoadDataByName(string strFile, string strFolder)
        {
            StartCoroutine(DownLoadData(strFile, strFolder));
        }
        /// <summary>
        /// On success it increases nComplete, sets the bar to nComplete/nTotal directly with no
        /// phase base, stores the bytes and calls update_check.tonext; on failure it reports only
        /// the file name to addtoerrorlist.
        /// </summary>
        IEnumerator DownLoadData(string strFile, string strFolder)
        {
            WWW temp = new WWW(strCurUrl + strFolder + "/" + strFile);

            yield return temp;
            if (temp.error != null)
            {
                Util.CallMethod("update_check", "addtoerrorlist", strFile);
            }
            else if (temp.isDone)
            {
                nComplete++;
                RefreshProcess(nComplete, nTotal);
                dbmager.SetDBCtr(DBCtrlType.Type_Updata, strFile, temp.bytes, null, null,false);
                Util.CallMethod("update_check", "tonext");
            }
            temp.Dispose();
        }
        void Update()
        {
            if (bRecordTime)
            {
                // Once more than a second has passed, the elapsed-seconds count rises by one and
                // the text is rewritten, for example as File downLoading 12s(5/20).
                if ((Time.time - fStartTime) > 1.0f)
                {
                    fStartTime = Time.time;
                    nCostTime++;
                    ProcessText.text = strProcess + " " + nCostTime + "s" + "(" + nComplete + "/" + nTotal + ")";
                }    
            }
            if (bTimeProcess)
            {
                // Fake progress moves one step per second, so SetTimeProcess with nCount 5 reaches
                // the end and runs CompleteCall after about five seconds.
                if (Time.time - fStartTime > 1.0f)
                {
                    fStartTime = Time.time;
                    nComplete++;
                    RefreshProcess(nComplete, nTotal);
                    if (nComplete >= nTotal)
                    {
                        bTimeProcess = false;
                        if (CompleteCall != null)
                        {
                            CompleteCall.Call();
                       
                        }
                    }
                }
            }
            if (bStartProcesAnima && ProcessPic!=null)
            {
                // The fill rises by 0.005 per frame, so a jump of 0.5 takes 100 frames; it can
                // overshoot fDest by less than one step.
                if (ProcessPic.fillAmount < fDest)
                {
                    ProcessPic.fillAmount += 0.005f;
                }
                else
                {
                    // When the bar stops at full fill, a tracking event is reported through
                    // SDKMager.
                    if((int)(100 * ProcessPic.fillAmount)==100)
                    {
                        SDKMager.Tracking(300011);
                    }
                    bStartProcesAnima = false;
                }
                ProcessText.text = ((int)(100 * ProcessPic.fillAmount)).ToString() + " / 100" ;
            }
            if(gatewayReqStart)
            {
                // An empty list counts as all done.
                bool bAllDone = true;
                if (gatewayReq.Count > 0)
                {
                    for (int i = 0;i < gatewayReq.Count; i++)
                    {
                        WWW temp = gatewayReq[i];
                        if(!temp.isDone)
                        {
                            bAllDone = false;
                        }
                    }
                }
                if (bAllDone)
                {
                    // The flag is cleared first, so the finish callback runs once per
                    // StartGatewayReq.
                    gatewayReqStart = false;
                    Util.CallMethod("update_check", "onGatewayReqFinish");
                }
            }
        }
        /// <summary>
        /// Starts timed progress of nCount one-second steps and calls call when it ends; strinfo is
        /// stored in strTimeInfo.
        /// </summary>
        public void SetTimeProcess(string strinfo, int nCount, LuaFunction call)
        {
            strTimeInfo = strinfo;
            nTotal = nCount;
            nComplete = 0 ;
            CompleteCall = call;
            bTimeProcess = true;
            fStartTime = Time.time;
            RefreshProcess(0, nTotal);
        }
        /// <summary>
        /// Stops timed progress without calling CompleteCall. RefreshProcess(0, 0) gets past its
        /// guard because 0f/0f is NaN and NaN compares false, so fDest ends at 0 and the bar's
        /// target is reset.
        /// </summary>
        public void EndTimeProcess()
        {
            nTotal = 0;
            nComplete = 0;
            bTimeProcess = false;
            RefreshProcess(0, 0);
        }
        /// <summary>
        /// Maps nCur/nTotal onto nPer percent above nProcessIndex; for example, base 70, 5 of 10
        /// and nPer 10 give 70 + 5, which is 75 of 100. The fraction is truncated to a whole
        /// percent.
        /// </summary>
        void UpdateDownLoadProcess(int nCur,int nTotal,int nPer=10)
        {
            float fPer = (float)nCur / (float)nTotal;
            fPer = fPer * nPer;
            RefreshProcess(nProcessIndex + (int)fPer, 100);
        }
        /// <summary>
        /// Sets the target fraction that Update animates the bar toward; a value below the current
        /// target is ignored, so the bar never moves back except through the 0/0 case in
        /// EndTimeProcess.
        /// </summary>
        public void RefreshProcess(int nCur, int nTotal)
        {
            if ((float)nCur / (float)nTotal < fDest)
            {
                return;
            }
            Init();
            // A zero total becomes 1, so the target is nCur itself instead of a division by zero.
            nTotal = nTotal == 0 ? 1 : nTotal;
            bStartProcesAnima = true;
            fDest = (float)nCur / nTotal;
            Logmager.AddDataToCache(nCur.ToString(), string.Empty, "process");
        }
        public void SetProcessText(string strInfo)
        {
            ProcessText.text = strInfo;
        }
        /// <summary>
        /// Always returns android/, so bundle URLs use the android folder on every platform.
        /// </summary>
        public string GetCurPlatform()
        {
            return "android/";
        }
        /// <summary>
        /// Treats request i as the protocol definitions. A bad index or a reply under 100 bytes
        /// returns false; otherwise the bytes become proto_all.lua for the Lua manager and are
        /// written to dbmager under proto_all, the key that GetLocalVersion reads.
        /// </summary>
        public bool ParseProtoCol(int i)
        {
            if (i < 0 || i > gatewayReq.Count - 1)
            {
                return false;
            }
            if (gatewayReq[i].bytes==null || gatewayReq[i].bytes.Length<100)
            {
                return false;
            }
            this.LuaManager.SetFileData("proto_all.lua", gatewayReq[i].bytes);
            dbmager.SetDBCtr(DBCtrlType.Type_Updata, "proto_all", gatewayReq[i].bytes, null, null,false);
            return true;
        }
        /// <summary>
        /// The requests are only dropped from the list; indexes handed out before this no longer
        /// refer to them.
        /// </summary>
        public void ClearGateWayRea()
        {
            gatewayReq.Clear();
        }
        /// <summary>
        /// Ensures that m_gateWaySock is connected. A new socket first tries ip and port; on a
        /// SocketException it resolves domain through NetworkManager and tries port2. A kept socket
        /// that reports it is no longer connected is closed and the whole sequence is run again.
        /// Each connect time is logged as connecttime1 or connecttime2.
        /// </summary>
        private bool ConnectGateWay(string ip, int port, string domain, int port2)
        {
            int connectIdx = 1;
            float delay = 0;
            if (m_gateWaySock == null)
            {
                m_gateWaySock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                try
                {
                    delay = Time.realtimeSinceStartup;
                    m_gateWaySock.Connect(ip, port);
                    delay = Time.realtimeSinceStartup - delay;
                    Util.Log("delay " + delay, true, false, "<color=#ffffff>");
                    Logmager.AddDataToCache("connecttime"+connectIdx, delay.ToString("F4"));
                }
                catch (SocketException)
                {
                    m_gateWaySock.Close();
                    m_gateWaySock = null;
                    NetworkManager netmanager = AppFacade.Instance.GetManager<NetworkManager>("NetworkManager");
                    if (netmanager != null)
                    {
                        string realip = netmanager.ParseUrlToIp(domain);
                        m_gateWaySock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        try
                        {
                            connectIdx++;
                            delay = Time.realtimeSinceStartup;
                            m_gateWaySock.Connect(realip, port2);
                            delay = Time.realtimeSinceStartup - delay;
                            Util.Log("delay " + delay, true, false, "<color=#ffffff>");
                            Logmager.AddDataToCache("connecttime" + connectIdx, delay.ToString("F4"));
                            Logmager.AddDataToCache("connectcdn", domain);
                        }
                        // A domain that does not resolve leaves realip null, which Connect refuses
                        // with an ArgumentNullException.
                        catch (Exception)
                        {
                            if (m_gateWaySock != null)
                            {
                                m_gateWaySock.Close();
                                m_gateWaySock = null;
                                return false;
                            }
                        }
                        return true;                      
                    }
                    return false;
                }
            }
            // Reached for a kept socket, or for a new one that connected on the first try.
            if (!m_gateWaySock.Connected)
            {
                CloseGateWaySocket();
                return ConnectGateWay(ip, port, domain,port2);
            }
            return true;
        }
        /// <summary>
        /// Sends one command and reads one reply on the gateway socket; it returns "ok" with the
        /// body in ret, or an error code string, in which case ret is left untouched.
        /// </summary>
        public string getGaywayFile(string strcmd, string ip, int port, string domain, int port2, string name, ref byte[] ret)
        {
            // A kept connection that fails is closed and the request tried once more on a new one; a
            // new connection that fails ends the request.
            bool bKept = m_gateWaySock != null;
            if (!ConnectGateWay(ip, port, domain, port2))
            {
                return "connect_error";
            }

            // The command is a small JSON object, for example {"cmd":"file","name":"x.txt"}.
            string sendcmd = "{\"cmd\":\"" + strcmd + "\",\"name\":\"" + name + "\"}";

            // Convert.ToByte throws an OverflowException above 255, so a command longer than 249
            // characters cannot be framed.
            byte len = Convert.ToByte(sendcmd.Length);
            byte send_len = Convert.ToByte(len + 4);
            byte packet_len = Convert.ToByte(len + 6);
            // Frame layout: six header bytes, all zero except byte 1, which holds the length + 4,
            // and byte 5, which holds the length, followed by the command. A 30-character command
            // gives a 36-byte packet with 34 at index 1 and 30 at index 5.
            byte[] bytes = new byte[packet_len];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = 0x00;
            }
            bytes.SetValue(send_len, 1);
            bytes.SetValue(len, 5);
            byte[] sendbyte = Encoding.UTF8.GetBytes(sendcmd);
            for (int i = 0; i < len; i++)
            {
                bytes[i + 6] = sendbyte[i];
            }
            try
            {
                int haswrite = m_gateWaySock.Send(bytes);
                if (haswrite <= 0)
                {
                    CloseGateWaySocket();
                    return bKept ? getGaywayFile(strcmd, ip, port, domain,port2, name, ref ret) : "connect_error";
                }
            }
            catch (SocketException)
            {
                CloseGateWaySocket();
                return bKept ? getGaywayFile(strcmd, ip, port, domain, port2, name, ref ret) : "connect_error";
            }
            int readnum = 0;
            byte[] readbyte = new byte[6];
            try
            {
                // The reply header is read in a single Receive; fewer than six bytes give
                // len_error even if the rest would arrive later.
                readnum = m_gateWaySock.Receive(readbyte);
            }
            catch (SocketException)
            {
                return "read_error";
            }
            if (readnum == 0)
            {
                CloseGateWaySocket();
                return bKept ? getGaywayFile(strcmd, ip, port, domain, port2, name, ref ret) : "read_error";
            }
            if (readnum != 6)
            {
                CloseGateWaySocket();
                return "len_error";
            }
            // Bytes 4 and 5 hold the body length big-endian, so the length is at most 65535; for
            // example, 0x01 and 0x2C give 300.
            int textlen = readbyte[4] * 256 + readbyte[5];
            byte[] textbyte = new byte[textlen];
            int hasread = 0;
            try
            {
                Util.Log("Text len is " + textlen, true, false, "<color=#ffffff>");
                // Receive may return only part of the body, so reading repeats at the hasread
                // offset until textlen bytes arrive; a read of zero means the peer closed the
                // connection.
                while (hasread < textlen)
                {
                    readnum = m_gateWaySock.Receive(textbyte, hasread, textlen - hasread, 0);
                    if (readnum > 0)
                    {
                        hasread += readnum;                      
                    }
                    else
                    {
                        Util.Log("Text cur len is " + hasread, true, false, "<color=#ffffff>");
                        return "read_error2";
                    }
                }
            }
            catch (SocketException)
            {
                return "read_error";
            }
            ret = textbyte;
            return "ok";
        }
        public void CloseGateWaySocket()
        {
            if (m_gateWaySock != null)
            {
                m_gateWaySock.Close();
                m_gateWaySock = null;
            }
        }
        /// <summary>
        /// Closes the gateway socket and puts every field back to its start value, which also lets
        /// Init bind the loading panel again.
        /// </summary>
        public override void Reset()
        {
            CloseGateWaySocket();
            pic = null;
            pic1 = null;
            strDownUrl = string.Empty;
            ProcessPic = null;
            ProcessText = null;
            ErrorList = new Dictionary<string, int>();
            m_gateWaySock = null;
            UpdateUI = null;
            gatewayReq = new List<WWW>();
            gatewayReqStart = false;
            strGateIP = string.Empty;
            strcdn = string.Empty;
            nProcessIndex = 0;
            nTotal = 0;
            strCurUrl = string.Empty;
            nComplete = 0;
            strProcess = string.Empty;
            bRecordTime = false;
            fStartTime = 0;
            nCostTime = 0;
            bMandatoryUpdate = false;
            bStartProcesAnima = false;
            fDest = 0;
            CompleteCall = null;
            bTimeProcess = false;
            strTimeInfo = string.Empty;
        }
    }
}
