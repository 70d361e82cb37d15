using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LuaFramework;

/// <summary>
/// Image binder: UpdateData takes a Hashtable with "ab" (bundle) and "pic" (sprite name) and loads
/// that sprite into the Image through the ImageManager.
/// </summary>
public class UIBindChild_Image : UIBindChildBase
{
    protected void UpdateData(object data)
    {
        Hashtable param = data as Hashtable;
        Image img = GetComponent<Image>();
        if (param == null || img == null || !param.ContainsKey("ab") || !param.ContainsKey("pic"))
        {
            return;
        }
        ImageManger imagemager = AppFacade.Instance.GetManager<ImageManger>("ImageManager");
        imagemager.LoadImage2(System.Convert.ToString(param["ab"]), System.Convert.ToString(param["pic"]), img);
    }
}

public class UIBindChild_Image2 : UIBindChild_Image
{
}

public class UIBindChild_Image3 : UIBindChild_Image
{
}

public class UIBindChild_Image4 : UIBindChild_Image
{
}
