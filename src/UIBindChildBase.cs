using UnityEngine;

/// <summary>
/// Base of the UIBind* children. key names this child's field in the data its parent holds;
/// mBaseParent is the list that bound it (set in Bind). Data and commands arrive by SendMessage
/// ("UpdateData", "Bind", "Delete", "SetAttachState"), which each child answers with its own methods.
/// </summary>
public class UIBindChildBase : MonoBehaviour
{
    public string key;
    protected Transform mBaseParent;
}
