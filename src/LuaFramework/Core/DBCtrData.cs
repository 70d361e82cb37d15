using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One DBManager order and its result: the key, the blob, the callbacks, the SQL it runs and
/// whether it succeeded (for a read: whether the key was found).
/// </summary>
public class DBCtrData
{
    public string strKey;
    public byte[] ByteData;
    public Action<DBCtrData> act1;
    public Action<AssetBundle> act2;
    public DBCtrlType nCtrType;
    public bool bNeedDeCompress;
    public string strQuery1;
    public string strQuery2;
    public string strQuery3;
    public bool bSucces;
    public AssetBundle ab;
}

/// <summary>
/// A version file read by DBManager.ParseByteToVerSion.
/// </summary>
public class VersionData
{
    public int nFileVerSion;
    public Dictionary<string, int> FileVersion;
    public List<List<string>> FileGroup;
}

public class LocalVerSionData
{
}
