/*
 * Plain data holders that carry an animator with its animation type and direction, war or march
 * data, and an attack position with its direction.
 */
using UnityEngine;
using LuaInterface;

namespace LuaFramework { 
    public class SoilderData
    {
        public AnimaType type;
        public Animator anima;
        public AnimaDir nDir;
    }
    public class AtkDirData
    {
        public Vector3 vPos;
        public int nDir;
    }

    public class FunParms
    {
        public Animator anima;
        public WarData data;
        public WarMarchData Marchdata;
        public int nDir;
        public AnimaType animatype;
        public Vector3 vPos;
    }
}
