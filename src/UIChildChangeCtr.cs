/*
 * Moves groups of UI children to other parents and later puts them back where they were.
 * StartChangeParent collects every UIChildChangeParent under this object, records each child's
 * local position and reparents the child to its group's NowParent. ResumeParent returns the
 * children to the owning UIChildChangeParent in the same order and restores the recorded
 * positions. It then drops the collected array, so a second resume does nothing. The counters and
 * list fields are scratch state shared by both loops.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 让某UI的所有子节点变换父节点功能
/// </summary>
public class UIChildChangeCtr : MonoBehaviour
{
    UIChildChangeParent[] UIArray;
    int nArrayLen;

    List<UIChildChangeParent.ChangeData> DataList;  //数据表
    int nListCount;
    int nChildCount;
    Transform OtherTrans;
    UIChildChangeParent childscr;
    Vector3 vTempPos;

    public UIChildChangeCtr()
        : base()
    {

    }

    /// <summary>
    /// 初始化需要换父节点的UI
    /// </summary>
    public void Init()
    {
        UIArray = transform.GetComponentsInChildren<UIChildChangeParent>();
    }

    /// <summary>
    /// 开始把所有儿子换爸爸
    /// </summary>
    public void StartChangeParent()
    {
        Init();
        nArrayLen = UIArray.Length;
        for (int i = 0; i < nArrayLen; i++)
        {
            if (UIArray[i] == null)
            {
                continue;
            }

            DataList = UIArray[i].ChildData;
            nListCount = DataList.Count;
            for (int j = 0; j < nListCount; j++)
            {
                OtherTrans = DataList[j].NowParent;
                nChildCount = DataList[j].ChildTrans.Count;
                // Clearing first keeps RecordPos indices aligned with ChildTrans, which
                // ResumeParent relies on when it restores child k from record k.
                DataList[j].ClearRecordList();                  //清空列表中存储的子节点位置信息
                for (int k = 0; k < nChildCount; k++)
                {
                    DataList[j].RecordPosToList(DataList[j].ChildTrans[k].localPosition);     //把UI当前位置存储进数据表
                    DataList[j].ChildTrans[k].SetParent(OtherTrans);
                }
            }
        }
    }

    /// <summary>
    /// 回收所有因为换父节点而离开的UI
    /// </summary>
    public void ResumeParent()
    {
        if (UIArray == null)
        {
            return;
        }
        nArrayLen = UIArray.Length;
        for (int i = 0; i < nArrayLen; i++)
        {
            if (UIArray[i] == null)
            {
                continue;
            }

            DataList = UIArray[i].ChildData;
            nListCount = DataList.Count;
            for (int j = 0; j < nListCount; j++)
            {
                nChildCount = DataList[j].ChildTrans.Count;

                // Only the first child's parent is checked to decide whether a group has moved
                // away; a group whose first child is already back is skipped whole.
                if (nChildCount > 0 && (DataList[j].ChildTrans[0].parent != UIArray[i].transform))
                {
                    for (int k = 0; k < nChildCount; k++)
                    {
                        DataList[j].ChildTrans[k].SetParent(UIArray[i].transform);
                        DataList[j].ChildTrans[k].localPosition = DataList[j].GetRecordPos(k);
                    }
                }
            }
        }

        UIArray = null;
    }
}
