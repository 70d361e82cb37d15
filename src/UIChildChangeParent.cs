/*
 * Holds groups of this object's children to move away, each with a target parent and a list of
 * local positions recorded by index when the move happens.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
/// <summary>
/// 节点需要换父节点脚本
/// </summary>
public class UIChildChangeParent : MonoBehaviour
{
    [Serializable]
    public class ChangeData
    {
        public Transform NowParent;  //UI孩子换的新父亲
        List<Vector3> RecordPos = new List<Vector3>();
        public List<Transform> ChildTrans = new List<Transform>();  //需要更换父节点的UI孩子列表

        /// <summary>
        /// 清空子节点当前位置信息表
        /// </summary>
        public void ClearRecordList()
        {
            RecordPos.Clear();
        }
        /// <summary>
        /// 存储子节点当前位置
        /// </summary>
        public void RecordPosToList(Vector3 vPos)
        {
            RecordPos.Add(vPos);
        }
        /// <summary>
        /// 获取位置信息
        /// </summary>
        public Vector3 GetRecordPos(int nPos)
        {
            // An index past the recorded positions yields Vector3.zero, so a child added after the
            // move returns to the parent's origin; a negative index throws.
            if (nPos > RecordPos.Count - 1)
            {
                return Vector3.zero;
            }

            return RecordPos[nPos];
        }
        
    }

    public List<ChangeData> ChildData = new List<ChangeData>();     //每组子节点中都包含(换过后新的父节点, 子节点原位置, 被换的子节点列表) 三个数据
}
