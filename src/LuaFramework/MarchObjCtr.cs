using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// Sits on a soldier's Animator object. It shows the soldier's weapon effect (the knife slash of
    /// a cavalry attack) and hides it again.
    /// </summary>
    public class MarchObjCtr : MonoBehaviour
    {
        public int nMode;
        public int nDir;
        GameObject EffectObj;

        public void HideAnima(AnimaType type)
        {
            if (EffectObj != null)
            {
                EffectObj.SetActive(false);
            }
        }

        /// <summary> Shows the effect made from pre once, facing direction nDir (0..4). </summary>
        public void StartAnima(int mode, int dir, GameObject pre)
        {
            nMode = mode;
            nDir = dir;
            if (EffectObj == null && pre != null)
            {
                EffectObj = Instantiate<GameObject>(pre);
                EffectObj.transform.SetParent(transform, false);
            }
            if (EffectObj != null)
            {
                EffectObj.SetActive(true);
            }
        }
    }
}
