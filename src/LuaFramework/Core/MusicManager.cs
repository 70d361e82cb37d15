using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// Background music and sound switches. There is no audio device here: the manager keeps the
    /// switches and the current music and ignores sounds while they are off.
    /// </summary>
    public class MusicManager : Base
    {
        public bool bMusicOn = true;
        public bool bSoundOn = true;
        public string strCurMusic = string.Empty;
        public string strLastSound = string.Empty;

        public void EnableMusic(bool bValue)
        {
            bMusicOn = bValue;
        }

        public void EnableSound(bool bValue)
        {
            bSoundOn = bValue;
        }

        public void PlayBacksound(string strName)
        {
            strCurMusic = strName;
        }

        public void StopCurMusic()
        {
            strCurMusic = string.Empty;
        }

        public void Playsound(string strName, Vector3 pos, bool bUI = false)
        {
            if (bSoundOn)
            {
                strLastSound = strName;
            }
        }

        public override void Reset()
        {
            bMusicOn = true;
            bSoundOn = true;
            strCurMusic = string.Empty;
            strLastSound = string.Empty;
        }
    }
}
