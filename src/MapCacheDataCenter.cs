/*
 * Holds cached world-map records and handles for waiting on bundle loads. MapBaseCacheData keeps
 * the shared position, name and alliance fields and virtual getters that return 0, None or null by
 * default. Each subclass fixes BuildType in its constructor, unpacks a positional object array in
 * SetData and overrides only the getters for the fields it stores. Callers can therefore read any
 * record through the base type. MapBundleIterator lets a coroutine yield until IsDone, which
 * MapBundleOperation turns true from a loader callback.
 */
using UnityEngine;
using LuaFramework;
using System.Collections;

public class MapBaseCacheData
{
    public Vector3 vPos;
    public int nX;
    public int nY;
    public int nArrayPos;

    /// <summary>
    /// Subclasses read fixed indices, so the array must hold at least that many entries in the
    /// expected order. Convert.To* turns a null entry into 0 or false.
    /// </summary>
    public virtual void SetData(params object[] array)
    {

    }

    public WorldBuildType BuildType;

    public string strName;
    public int nIndex;
    public string abbr;
    public string alliance_name;
    public int col;

    public string strLandabbr = string.Empty;
    public string strLandGuideName = string.Empty;

    public string strLV;

    public int nGuildID;

    public int nLandGuildID;
    public int nLandColor;

    public virtual long GetOwnID()
    {
        return 0;
    }

    public virtual ushort GetFlag()
    {
        return 0;
    }

    public virtual ResType GetResType()
    {
        return ResType.None;
    }

    public virtual ushort GetDataType()
    {
        return 0;
    }

    public virtual ushort GetCfgID()
    {
        return 0;
    }

    public virtual ushort GetCityStatus()
    {
        return 0;
    }

    public virtual int GetAllianceID()
    {
        return 0;
    }

    public virtual long GetCurHp()
    {
        return 0;
    }

    public virtual long GetMaxHp()
    {
        return 0;
    }

    public virtual Hashtable GetCaptive()
    {
        return null;
    }

    public virtual long GetInvade()
    {
        return 0;
    }
}

public class WorldTownData : MapBaseCacheData
{
    public WorldTownData()
    {
        BuildType = WorldBuildType.Type_City;
    }

    public long nOwnID;

    public ushort nFlag;
    public ushort nCityStatus;

    public bool bFighting;

    public Hashtable CaptiveList;

    /// <summary>
    /// Expected order: owner id, level (stored as text), flag, city status, fighting, and a
    /// Hashtable whose "list" key holds the captives. CaptiveList is cleared first, so captives
    /// from an earlier update don't survive data that lacks "list".
    /// </summary>
    public override void SetData(params object[] array)
    {
        nOwnID = System.Convert.ToInt64(array[0]);
        strLV = array[1].ToString();
        nFlag = System.Convert.ToUInt16(array[2]);
        nCityStatus = System.Convert.ToUInt16(array[3]);
        bFighting = System.Convert.ToBoolean(array[4]);
        Hashtable captives = (Hashtable)array[5];
        CaptiveList = null;
        if (captives.ContainsKey("list"))
        {
            CaptiveList = (Hashtable)captives["list"];
        }
    }

    /// <summary>
    /// Reads nGuildID, which SetData does not fill; it keeps whatever was assigned separately.
    /// </summary>
    public override int GetAllianceID()
    {
        return nGuildID;
    }

    public override long GetOwnID()
    {
        return nOwnID;
    }

    public override ushort GetCityStatus()
    {
        return nCityStatus;
    }

    public override ushort GetFlag()
    {
        return nFlag;
    }

    public override Hashtable GetCaptive()
    {
        return CaptiveList;
    }
}

public class WorldResData : MapBaseCacheData
{
    public WorldResData()
    {
        BuildType = WorldBuildType.Type_Res;
    }

    public long nOwnID;

    public ResType nType;
    public byte nResStatus;

    public override void SetData(params object[] array)
    {
        nOwnID = System.Convert.ToInt64(array[0]);
        strLV = array[1].ToString();
        // The resource type arrives as a 16-bit value and is cast straight to ResType.
        nType = (ResType)System.Convert.ToInt16(array[2]);
        nResStatus = System.Convert.ToByte(array[3]);
    }

    /// <summary>
    /// The byte resource status is widened to ushort so callers read it through the same getter as
    /// town status.
    /// </summary>
    public override ushort GetCityStatus()
    {
        return nResStatus;
    }

    public override long GetOwnID()
    {
        return nOwnID;
    }

    public override ResType GetResType()
    {
        return nType;
    }
}

public class WorldFortData : MapBaseCacheData
{
    public WorldFortData()
    {
        BuildType = WorldBuildType.Type_Fort;
    }

    public byte nType;
    public long nOwnID;

    public override void SetData(params object[] array)
    {
        nOwnID = System.Convert.ToInt64(array[0]);
        nType = System.Convert.ToByte(array[1]);
    }

    public override long GetOwnID()
    {
        return nOwnID;
    }

    /// <summary>
    /// The fort's byte type is exposed through the generic data-type getter.
    /// </summary>
    public override ushort GetDataType()
    {
        return nType;
    }
}

public class WorldLandData : MapBaseCacheData
{
    public WorldLandData()
    {
        BuildType = WorldBuildType.Type_Land;
    }

    public ushort nType;
    public long nInvade;
    public override void SetData(params object[] array)
    {
        nType = System.Convert.ToUInt16(array[0]);
        nInvade = System.Convert.ToInt64(array[1]);
    }

    public override ushort GetDataType()
    {
        return nType;
    }

    public override long GetInvade()
    {
        return nInvade;
    }
}

public class WorldRebelData : MapBaseCacheData
{
    public WorldRebelData()
    {
        BuildType = WorldBuildType.Type_Rebel;
    }
    public long nCurHP;
    public long nMaxHp;
    public ushort nCfgID;
    public byte nStat;

    /// <summary>
    /// Expected order: current HP, max HP, config id, status byte.
    /// </summary>
    public override void SetData(params object[] array)
    {
        nCurHP = System.Convert.ToInt64(array[0]);
        nMaxHp = System.Convert.ToInt64(array[1]);
        nCfgID = System.Convert.ToUInt16(array[2]);
        nStat = System.Convert.ToByte(array[3]);
    }

    public override long GetCurHp()
    {
        return nCurHP;
    }

    public override long GetMaxHp()
    {
        return nMaxHp;
    }

    public override ushort GetCfgID()
    {
        return nCfgID;
    }
}

public class MapBundleOperation : MapBundleIterator
{
    /// <summary>
    /// bComplete becomes true only when the texture loader invokes the callback, which makes
    /// IsDone, and so the coroutine wait, track the load.
    /// </summary>
    public MapBundleOperation(string strMap, Material PicUI, ImageManger mager)
    {
        RequestUI = PicUI;
        bComplete = false;
        mager.LoadTexture(strMap, RequestUI, delegate()
        {
            bComplete = true;
        }
        );
    }

    public MapBundleOperation(string strAB, string strPic, ImageManger mager)
    {
        bComplete = false;
        mager.LoadImageAb(strAB, strPic, delegate ()
        {
            bComplete = true;
        }
        );
    }


    public MapBundleOperation(int nIndex, MapManager mager)
    {
        bComplete = false;
    }

    protected Material RequestUI;
    protected ImageManger Imagemager;
    protected MapManager mapmager;
    protected bool bComplete;

    public override bool IsDone()
    {
        return bComplete;
    }

    /// <summary>
    /// Always reports true; completion is tracked only through bComplete and IsDone.
    /// </summary>
    public override bool Update()
    {
        return true;
    }
}

public abstract class MapBundleIterator : IEnumerator
{
    public abstract bool Update();
    public abstract bool IsDone();
    public object Current { get { return null; } }

    /// <summary>
    /// Returning true while not done keeps a coroutine yielding this object waiting; Current is
    /// always null, so nothing is yielded upward.
    /// </summary>
    public bool MoveNext()
    {
        return !IsDone();
    }

    public void Reset()
    {

    }
}
