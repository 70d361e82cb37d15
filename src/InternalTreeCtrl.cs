/*
 * Colors the images of tree paths from a Hashtable given to UpdateData. A "clear" key turns every
 * image of every path dark grey. Any other table turns white the images of each path whose key
 * appears among the table's values. Paths that don't match keep their color, so highlights build
 * up across calls until a clear.
 */
using System.Timers;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TreePath
{
    public string key;
    public List<Image> path_list = new List<Image>();
}

public class UIBindChild_TreeCtrl : UIBindChildBase
{
    public List<TreePath> paths = new List<TreePath>();
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void UpdateData(object data)
    {
        Hashtable param = (Hashtable)data;
        if (param.ContainsKey("clear"))
        {
            for (int i = 0; i < paths.Count; ++i)
            {
                TreePath path = paths[i];
                for (int j = 0; j < path.path_list.Count; ++j)
                {
                    // Each channel is 0x32 / 255, about 0.196, and alpha defaults to 1. The
                    // table's other entries are ignored on a clear.
                    path.path_list[j].color = new Color(0x32 / 255.0f, 0x32 / 255.0f, 0x32 / 255.0f);
                }
            }

            return;
        }
        for (int i = 0; i < paths.Count; ++i)
        {
            TreePath path = paths[i];
            // ContainsValue tests the table's values, not its keys. For example, {1: "a", 2: "b"}
            // lights paths "a" and "b".
            if (param.ContainsValue(path.key))
            {
                for (int j = 0; j < path.path_list.Count; ++j)
                {
                    path.path_list[j].color = Color.white;
                }
            }
        }
    }
}
