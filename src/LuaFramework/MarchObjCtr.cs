using UnityEngine;

namespace LuaFramework
{
    /// <summary>
    /// Sits on a soldier's Animator object. It shows the soldier's weapon effect (the knife slash of
    /// a cavalry attack) and hides it again.
    /// </summary>
    public class MarchObjCtr : MonoBehaviour
    {
        GameObject EffectObj;

        public void HideAnima(AnimaType type)
        {
            if (EffectObj != null)
            {
                EffectObj.SetActive(false);
            }
        }

        /// <summary> Shows the effect made from pre once, facing direction dir (0..4). </summary>
        public void StartAnima(int mode, int dir, GameObject pre)
        {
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
