/*
 * A list-item variant of UIBindChild_Image. Bind keeps its base and node parents and asks the base
 * parent, through reqUpdateData, for data at the node parent's 0-based sibling index under this
 * key. Delete hides the node parent.
 */
using System.Timers;
using UnityEngine;
using UnityEngine.UI;

public class UIBindListChild_Image : UIBindChild_Image
{
    protected Transform mNodeParent;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    protected void Bind(object[] o)
    {
        mBaseParent = o[0] as Transform;
        mNodeParent = o[1] as Transform;
        object[] p = new object[3];
        p[0] = transform;
        p[1] = mNodeParent.GetSiblingIndex();
        p[2] = key;
        mBaseParent.SendMessage("reqUpdateData", p, SendMessageOptions.DontRequireReceiver);
    }
    void Delete()
    {
        mNodeParent.gameObject.SetActive(false);
    }
}
