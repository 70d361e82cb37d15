/*
 * Keeps one TCP connection to a game server and moves raw bytes between it and globally registered
 * script functions that are called by name. ConnectSever or CompareIP opens the socket through
 * Reconnect, which blocks for up to ten seconds. After that, Update polls the socket each frame,
 * copies any received bytes into pooled blocks in MsgList, and calls "gs_recv" so scripts can
 * drain exact byte counts through GetMsg. Update also starts at most one queued send per frame,
 * and the send callback reopens the gate for the next one. A heartbeat timer, ReciveHeartMsg and
 * the StartReconnect coroutine share the heartbeat timestamps and bReconnect to detect silence and
 * retry the connection.
 */
using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using System.Net;
using System;
using System.Collections.Generic;
using LuaFramework;
using System.Text;
using Assets.LuaFramework.Scripts.Game.Manager;

namespace LuaFramework
{
    public class NetworkManager : Base
    {
        /// <summary>
        /// The only live socket. Every connect or reconnect replaces it and Closed sets it to null,
        /// so every reader must null-check it first.
        /// </summary>
        private Socket ClientSock;
        float send_start_tm = 0f;

        /// <summary>
        /// Set true by connectCallback, set false by StopHeartMsg and Reset. Update and SendMessage
        /// do nothing while it is false.
        /// </summary>
        bool bNetwork_valiable = false;
        private IPEndPoint SeverIP;
        private int nPort;
        /// <summary>
        /// Received byte chunks in arrival order. GetMsg consumes them from the front, and
        /// CoverMsgToList and InsertMsg splice blocks in by index.
        /// </summary>
        List<MemBlock> MsgList = new List<MemBlock>();
        ArrayList SocketList = new ArrayList();
        private Queue<byte[]> SendQueue = new Queue<byte[]>();
        /// <summary>
        /// Gate that keeps a single BeginSend in flight. MsgSend clears it, and sendCallback or an
        /// immediate send failure sets it again.
        /// </summary>
        private bool bSendComplated = true;
        public float send_time_out_set = 5f;

        private string strSever = string.Empty;

        private bool bReconnect = false;
        int nReconnectTime = 0;
        int nMaxReconnectTime = 3;
        /// <summary>
        /// Time of the last heartbeat reply, or of StartHeartMsg before any reply arrives.
        /// SendHeartMsg measures silence from it.
        /// </summary>
        float fHeartTime = 0.0f;
        float fHeartRepeatTime = 10.0f;
        float fCheckReconnectTime = 2.0f;
        bool bCheckNoConnect = false;

        public bool bReconnecting
        {
            get { return bReconnect; }
        }

        void Awake()
        {
            // Reset calls this again, so a reset also gets a fresh pool.
            m_msgPool = new MemPool(100, 4096);
        }

        public void StartHeartMsg()
        {
            // The first heartbeat goes out at once, then one every 5 seconds, and the silence
            // clock starts now.
            InvokeRepeating("SendHeartMsg", 0f, 5f);
            fHeartTime = Time.realtimeSinceStartup;
        }

        /// <summary>
        /// Resolves a host name with a blocking DNS lookup and returns the first address as text.
        /// It returns null when the list is empty or the lookup throws.
        /// </summary>
        public string ParseUrlToIp(string strUrl)
        {
            try
            {
                float fbegin_time = Time.realtimeSinceStartup;
                IPHostEntry hostInfo = System.Net.Dns.GetHostEntry(strUrl);
                IPAddress[] ipAddr = hostInfo.AddressList;
                if (ipAddr != null&&ipAddr.Length>0) {
                    return ipAddr[0].ToString();
                }
                Util.Log("time" + (Time.realtimeSinceStartup - fbegin_time), true, false, "<color=#ffffff>");
                return null;
            }
            catch (System.Exception ex)
            {
                  Util.Log(ex.Message, true, false, "<color=#ffffff>");
                  return null;
            }
        }

        /// <summary>
        /// Same as ReconnectGame, except it leaves a pending no-connection check armed.
        /// </summary>
        public void TestReconnect()
        {
            bReconnect = true;
            CancelInvoke("SendHeartMsg");
            StartCoroutine(StartReconnect());
        }

        public void StopHeartMsg()
        {
            CancelInvoke("SendHeartMsg");
            bNetwork_valiable = false;
        }

        private float fPing = 0.0f;

        public float PingValue
        {
            get { return fPing; }
        }

        void SendHeartMsg()
        {
            Util.Log("Heart Msg!", true, false, "<color=#ff0000>");
            Util.CallGlobalMethod("SendHeart");
            // Half the seconds since the last reply. For example, a reply at 100.0 and this call
            // at 105.0 gives 2.5.
            fPing = (Time.realtimeSinceStartup - fHeartTime)/2f;
            if (bReconnect == false) {
                // With replies stopping at 100 s, the calls at 105 and 110 pass (10 is not more
                // than 10) and the call at 115 arms the check. If no reply clears the flag within
                // 2 s, scripts are asked to show the reconnect box.
                if (Time.realtimeSinceStartup - fHeartTime > fHeartRepeatTime) {
                    Util.Log("Check Is No Connect ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~", true, false, "<color=#ffffff>");
                    bCheckNoConnect = true;
                    TimerManager.Add(fCheckReconnectTime, (p)=> { if (bCheckNoConnect) { Util.CallGlobalMethod("call_reconnect_message_box"); } else { Util.Log("Check Connect OK ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~", true, false, "<color=#ffffff>"); }},null );
                }
            }
        }

        public void ReconnectGame() {
            Util.Log("Check Connect False Reconnect ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~", true, false, "<color=#ffffff>");
            // Clearing the flag makes any pending 2-second timer only log instead of opening
            // another box.
            bCheckNoConnect = false;
            bReconnect = true;
            CancelInvoke("SendHeartMsg");
            StartCoroutine(StartReconnect());
        }

        /// <summary>
        /// Restarts the silence clock and disarms a pending no-connection check.
        /// </summary>
        public void ReciveHeartMsg()
        { 
            fHeartTime = Time.realtimeSinceStartup;
            bCheckNoConnect = false;
        }

        bool bSelServer = false;

        string strSelIp = string.Empty;
        float fConnetTime = 0.0f;
        float fStartConnectTime = 0.0f;

        public string strNewIP { get { return strSelIp; }}

        public string GetCurServerIP() {
            return strSever;
        }

        public bool IsSelSever()
        {
            return bSelServer;
        }

        public void SetIsSelServer(bool bValue)
        {
            bSelServer = bValue;
        }



        /// <summary>
        /// Stores the chosen address. It switches to that address immediately only in the
        /// ConnectSever, StartGame, LogFail and ChangeSever states. In any other state the address
        /// waits, and ConnectSever substitutes it for its own argument later.
        /// </summary>
        public void SetNewSelIP(string strIP) {
            strSelIp = strIP;
 
            switch (gamemager.CurState)
            {
            case GameState.Game_CheckDB:
                break;
            case    GameState.Game_Update:
            break;
            case    GameState.Game_LoadLua:
            break;
            case    GameState.Game_ConnectSever:                

                CompareIP();
                break;
            case    GameState.Game_ReciveDataAndLoad:

            break;
            case    GameState.Game_StartGame:
                CompareIP();
                break;
            case    GameState.Game_LogFail:
                CompareIP();
                break;
            case    GameState.Game_ChangeSever:
           CompareIP();
                break;
            }

        }

        /// <summary>
        /// 比较Ip
        /// </summary>
        public bool CompareIP() {
            // An empty selection, or one equal to the current server, returns true and does
            // nothing. Otherwise it resets game and script state, reconnects to port 2016
            // (blocking up to 10 s inside Reconnect) and returns false.
            if (strSelIp == string.Empty)
                return true;
            if (strSever != strSelIp) {
                 Util.Log("SelServer "+strSelIp, true, false, "<color=#ff0000>");
                gamemager.SetServerIp(strSelIp);
                gamemager.ResetGame();
                Util.CallGlobalMethod("ReSetGame");
                gamemager.CurState = GameState.Game_ConnectSever;						
                ConnectSever(strSelIp, 2016);

                gamemager.SetServerIp(strSelIp);
                return false;
            }
            return true;
        
        }
        void Harvest()
        {
            Util.CallGlobalMethod("harvest_res");
        }

        /// <summary>
        /// 检测SDK。
        /// </summary>
        private void CheckConnect() {
            // The FAQ is shown only when the script returns more than one value and the first
            // converts to false.
            object[] objs = Util.CallGlobalMethod("isconnectserver");

            if (objs != null && objs.Length > 1)
            {
                if (!System.Convert.ToBoolean(objs[0]))
                {
                    //检测FAQ检查
                    SDKMager.AutoShowFAQs();
                }
            }

            // Cancelling here means the 15-second repeat started by Reconnect runs this check only
            // once per connect.
            CancelInvoke("CheckConnect");
        }

        public void ConnectSever(string strIP, int Port)
        {
            // While maintenance is on, no connection is attempted at all.
            if (gamemager.getIsMaintain())
                return;
			
            if (strSelIp != string.Empty && strSelIp != strIP)
            {
                  strIP = strSelIp;
                  gamemager.SetServerIp(strSelIp);
            }

            Logmager.AddDataToList("boot", "connectgameserver", "boot");
            // IPAddress.Parse accepts only literal addresses and throws FormatException for a host
            // name, so names must pass through ParseUrlToIp first.
            IPAddress ipa = IPAddress.Parse(strIP);
            
            SeverIP = new IPEndPoint(ipa, Port);
            
            // Blocks the calling frame for up to 10 s. strSever and nPort are recorded afterwards
            // whether or not the connect finished.
            Reconnect(10000,true);
            strSever = strIP;
            nPort = Port;
            UpdateMager.RefreshProcess(84, 100);
        }
        
        
        /// <summary>
        /// Closes any old socket, starts an asynchronous connect and then blocks on its wait handle
        /// for nWaitTime milliseconds, passing bWait as WaitOne's exitContext. It returns whether
        /// the attempt finished in time, which includes a refused connect. On a timeout it shows
        /// the translated connection-failure message.
        /// </summary>
        public bool Reconnect(int nWaitTime = 10000, bool bWait = true)
        {
            if (ClientSock != null)
                ClientSock.Close();
            ClientSock = null;
            InvokeRepeating("CheckConnect", 0f, 15f);
            
            ClientSock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IAsyncResult result =  ClientSock.BeginConnect(SeverIP, new AsyncCallback(connectCallback), ClientSock);
            Util.Log("connectIP:" + SeverIP.ToString(), true, false, "<color=#ffffff>");
            gamemager.IpText.text = SeverIP.ToString();
            // The address panel is shown whenever the endpoint text contains "192" anywhere in it.
            if (SeverIP.ToString().IndexOf("192") != -1)
            {
                gamemager.IpText.transform.parent.gameObject.SetActive(true);
            }
            bool bCompleted = result.AsyncWaitHandle.WaitOne(nWaitTime, bWait);
            if (bCompleted == false)
            {
                Util.Log("connect Time out",true,false,"<color=#ffffff>");
                object[] objs = Util.CallGlobalMethod("getStringTranslation", "T_110000");
                gamemager.OpenMsg(Convert.ToString(objs[0]), MsgType.Type_ConnectFail);
            
            }
            return bCompleted;
        }


       



        public void SetIsReconnect(bool bValue) {
            bReconnect = bValue;
        }

        /// <summary>
        /// Clears chat data, waits one frame, then drops the socket and every pending send. It then
        /// tries up to nMaxReconnectTime (3) connects, each given a full 10 s, so the worst case is
        /// about 30 s. Success is judged only by ClientSock.Connected after the wait. When the
        /// attempts run out, or bReconnect is cleared, scripts get the 10053 network-error box.
        /// </summary>
        public IEnumerator StartReconnect()
        {
            Util.CallMethod("chat_main", "RemoveAllData");
            bReconnect = true;
            yield return 1;
            nReconnectTime = 0;
            gamemager.WaitObj.ShowReconnectWait();
            if (ClientSock != null)
                ClientSock.Close();
            ClientSock = null;
            SendQueue.Clear();
            // SetIsReconnect(false) ends the loop, but only after the current 10-second wait.
            while (bReconnect == true && nReconnectTime < nMaxReconnectTime)
            {
                Util.Log("The " + nReconnectTime + "  time", true, false, "<color=#ffffff>");
                nReconnectTime++;
                if (ClientSock != null)
                    ClientSock.Close();
                ClientSock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IAsyncResult result = ClientSock.BeginConnect(SeverIP, new AsyncCallback(connectCallback), ClientSock);
                Util.Log("connectIP:" + SeverIP.ToString(), true, false, "<color=#ffffff>");
                gamemager.IpText.text = SeverIP.ToString();
                fStartConnectTime = Time.time;
                // This waits the whole 10 s in scaled game time even when the connect completes
                // sooner.
                yield return new WaitForSeconds(10f);
                
                if (ClientSock != null)
                {
                    if (ClientSock.Connected == true)
                    {
                        gamemager.WaitObj.HideReconectWait();
                        yield break;
                    }
                }
            }
            bReconnect = false;
            gamemager.WaitObj.HideReconectWait();
            Util.CallGlobalMethod("call_message_box", "net_work_error", 10053);
        }

        /// <summary>
        /// Runs on a thread-pool thread whenever the attempt finishes, whether it succeeded or
        /// failed. Update and SendMessage therefore also test ClientSock.Connected.
        /// </summary>
        private void connectCallback(IAsyncResult asyncConnect)
        {
            bNetwork_valiable = true;
            bSendComplated = true;
            Util.Log("connectSuccess", false, false, "<color=#ffffff>");
        }

		/// <summary>
		/// Once true, Update calls gs_recv on every connected frame until SetReciveFlag(false) is
		/// called.
		/// </summary>
		bool bReciveFlag = false;
        public void SetReciveFlag(bool bFlag) {
            bReciveFlag = bFlag;
        }

        int nLoopCount = 0;

        /// <summary>
        /// Returns early unless the network is marked usable and the socket exists and is
        /// connected. A Select timeout of 0 makes the readability poll non-blocking.
        /// </summary>
        void Update()
        {
            if (!bNetwork_valiable)
            {
                return;
            }
            if (ClientSock == null)
                return;
            if (!ClientSock.Connected)
                return;
            SocketList.Clear();
            SocketList.Add(ClientSock);
            // Select removes the socket from the list when it is not readable, so the loop below
            // runs zero or one time per frame.
            Socket.Select(SocketList, null, null, 0);
            for (int i = 0; i < SocketList.Count; i++)
            {
                int reciveLen = -1;
                
                try
                {

                    // Reads at most 4096 bytes. A readable socket that returns 0 bytes means the
                    // peer closed the connection.
                    reciveLen = (SocketList[i] as Socket).Receive(recvBuffer);
                }
                catch (SocketException err)
                {
                    Util.Log("Socket Exception:" + err, true, false, "<color=#ffffff>");//Error
                    if (err.ErrorCode == (int)SocketError.SocketError)
                    {
                    }
                    if (err.ErrorCode == (int)SocketError.ConnectionReset)//远程主机强迫关闭连接
                    {
                        Util.Log("server disconnected.", true, false, "<color=#ffffff>");
                    }
                    if (err.ErrorCode == (int)SocketError.ConnectionAborted)//由于连接超时或对方主机无响应， 直接放弃这个连接
                    {
                        Util.Log("ConnectionAborted.", true, false, "<color=#ff0000>");
                    }
                    // Closed sets ClientSock to null, so later frames return early until a
                    // reconnect, even though bNetwork_valiable stays true.
                    Closed();
                }
                catch (Exception e)
                {
                    Util.Log("Socket Exception:" + e.Message, true, false, "<color=#ff0000>");
                }
                // A zero length means the peer closed the connection, and -1 means an exception
                // occurred. Neither adds a block; both close the socket.
                if (reciveLen > 0)
                {
                    MemBlock mb = m_msgPool.getMemBlock();
                    mb.setLength(reciveLen);
                    // The bytes are copied into a block because recvBuffer is overwritten on the
                    // next frame.
                    Array.Copy(recvBuffer, 0, mb.m_data, 0, reciveLen);
                    MsgList.Add(mb);
                    
                    bReciveFlag = true;
                }
                else
                {
                    Util.Log("ReciveData is null", true, false, "<color=#ffffff>");
                    Closed();
                }
            }
            if (bReciveFlag == true)
            {
                // Scripts are notified after the bytes are queued, so GetMsg can already see them.
                CallMethod("gs_recv");
            }
            // Sending runs after receiving, and at most one packet starts per frame.
            MsgSend();
        }
        byte[] recvBuffer = new byte[4096];
        StringBuilder sendoutinfo = new StringBuilder();
        /// <summary>
        /// Produces uppercase two-digit hex for the first min(nlen, length) bytes. For example,
        /// {0x0A, 0xFF} with nlen 5 gives "0AFF", and null gives an empty string. It reuses one
        /// shared builder.
        /// </summary>
        public string byteToHexStr(byte[] bytes,int nlen)
        {
            sendoutinfo.Length = 0;
            if (bytes != null) 
            {
                for(int i=0;i<bytes.Length && i < nlen;i++)
                {
                    sendoutinfo.Append(bytes[i].ToString("X2"));
                }
            }
            return sendoutinfo.ToString();
        }

        private void MsgSend()
        {
            if (SendQueue.Count <= 0)
                return;
            try
            {
                if (bSendComplated && ClientSock != null)
                {

                    byte[] send_bytes = SendQueue.Dequeue();
                    
                    // Kept so sendCallback can log the packet that was sent.
                    msg = send_bytes;

                    bSendComplated = false;
                    send_start_tm = Time.time;
                    SocketError send_err;
                    IAsyncResult async_result = ClientSock.BeginSend(send_bytes, 0, send_bytes.Length, SocketFlags.None,out send_err, new AsyncCallback(sendCallback), ClientSock);
                    // A send that fails at once has no callback, so the next one may start.
                    if (async_result == null)
                        bSendComplated = true;
                }
                else
                {
                }
            }
            catch (SocketException se)
            {
                // The error is only logged.
                Util.Log("send message error", true, false, "<color=#ffffff>");
            } 
        }
        /// <summary>
        /// The caller's array is queued as-is, without a copy, and goes out in a later Update.
        /// While the socket is down the packet is dropped with a log line.
        /// </summary>
        public void SendMessage(byte[] SendMsg)
        {
            if (ClientSock == null || !ClientSock.Connected||!bNetwork_valiable)
            {
                Util.Log("Socket Not Connected", true, false, "<color=#ffffff>");
                return;
            }
            SendQueue.Enqueue(SendMsg);
         
           
        }

        private void sendCallback(IAsyncResult asyncSend)
        {

            // This runs on a thread-pool thread. The send ends on the socket it started on, which may
            // have been closed meanwhile (ClientSock then null or a new socket); the packet is taken
            // before the flag lets the next send replace it, and formatted in a builder of its own.
            try
            {
                int sendLen = ((Socket)asyncSend.AsyncState).EndSend(asyncSend);
            }
            catch (ObjectDisposedException)
            {
            }
            byte[] sent = msg;
            bSendComplated = true;
            // Hex logging of the sent packet happens only when AppConst.bPostInfoToServer is set.
            if (!AppConst.bPostInfoToServer)
                return;
            StringBuilder sendoutinfo = new StringBuilder();
            if(sent == null || sent.Length == 0)
            {
            }
            else
            {
                foreach(byte p in sent)
                {
                    sendoutinfo.Append(string.Format("{0:X2}",p));
                }
            }
            Debuger.Log("Send:" + sendoutinfo.ToString());
        }
		/// <summary>
		/// Written on the main thread by MsgSend and read on a pool thread by sendCallback.
		/// </summary>
		byte[] msg;
		
        /// <summary>
        /// Only closes and releases the socket; it leaves every flag and queue unchanged.
        /// </summary>
        public void Closed()
        {
            if (ClientSock != null)
            {
                ClientSock.Close();
                ClientSock = null;
            }
        }

        //总共消息长度
        private int GetTotalLen()
        { 
            // Sums the block lengths, which is the number of unread bytes.
            int nLen = 0;
            for(int i = 0;i < MsgList.Count;i++)
            {
                nLen += MsgList[i].getLength();
            }
            return nLen;
        }

        /// <summary>
        /// Returns exactly nLen bytes taken from the front blocks, or null with the list untouched
        /// when fewer are buffered. For example, with blocks of 3 and 5 bytes and nLen 6, the
        /// 3-byte block is copied and recycled. Then 3 bytes of the 5-byte block are taken, and its
        /// remaining 2 bytes move to a new block in its place.
        /// </summary>
        public byte[] GetMsg(int nLen)
        {
            lock(MsgList)
            {
                int len = GetTotalLen();
                if (len < nLen) return null;

                byte[] result = new byte[nLen];

                len = 0;
                for (int i = 0; i < MsgList.Count; i++)
                {
                    MemBlock mb = MsgList[i];
                    // Null entries are dropped, and the i-- keeps the index on the element that
                    // slid into this slot.
                    if (mb == null) { MsgList.RemoveAt(i--); continue; }

                    int needLen = nLen - len;
                    // A block exactly as long as needLen takes the else branch and is replaced by
                    // a zero-length block.
                    if (mb.getLength() < needLen)
                    {
                        Array.Copy(mb.m_data, 0, result, len, mb.getLength());
                        len += mb.getLength();
                        m_msgPool.recycleMemBlock(mb);
                        MsgList.RemoveAt(i--);
                    }
                    else
                    {
                        Array.Copy(mb.m_data, 0, result, len, needLen); //copy result
                        
						//创立一个新的替换原数据
						MemBlock new_mb = m_msgPool.getMemBlock();
						Array.Copy(mb.m_data, needLen ,new_mb.m_data, 0, mb.getLength() - needLen); //copy new MemBlock
						new_mb.setLength(mb.getLength() - needLen);

                        //重新设置mb原始地址的数据。
                        m_msgPool.recycleMemBlock(mb);
                        MsgList[i] = new_mb;
                        break; 
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// 向最后添加数据，或替换
        /// </summary>
        /// <param name="msg"></param>
        public void CoverMsgToList(byte[] msg,int nIndex = 0)
        {
            // Replaces the block at nIndex when it exists. Otherwise it appends at the end, not at
            // nIndex.
            if (MsgList.Count > nIndex)
            {
                MsgList[nIndex] = new MemBlock(m_msgPool, msg, msg.Length);
            }
            else
            {
                MsgList.Add(new MemBlock(m_msgPool, msg, msg.Length));
            }
            
        }
        /// <summary>
        /// 插入数据由nIndex+1位置开始，真实数据是当前接包位置结束
        /// </summary>
        /// <param name="Msg"></param>
        /// <param name="nInddex"></param>
        public void InsertMsg(byte[] Msg, int nInddex = 0)
        {
            if (Msg == null)
                return;
            // List.Insert throws ArgumentOutOfRangeException when nInddex exceeds Count. The
            // default of 0 puts the data where GetMsg reads first.
            MsgList.Insert(nInddex, new MemBlock(m_msgPool, Msg, Msg.Length));
        }

        public object[] CallMethod(string func, params object[] args)
        {
            return Util.CallGlobalMethod(func, args);
        }
        void OnDestroy()
        {
            Closed();
        }

        private class  MsgBuf
        { 
            public byte[] Msg;
            public int nLen;
        }
        /// <summary>
        /// Closes the socket and restores every field to its initial value, with new collections
        /// and a new pool through Awake.
        /// </summary>
        public override void Reset()
        {
            
            OnDestroy();

            ClientSock = null;
            MsgList = new List<MemBlock>();
            SocketList = new ArrayList();
            SendQueue = new Queue<byte[]>();
            bSendComplated = true;
            send_start_tm = 0f ;
            send_time_out_set = 5f;
            bNetwork_valiable = false;
            SeverIP = null;
            strSever = string.Empty;
            nPort = 0;
            bReconnect = false;
            nReconnectTime = 0;
            nMaxReconnectTime = 3;
            fHeartTime = 0.0f;
            fHeartRepeatTime = 10.0f;
            fCheckReconnectTime = 2.0f;
            bCheckNoConnect = false;
            // The old MsgList and its blocks are discarded along with the previous pool.
            Awake();
            fStartConnectTime = 0f;
            nLoopCount = 0;
            bShowRecvMsg = false;

            msg = null;
            sendoutinfo = new StringBuilder();
        }
        MemPool m_msgPool;

        public bool bShowRecvMsg;
    }
}
