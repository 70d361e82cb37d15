using System.Timers;
using UnityEngine;
using UnityEngine.UI;

public class UIBindListChild_Image2 : UIBindChild_Image2
{
    protected Transform mNodeParent;
    protected void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;
        // Extra index strings are 1-based and take priority over the sibling index; o[3], if
        // given, is read only when o[2] does not parse.
        if (o.Length > 2)
        {
            int index;
            if (!int.TryParse((string)o[2], out index) && o.Length > 3)
            {
                int.TryParse((string)o[3], out index);
            }
            // Sends the transform, the 0-based index and the key to the list owner, which replies
            // through UpdateData.
            object[] p = new object[3];
            p[0] = transform;
            p[1] = index - 1;
            p[2] = key;
            mBaseParent.SendMessage("reqUpdateData", p, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            object[] p = new object[3];
            p[0] = transform;
            p[1] = mNodeParent.GetSiblingIndex();
            p[2] = key;
            mBaseParent.SendMessage("reqUpdateData", p, SendMessageOptions.DontRequireReceiver);
        }

    }
    void Delete()
    {
        mNodeParent.gameObject.SetActive(false);
    }
}
