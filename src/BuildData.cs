/*
 * Holds the display state of one building on the world map and keeps its attached scene objects in
 * step with it. Init must run first. It finds the child labels, images and containers, moves the
 * text containers under shared map parents, loads their sprites, and ends by calling SetAct so the
 * building starts inactive. SetAct then places the building, sets its depth and marks it active or
 * not, and also moves the text containers and the city effect objects stored for nPos in
 * mapManager. SetCityStatus reads a status bitmask to create, show or destroy up to seven effect
 * objects for that same nPos, so nPos must be set before either call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LuaFramework;

/// <summary>
/// Component for one world-map building; it uses this.gameObject, this.transform and Destroy.
/// </summary>
public class BuildData : Base
{
    public string strName;
    public long nID;

    public int nLv;
    public int nType;
    public int nIndex;
    public long nCurHP;
    public long nMaxHP;
    public WorldBuildType BuildType;
    public Transform textparent;
    public Color NameColor;

    public Transform playerText;
    public TextMesh playerName;
    public TextMesh unionName;
    public TextMesh resName;
    public Transform resText;
    public TextMesh resLv;
    public TextMesh LvText;
    public Image flag;
    public Image flagpole;
    public Image resNameBg;
    public Image RebelBg;
    public Transform rebelText;
    public TextMesh RebelName;
    public TextMesh RebelLv;
    public string strNameText;
    public string strLVText;
    public GameObject BuildObj;
    public int nPos;
    public int nCityStatus;
    public string strFlag;
    public Image buildNameBg;
    public int nX;
    public int nY;
    public int nXOfMap;
    public int nYofMap;
    public int nMapPos;
    public Image BuildPic;
    public Image ResStatus;
    public Image HeroCaptiveBg;
    public Image HeroCaptive;
    public Transform flagTrans;
    /// <summary>
    /// Scratch vector that SetAct uses to change one coordinate of a position and write it back.
    /// </summary>
    Vector3 vtemp;
    public bool bCaptive;
    /// <summary>
    /// Set by SetAct: true when its depth argument is above -300.
    /// </summary>
    public bool bAct;
    public string strUnion;
    public string strAB;
    public Transform RebelBuildBg;
    public Transform ResBuildBg;
    public Image PveRebelTextBg;
    public Transform PveRebelText;
    public TextMesh PveRebelName;
    public string strPic;
    public Transform Textbg;
    public Image ally;
    public Image rebelHp;
    public Image rebelTextBg2;
    /// <summary>
    /// Resolves every child reference by path under this transform, so the building prefab must
    /// contain all of these paths.
    /// </summary>
    public void Init()
    {
        BuildObj = this.gameObject;
        BuildPic = Util.Get<Image>(this.transform, "Build");
        RebelBuildBg = Util.Get<Transform>(this.transform, "Build_bg/Rebel");
        ResBuildBg = Util.Get<Transform>(this.transform, "Build_bg/Res");
        playerText = Util.Get<Transform>(this.transform, "info/worldinfo/player");
        playerName = Util.Get<Transform>(playerText, "name").GetComponent<TextMesh>();
        unionName = Util.Get<Transform>(playerText, "union").GetComponent<TextMesh>();
        LvText = Util.Get<Transform>(playerText, "lv").GetComponent<TextMesh>();

        resText = Util.Get<Transform>(this.transform, "info/worldinfo/res");

        resLv = Util.Get<Transform>(resText, "level").GetComponent<TextMesh>();
        resName = Util.Get<Transform>(resText, "name").GetComponent<TextMesh>();
        flag = Util.Get<Image>(this.transform, "flag/qi");
        flagpole =Util.Get<Image>(this.transform, "flag/qigan");
        flagTrans = Util.Get<Transform>(this.transform, "flag");
        Textbg = Util.Get<Transform>(this.transform, "text_bg");
        buildNameBg = Util.Get<Image>(this.Textbg, "player_bg");
        resNameBg = Util.Get<Image>(this.Textbg, "res_bg");
        ResStatus = Util.Get<Image>(this.transform, "status");
        HeroCaptiveBg = Util.Get<Image>(this.transform, "captivestatus_bg");
        HeroCaptive = Util.Get<Image>(this.transform, "captivestatus_bg/captivestatus_icon");
        // The "info/worldinfo/..." paths are resolved from this transform. They must be looked up
        // before textparent is moved away below, or these lookups find nothing.
        rebelText = Util.Get<Transform>(this.transform, "info/worldinfo/rebel");
        RebelBg = Util.Get<Image>(this.Textbg, "rebel_bg");
        RebelName = Util.Get<Transform>(rebelText, "name").GetComponent<TextMesh>();
        RebelLv = Util.Get<Transform>(rebelText, "level").GetComponent<TextMesh>();
        PveRebelTextBg = Util.Get<Image>(this.Textbg, "pve_rebel_bg");
        PveRebelText = Util.Get<Transform>(this.transform, "info/worldinfo/pve_rebel");
        PveRebelName = Util.Get<Transform>(PveRebelText, "name").GetComponent<TextMesh>();
        ally = Util.Get<Image>(this.Textbg, "player_bg/ally");
        rebelHp = Util.Get<Image>(this.Textbg, "rebel_bg/hp");
        rebelTextBg2 = Util.Get<Image>(this.Textbg, "rebel_bg/Image");

        textparent = Util.Get<Transform>(this.transform, "info/worldinfo");
   
        // Once reparented, the text containers no longer move with the building, so SetAct copies
        // the building's world position onto them.
        textparent.SetParent(mapManager.GetTextParent());
        Textbg.SetParent(mapManager.GetTextBGParent());

        // Containers get depth -10, while their child labels, flag and backgrounds get -3000.
        ExternFunction.SetAct(textparent, -10f);
        ExternFunction.SetAct(Textbg, -10f); //调整文本背景的深度为正常地表之上
        ExternFunction.SetAct(playerText.transform, -3000);
        ExternFunction.SetAct(flagTrans, -3000);
        ExternFunction.SetAct(resText.transform, -3000);
        ExternFunction.SetAct(ResStatus.transform, -3000);
        ExternFunction.SetAct(buildNameBg.transform, -3000);
        ExternFunction.SetAct(resNameBg.transform, -3000);
        ExternFunction.SetAct(RebelBg.transform, -3000);
        ExternFunction.SetAct(rebelText.transform, -3000);
        ExternFunction.SetAct(RebelBuildBg, -3000);
        ExternFunction.SetAct(ResBuildBg, -3000);
        ExternFunction.SetAct(PveRebelTextBg.transform, -3000);
        ExternFunction.SetAct(PveRebelText, -3000);
        ExternFunction.SetAct(HeroCaptiveBg.transform, -3000);


        // Every sprite comes from the "worldbuild" source.
        string strSource = "worldbuild";
        imagemager.LoadImage2(strSource, "w4", flag);
        imagemager.LoadImage2(strSource, "bg_flagpole", flagpole);
        imagemager.LoadImage2(strSource, "mapbg_namebar", resNameBg);
        
        imagemager.LoadImage2(strSource, "holder_player", buildNameBg);
        imagemager.LoadImage2(strSource, "holder_mob", RebelBg);
     
        imagemager.LoadImage2(strSource, "holder_playtype", ally);
        imagemager.LoadImage2(strSource, "holder_mobhp", rebelHp);
        imagemager.LoadImage2(strSource, "holder_mobtype", rebelTextBg2);
        // The default fValue of -3000 is below the -300 threshold, so the building starts with
        // bAct false and its effects switched off.
        SetAct(Vector3.zero);

    }
  
    /// <summary>
    /// fValue is both the z depth and the activity switch. For example, -10 gives bAct true, while
    /// the default -3000 gives false. bWorld chooses whether that z is written in world or local
    /// space.
    /// </summary>
    public void SetAct(Vector3 vLocalPos,float fValue=-3000,bool bWorld=false)
    { 
       
        bAct = fValue > -300f;
        // The effect list is stored by mapManager under this building's nPos and may be null.
        List<CityEffectData> dataList = mapManager.GetCityEffectList(nPos);
        if (bAct == true)
        {
            // vLocalPos is applied first and its z is then replaced by fValue, so the z passed in
            // never survives.
            BuildObj.transform.localPosition = vLocalPos;
            if (bWorld == true)
            {
                vtemp = BuildObj.transform.position;
                vtemp.z = fValue;
                BuildObj.transform.position = vtemp;
            }
            else
            {
                vtemp = BuildObj.transform.localPosition;
                vtemp.z = fValue;
                BuildObj.transform.localPosition = vtemp;
            }
            // The text containers are moved only while active; when inactive they stay wherever
            // they were last placed.
            textparent.position = BuildObj.transform.position;
            Textbg.position = BuildObj.transform.position;//设置文本背景为建筑当前点
            if (dataList != null)
            {
                for (int n = 0; n < dataList.Count; n++)
                {
                    if (dataList[n].EffectObj != null)
                    {
                        ExternFunction.SetAct(dataList[n].EffectObj.transform, fValue);
                        dataList[n].EffectObj.SetActive(bAct);
                        // Each effect is snapped to the building's world position and then raised
                        // 90 local units on y, the same offset SetCityStatus uses when it creates
                        // one.
                        dataList[n].EffectObj.transform.position = (this.BuildObj.transform.position);
                        // This local vtemp hides the field of the same name.
                        Vector3 vtemp = dataList[n].EffectObj.transform.localPosition;
                        vtemp.y = vtemp.y + 90;
                        dataList[n].EffectObj.transform.localPosition = vtemp;
                    }

                }
            }
        }
        else
        {
            // Inactive branch: the building is positioned the same way, but effects only get the
            // depth and are deactivated, not moved.
            BuildObj.transform.localPosition = vLocalPos;
            if (bWorld == true)
            {
                vtemp = BuildObj.transform.position;
                vtemp.z = fValue;
                BuildObj.transform.position = vtemp;
            }
            else
            {
                vtemp = BuildObj.transform.localPosition;
                vtemp.z = fValue;
                BuildObj.transform.localPosition = vtemp;
            }

            if (dataList != null)
            {
                for (int n = 0; n < dataList.Count; n++)
                {
                    if (dataList[n].EffectObj != null)
                    {
                        ExternFunction.SetAct(dataList[n].EffectObj.transform, fValue);
                        dataList[n].EffectObj.SetActive(bAct);
                    }

                }
            }
        }
    }

    /// <summary>
    /// nstatus is a bitmask in which bit n (0 to 6) selects effect slot n, built from objpre[n].
    /// For example, 5 sets bits 0 and 2, so slots 0 and 2 are created or shown and any object in
    /// the other slots is destroyed. A status of 0 instead destroys everything in the stored list.
    /// </summary>
    public void SetCityStatus(int nstatus,GameObject[] objpre,Transform TransParent,LuaFramework.MapManager mapmager)
    {
        List<CityEffectData> dataList = mapmager.GetCityEffectList(nPos);
        if (nstatus == 0)
        {
            nCityStatus = 0;
            if (dataList != null)
            {
                for (int n = 0; n < dataList.Count; n++)
                {
                    if (dataList[n].EffectObj != null)
                    {
                        // Entries are set to null even if they were already null, so none keeps a
                        // reference to a destroyed object.
                        Destroy(dataList[n].EffectObj);
                    }
                    dataList[n].EffectObj = null;
                }
            }
            return;
        }
        nCityStatus = nstatus;
        for (int n = 0; n < 7; n++)
        {
            // The existing object for slot n at this position, or null if none has been created
            // yet.
            GameObject obj = mapmager.GetCityEffect(n, nPos);
            int v = (1 << n);
            if ((nCityStatus & v) == v)
            {
                if (obj == null)
                {
                    // objpre only needs a usable entry for set bits that have no existing object;
                    // a null prefab leaves that slot empty.
                    if (objpre[n] != null)
                    {
                        obj = GameObject.Instantiate(objpre[n]);
                        obj.transform.SetParent(TransParent);
                        obj.transform.position = (this.BuildObj.transform.position);
                        Vector3 vtemp = obj.transform.localPosition;
                        vtemp.y = vtemp.y + 90;
                        obj.transform.localPosition = vtemp;
                        obj.transform.localScale = Vector3.one;
                        obj.SetActive(true);
                        obj.name = "CoverObj" + nPos;
                        // Registering the new object lets later calls find it through
                        // GetCityEffect instead of creating a duplicate.
                        mapmager.SetCityEffect(n, nPos, obj);
                    }
                }
                if (obj != null)
                {
                    obj.SetActive(true);
                }
            }
            else
            {
                if (obj != null)
                {
                    // Bit clear: any existing object for this slot is destroyed.
                    Destroy(obj);
                    obj = null;
                }
            }
        }
    }
}

/// <summary>
/// Groups the effect entries for one map position; HideEffect deactivates them without destroying
/// them and skips null objects.
/// </summary>
public class BuildEffectData
{
    public int nPos;
    public List<CityEffectData> EffectList = new List<CityEffectData>();
    public void HideEffect()
    {
        for (int n = 0; n < EffectList.Count; n++)
        {
            if (EffectList[n].EffectObj != null)
            {
                EffectList[n].EffectObj.SetActive(false);
            }
        }
    }
}
/// <summary>
/// One effect slot; EffectObj is null when nothing is created, or after SetCityStatus(0) clears it.
/// </summary>
public class CityEffectData
{
    public int nType;
    public GameObject EffectObj;
}
