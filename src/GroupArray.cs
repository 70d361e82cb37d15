using UnityEngine;

/// <summary>
/// One state of a list-row button: the callback for that state and the objects shown in it.
/// </summary>
[System.Serializable]
public class GroupArray
{
    public string group_flag;
    public string call_back;
    public Transform panel;
    public GameObject[] group_obj = new GameObject[0];
}
