using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of a scroll list: its height, its nodes and each node's own script (may be null).
/// </summary>
public class SpecialListMember
{
    public float fHeight;
    public List<RectTransform> ChildList = new List<RectTransform>();
    public List<Component> ScrList = new List<Component>();
}

/// <summary>
/// A child laid out by SpecialList: its node, width, height and script.
/// </summary>
public class ChildMemberData
{
    public RectTransform ChildTrans;
    public float fW;
    public float fHeigth;
    public Component ChildScr;
}
