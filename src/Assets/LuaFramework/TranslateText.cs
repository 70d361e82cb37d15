/*
 * On Start, fetches a translation for textID through Util.CallGlobalMethod("getStringTranslation")
 * and writes the first returned value into the TextGenerationEvent on the same object.
 */
using LuaFramework;
using UnityEngine;

namespace Assets.LuaFramework {

    class TranslateText : MonoBehaviour
    {
        public string textID;
       
        protected void changeText()
        {
            CinemaDirector.TextGenerationEvent txt = transform.GetComponent<CinemaDirector.TextGenerationEvent>();
            if (txt == null)
            {
                return;
            }
            object[] objs = Util.CallGlobalMethod("getStringTranslation", textID);
            // The text is left unchanged when the call returns null.
            if(objs!=null)
            {
                txt.textValue = System.Convert.ToString(objs[0]);
            }
        }

        void Start()
        {
            changeText();
        }

    }
}
