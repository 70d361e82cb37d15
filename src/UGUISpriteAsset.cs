/*
 * Serializable sprite data stored as a ScriptableObject: a source texture plus per-sprite ID,
 * name, pivot, rect and sprite.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpriteAssetInfor
{
    public int ID;
    public string name;
    public Vector2 pivot;
    public  Rect rect;
    public Sprite sprite;
}

public class UGUISpriteAsset : ScriptableObject
{
    public Texture texSource;
    public List<SpriteAssetInfor> listSpriteAssetInfor;
}
