/*
 * Runs cutscene commands that arrive as text. DealMessage splits a message into commands and sends
 * each one to the music manager (background music, stop, sound effect) or to the game manager
 * (video). Both managers are fetched from AppFacade only the first time they are used, then
 * cached.
 */
using UnityEngine;
using System;
namespace LuaFramework
{
    public class CutsceneMessage : MonoBehaviour
    {
        /// <summary>
        /// 音乐管理
        /// </summary>
        private MusicManager  _MusicMgr;
        /// <summary>
        /// 游戏管理（播放视频需要使用）
        /// </summary>
        private GameManager _GameMgr;
        /// <summary>
        /// 音乐管理（播放音乐）
        /// </summary>
        public MusicManager MusicMgr
        {
            // On first access the manager is fetched by name and cached; it is fetched again only
            // while the cached value is null.
            get
            {
                if (_MusicMgr == null)
                {
                    _MusicMgr = AppFacade.Instance.GetManager<MusicManager>("MusicManager");
                }
                return _MusicMgr;
            }
        }


        public GameManager GameMgr
        {
            get
            {
                if (_GameMgr == null)
                {
                    _GameMgr = AppFacade.Instance.GetManager<GameManager>("GameManager");
                }
                return _GameMgr;
            }
        }
        /// <summary>
        /// 处理一行消息
        /// </summary>
        /// <param name="msg"></param>
        public void DealMessage(string msg)
        {
            // PlayMusic: back_sunniness
            string[] strCommands = msg.Split('|');
            // Commands are separated by '|' and each is split at ':' into a name and an argument.
            // For example, "PlayMusic:back_sunniness|PlaySfx:click" calls
            // PlayBacksound("back_sunniness"), then Playsound("click", Vector3.zero).
            for (int t = 0; t < strCommands.Length; t++)
            {
                string[] strParts = strCommands[t].Split(':');
                // Names are matched case-insensitively, and unknown names are ignored. A command
                // that takes an argument but has no ':' has no strParts[1] and throws
                // IndexOutOfRangeException. An argument that contains ':' keeps only the text
                // before it.
                switch (strParts[0].ToLower())
                {
                    case "playmusic":
                        MusicMgr.PlayBacksound(strParts[1]);
                        break;
                    case "stopmusic":
                        MusicMgr.StopCurMusic();
                        break;
                    case "playsfx":
                        MusicMgr.Playsound(strParts[1], Vector3.zero);
                        break;
                    case "playvideo":                //视频播放
                        GameMgr.PlayVideo(strParts[1]);
                        break;
                }
            }
        }
    }
}
