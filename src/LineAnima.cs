/*
 * Draws one march route as a UI line between a source and a destination point, and tracks the
 * marches moving along it. SetLineData stores the manager and endpoints through SetPos. It then
 * rotates and stretches the RectTransform to span the two points and loads a coloured line sprite.
 * Update pushes _DirectionU into a material copy owned by this line every frame, which scrolls the
 * texture. MarchList is filled by AddMarchData, repositioned by CaclutPos, retired by IsMoveEnd,
 * StartWar or RemoveMarch, and swept by ResetFlag followed by CheckMarch; every march method calls
 * marchmager, so SetLineData must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LuaFramework;

public class LineAnima : MonoBehaviour
{
    /// <summary>
    /// Converts a march speed into a U scroll rate for setSpeed, where 1/16 means 16 speed units
    /// per texture unit.
    /// </summary>
    public static float UVSpeedCoef = 1f / 16;

    /// <summary>
    /// The Range attribute only limits the inspector slider; setSpeed writes the field directly and
    /// can go outside -16..16.
    /// </summary>
    [Tooltip("_DirectionU")]
    [Range(-16, 16)]
    public float _DirectionU;

    MeshFilter filter;

    private Transform MeshTrans;

    /// <summary>
    /// A per-instance material copy created lazily by the material property and destroyed in
    /// DestroyME.
    /// </summary>
    private Material CurMaterial;
    /// <summary>
    /// vDestLocal is the destination with z forced to -32 by SetPos, vSrcLocal is the source as
    /// given, and vDestPos and vSrcPos keep the raw inputs.
    /// </summary>
    Vector3 vDestPos;
    Vector3 vSrcPos;
    Vector3 vDestLocal;
    Vector3 vSrcLocal;

    private List<LuaFramework.WarMarchData> MarchList = new List<LuaFramework.WarMarchData>();
    float fSpeed;
    /// <summary>
    /// The source-to-destination vector set in SetPos; CaclutPos uses its normalized direction to
    /// place hidden marches.
    /// </summary>
    Vector3 vMove;
    /// <summary>
    /// The line angle in degrees, measured from Vector3.left and signed by SetLineData.
    /// </summary>
    float fLineAngle;

    LuaFramework.MarchManager marchmager;
    void Awake()
    {
        Init();
    }
    /// <summary>
    /// AtkEffect caches the loaded prefab and atkeffctobj is the live instance. While the instance
    /// exists CreateAtkEffect returns at once, so each line shows at most one attack effect at a
    /// time. Unity's overloaded null check treats it as null again after the 9-second Destroy.
    /// </summary>
    GameObject AtkEffect;
    GameObject atkeffctobj;
    private void CreateAtkEffect(string name,Transform parent,Vector3 position)
    {
        if (atkeffctobj != null)
            return;

        // Fetched before the load so the bundle callback can play the battle sound.
        LuaFramework.MusicManager musicmager = AppFacade.Instance.GetManager<LuaFramework.MusicManager>("MusicManager");
        // The prefab is loaded from the "atkeffect" bundle and kept in AtkEffect, so later calls for
        // the same effect only instantiate it.
        if (AtkEffect == null || AtkEffect.name != name)
        {
            LuaFramework.DBManager dbMager = AppFacade.Instance.GetManager<LuaFramework.DBManager>("DBManager");
            // If the bundle is null, or holds no asset with this name, nothing is spawned and the
            // next call tries to load again.
            dbMager.SetDBCtr(DBCtrlType.Type_Get, "atkeffect", null, null, delegate (AssetBundle ab)
            {
                if (ab == null)
                {
                    return;
                }
                AtkEffect = ab.LoadAsset<GameObject>(name);
                if (AtkEffect != null)
                {
                    atkeffctobj = GameObject.Instantiate(AtkEffect);
                    atkeffctobj.transform.SetParent(parent);
                    atkeffctobj.transform.localPosition = position;
                    atkeffctobj.transform.localScale = Vector3.one;
                    musicmager.Playsound("Battle", Vector3.zero, true);
                    // The effect removes itself after 9 seconds, which lets a later attack spawn a
                    // new one.
                    GameObject.Destroy(atkeffctobj, 9);
                }
            }, true);
        }
        else
        {
            atkeffctobj = GameObject.Instantiate(AtkEffect);
            atkeffctobj.transform.SetParent(parent);
            atkeffctobj.transform.localPosition = position;
            atkeffctobj.transform.localScale = Vector3.one;
            musicmager.Playsound("Battle", Vector3.zero, true);
            GameObject.Destroy(atkeffctobj, 9);
        }

    }

    /// <summary>
    /// Hands the first march whose bind id matches nID to the war manager. It refreshes the march
    /// at the destination with the current server time and stops its tween, so iTween no longer
    /// moves an object the war manager now owns. It drops the march from this line and returns
    /// false when no bind id matches.
    /// </summary>
    public bool StartWar(int nID)
    {
        for (int i = 0; i < MarchList.Count; ++i)
        {
            if (MarchList[i].nMarchbindid == nID)
            {
                MarchList[i].RefreshMarch(vSrcLocal, vDestLocal, marchmager.GetCurServerTime(), fLineAngle, marchmager, MarchList[i].nIcon);
                iTween.Stop(MarchList[i].MarchObj);
                marchmager.GetWarMager().AddWar(MarchList[i], vDestLocal);
                MarchList.RemoveAt(i--);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs each march through a two-step end sequence. Once the time left (EndTime minus server
    /// time, in ms) falls below a threshold, it sets the animator's "Destory" bool and
    /// bStartDestory. On a later call it finishes the march after that animation has played
    /// through. Attack marches use 2000 ms and others 1000 ms. Example: EndTime 50,000 and server
    /// time 48,500 leave 1,500, so an AttackCity march starts its animation while a default march
    /// waits.
    /// </summary>
    public void IsMoveEnd()
    {
        for (int i = 0; i < MarchList.Count; ++i)
        {
            if (MarchList[i].MarchObj == null)
            {
                MarchList[i].DestroyMe();
                MarchList.RemoveAt(i--);
                continue;
            }

            Vector3 vPos = MarchList[i].MarchObj.transform.localPosition;
            Vector3 vDest = vDestLocal;
            // vDest is the destination flattened to z = 0 and is used as the local position of the
            // attack effect.
            vPos.z = 0; vDest.z = 0;
            const long time = 1000;

            switch (MarchList[i].nMarchType)
            {
                case (int)MarchType.AttackCity:
                case (int)MarchType.AttackRebel:
                    {
                        if (!MarchList[i].bStartDestory && (MarchList[i].EndTime - marchmager.GetCurServerTime()) < time * 2)
                        {
                            MarchList[i].bStartDestory = true;
                            MarchList[i].ShipAnimator.SetBool("Destory", true);
                        }
                        else if (MarchList[i].bStartDestory)
                        {
                            AnimatorStateInfo info = MarchList[i].ShipAnimator.GetCurrentAnimatorStateInfo(0);
                            // The march only finishes once the current layer-0 state lasts longer
                            // than 0.2 s and has reached at least one full play-through
                            // (normalizedTime >= 1).
                            if (info.length > 0.2f && info.normalizedTime >= 1)
                            {
                                // Junior-replacement city attacks break out untouched and stay in
                                // the list. They are re-checked on every call until RemoveMarch,
                                // StartWar, CheckMarch or DestroyME removes them.
                                if (MarchList[i].nMarchType == (int)MarchType.AttackCity && MarchList[i].nOccupyType == (int)BuildType.ReplaceJunior)
                                {
                                    break;
                                }

                                BuildData data = marchmager.GetMapManger().GetBuildByXY(MarchList[i].nDestX, MarchList[i].nDestY);

                                //如果不是我占领的
                                bool bIsMyPos = marchmager.IsMe(MarchList[i].nOwnID) || (marchmager.GetMapManger().IsMePos(MarchList[i].nDestX, MarchList[i].nDestY));
                                if (!bIsMyPos)
                                {
                                    GameObject.Destroy(MarchList[i].MarchObj);
                                    MarchList.RemoveAt(i--);
                                    continue;
                                }

                                // Rebel-replacement city attacks show the rebel effect and record
                                // the building as under attack, but only when the map has a
                                // building at the target.
                                if (bIsMyPos && MarchList[i].nMarchType == (int)MarchType.AttackCity && MarchList[i].nOccupyType == (int)BuildType.ReplaceRebel)
                                {
                                    CreateAtkEffect("AtkEffect_Rebel", MarchList[i].MarchObj.transform.parent, vDest);
                                    if (data != null)
                                    {
                                        marchmager.GetMapManger().SetAttackingBuildPos(data.nPos);
                                    }
                                    MarchList[i].DestroyMe();
                                    MarchList.RemoveAt(i--);
                                    continue;
                                }

                                // If no building exists at the target, nothing happens here and
                                // the march is evaluated again on the next call.
                                if (data != null)
                                {
                                    bool bEffect = true;
                                    //内陆村庄
                                    if (data.BuildType == WorldBuildType.Type_Land && data.nID == 0)
                                    {
                                        bEffect = false;
                                        GameObject.Destroy(MarchList[i].MarchObj);
                                        MarchList.RemoveAt(i--);
                                    }

                                    if (bEffect)
                                    {
                                        // The hurt effect, attack effect and guide callback only
                                        // fire for a march that is visible in the hierarchy, but
                                        // the entry is removed either way.
                                        if (MarchList[i].MarchObj.activeInHierarchy == true)
                                        {
                                            marchmager.SetBuildHurtEffect(data);
                                            CreateAtkEffect("AtkEffect_City", MarchList[i].MarchObj.transform.parent, vDest);

                                            if (marchmager.GetMapManger().GuideScr.bGuideWorld)
                                            {
                                                Util.CallMethod("noviceguide", "marchBackbyguide");
                                            }
                                        }

                                        MarchList[i].DestroyMe();
                                        MarchList.RemoveAt(i--);
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                    break;
                default:
                    {
                        if (!MarchList[i].bStartDestory && (MarchList[i].EndTime - marchmager.GetCurServerTime()) < time)
                        {
                            MarchList[i].bStartDestory = true;
                            MarchList[i].ShipAnimator.SetBool("Destory", true);
                        }
                        else if (MarchList[i].bStartDestory)
                        {
                            AnimatorStateInfo info = MarchList[i].ShipAnimator.GetCurrentAnimatorStateInfo(0);
                            if (info.length > 0.2f && info.normalizedTime >= 1)
                            {
                                iTween.Stop(MarchList[i].MarchObj);
                                MarchList[i].DestroyMe();
                                MarchList.RemoveAt(i--);
                            }
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Toggles marches against the camera rectangle. A visible march outside the rectangle is
    /// hidden. A hidden march is placed at vSrcLocal + direction * fSpeed * elapsedMs * 0.001, and
    /// when that position falls inside the rectangle the march is rebuilt. Example: fSpeed 100 and
    /// 2,500 ms elapsed place it 250 units from the source along vMove.
    /// </summary>
    public void CaclutPos()
    {
        long curTime = marchmager.GetCurServerTime();
        for (int i = 0; i < MarchList.Count; ++i)
        {
            LuaFramework.WarMarchData data = MarchList[i];
            if (data.MarchObj.activeSelf)
            {
                Vector2[] rect = marchmager.GetCameraRect(1f);
                if (!MathScr.IsInRect(rect, data.MarchObj.transform.localPosition, 1280f))
                {
                    Util.Log("March out side");
                    data.HideMe();
                    continue;
                }
            }
            else
            {
                Vector3 vNew = vSrcLocal + vMove.normalized * data.fSpeed * (curTime - data.StartTime) * 0.001f;
                data.MarchObj.transform.localPosition = vNew;
                Vector2[] rect = marchmager.GetCameraRect(1f);
                if (MathScr.IsInRect(rect, data.MarchObj.transform.localPosition, 1280f))
                {
                    Util.Log("March in side");
                    data.RefreshMarch(vSrcLocal, vDestLocal, marchmager.GetCurServerTime(), fLineAngle, marchmager, data.nIcon);
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Destroys and removes every entry whose bFlag is false. Paired with ResetFlag, only marches
    /// whose flag is set back to true between the two calls survive.
    /// </summary>
    public void CheckMarch()
    {
        for (int i = 0; i < MarchList.Count; ++i)
        {
            if (!MarchList[i].bFlag)
            {
                MarchList[i].DestroyMe();
                MarchList.RemoveAt(i--);
                continue;
            }
        }
    }

    /// <summary>
    /// Tears down every march, the material copy and this line's GameObject, so the component must
    /// not be used afterwards.
    /// </summary>
    public void DestroyME()
    {
        for (int i = 0; i < MarchList.Count; ++i)
        {
            MarchList[i].DestroyMe();
        }
        MarchList.Clear();
        GameObject.Destroy(CurMaterial);
        GameObject.Destroy(gameObject);
    }

    public void ResetFlag()
    {
        for (int i = 0; i < MarchList.Count; ++i)
        {
            MarchList[i].bFlag = false;
        }
    }
    /// <summary>
    /// On first access it builds a new Material from the Image's current shader and assigns it to
    /// the Image. Scrolling _DirectionU then affects only this line, not other Images sharing the
    /// original material. Only the shader is carried over, not the original property values.
    /// </summary>
    private Material material
    {
        get
        {
            if (CurMaterial == null)
            {
                CurMaterial = gameObject.GetComponent<Image>().material;
                CurMaterial = new Material(CurMaterial.shader);
                gameObject.GetComponent<Image>().material = CurMaterial;
            }
            return CurMaterial;
        }
    }

    public LuaFramework.MarchManager GetMarchManager()
    {
        return marchmager;
    }

    /// <summary>
    /// A linear search that returns the first march with this nMarchID, or null.
    /// </summary>
    public LuaFramework.WarMarchData GetMarchData(int nID)
    {
        for (int i = 0; i < MarchList.Count; ++i)
        {
            if (MarchList[i].nMarchID == nID)
            {
                return MarchList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Like GetMarchData, but it matches nMarchbindid.
    /// </summary>
    public LuaFramework.WarMarchData GetMarchDataByBindid(int nID)
    {
        for (int i = 0; i < MarchList.Count; ++i)
        {
            if (MarchList[i].nMarchbindid == nID)
            {
                return MarchList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Destroys and removes the first march with this nMarchID and returns whether one was found.
    /// </summary>
    public bool RemoveMarch(int nID)
    {
        for (int i = 0; i < MarchList.Count; ++i)
        {
            if (MarchList[i].nMarchID == nID)
            {
                MarchList[i].DestroyMe();
                MarchList.RemoveAt(i);
                return true;
            }
        }
        return false;
    }

    public bool CheckIsNull()
    {
        if (MarchList.Count == 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A march with an existing nMarchID replaces the old entry in place. Only the old MarchObj is
    /// destroyed, not the whole entry through DestroyMe. A new id is appended.
    /// </summary>
    public void AddMarchData(LuaFramework.WarMarchData data)
    {
        for (int i = 0; i < MarchList.Count; ++i)
        {
            if (MarchList[i].nMarchID == data.nMarchID)
            {
                GameObject.Destroy(MarchList[i].MarchObj);
                MarchList[i] = data;
                return;
            }
        }
        MarchList.Add(data);
    }

    public void HideMe()
    {
        for (int i = 0; i < MarchList.Count; ++i)
        {
            MarchList[i].HideMe();
        }
    }

    void Init()
    {
    }

    /// <summary>
    /// vMove is taken from the z-adjusted destination. Example: vSrc (0,0,0) and vDest (300,400,5)
    /// give vDestLocal (300,400,-32) and vMove (300,400,-32).
    /// </summary>
    public void SetPos(Vector3 vSrc, Vector3 vDest)
    {
        vDestLocal = vDest;
        vDestLocal.z = -32f;

        vSrcLocal = vSrc;

        vDestPos = vDest;
        vSrcPos = vSrc;

        vMove = vDestLocal - vSrcLocal;
    }

    /// <summary>
    /// The angle comes from the arccosine of the direction dotted with Vector3.left, in the range
    /// 0..180, and is negated when the destination is above the source. Example: vSrcLocal
    /// (0,0,-32) and vDestLocal (100,100,-32) give a dot of -0.707. That is 135°, flipped to -135
    /// because dest.y is higher. The z rotation is then 45° and the width is 141.4.
    /// </summary>
    public void SetLineData(Vector3 vSrc, Vector3 vDest, LuaFramework.MarchManager scr, int nLineType)
    {
        marchmager = scr;
        Init();

        SetPos(vSrc, vDest);
        Vector3 vec = vDestLocal - vSrcLocal;
        Vector3 vec2 = Vector3.left;

        // Both vectors are unit length, so the dot lies in [-1,1] and Acos is defined. Equal
        // endpoints give a zero vector, a dot of 0 and an angle of 90°.
        fLineAngle = Mathf.Acos(Vector3.Dot(vec.normalized, vec2));
        fLineAngle = fLineAngle * Mathf.Rad2Deg;
        if (vDestLocal.y > vSrcLocal.y)
        {
            fLineAngle = -fLineAngle;
        }

        float fLength = vec.magnitude;
        // Adding 180 turns the image's x axis from the source, where the line is anchored, toward
        // the destination; sizeDelta.x stretches it over the full length.
        transform.localEulerAngles = new Vector3(0, 0, fLineAngle + 180);
        RectTransform trans = transform.GetComponent<RectTransform>();
        Vector2 sz = trans.sizeDelta;
        sz.x = fLength;
        trans.sizeDelta = sz;

        Image img = transform.GetComponent<Image>();
        transform.localPosition = vSrc;
        // nLineType 1 selects green and 2 selects red; 0 and any other value keep white.
        string strType = "line_white";
        switch (nLineType)
        {
            case 0:
                strType = "line_white";
                break;
            case 1:
                strType = "line_green";
                break;
            case 2:
                strType = "line_red";
                break;
        }
        marchmager.GetImageMager().LoadImage2("warline", strType, img
            , delegate (object[] paralist)
            {
            });
    }

    public float GetAngle()
    {
        return fLineAngle;
    }

    /// <summary>
    /// Example: setSpeed(32) gives _DirectionU = -32 / 16 = -2, so the texture scrolls in the
    /// negative U direction.
    /// </summary>
    public void setSpeed(float spd)
    {
        _DirectionU = -spd * UVSpeedCoef;
    }
    void Update()
    {
        material.SetFloat("_DirectionU", _DirectionU);
    }
}
