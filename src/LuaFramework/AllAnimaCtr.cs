/*
 * Collects the Animator components under this object once, in Init, and pauses or resumes all of
 * them together by setting each one's speed to 0 or 1. bPlay records which of the two was last
 * applied. Until Init runs the list is empty, so playing and stopping do nothing.
 */
using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// Starts and stops the ambient animations under this object (the city's Map/Anima).
    /// </summary>
    public class AllAnimaCtr : MonoBehaviour
    {
        public bool bPlay;
        Animator[] AnimaList = new Animator[0];

        public void Init()
        {
            AnimaList = GetComponentsInChildren<Animator>();
        }

        public void PlayAnima()
        {
            SetSpeed(1f);
        }

        public void StopAnima()
        {
            SetSpeed(0f);
        }

        private void SetSpeed(float fSpeed)
        {
            bPlay = fSpeed > 0;
            for (int i = 0; i < AnimaList.Length; i++)
            {
                if (AnimaList[i] != null)
                {
                    AnimaList[i].speed = fSpeed;
                }
            }
        }
    }
}
