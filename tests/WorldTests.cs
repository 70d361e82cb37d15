using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 10: the city, the world map, marches and wars, run through the managers on the start's scene.
// Prefabs come as bundle or Resources files whose text is the prefab's tree ("path: Component.Types");
// Lua records its calls.
public class WorldTests
{
    const string Rec = @"
function rec(n) return function(...) local t = {n} for i = 1, select('#', ...) do t[#t + 1] = tostring((select(i, ...))) end print('CALL ' .. table.concat(t, ' ')) end end
audio = { playcitybackmusic = rec('music'), playcityscenesound = rec('scenesound'), playsound = rec('sound'), clearsound = rec('clearsound') }
panel_selflag = { InitData = rec('selflag') }
panel_cityeffect = { CloseRepairClick = rec('closerepair') }
buildview = { ClickBuild = rec('clickbuild') }
ui_anima = { showcollectitemanima = rec('collect') }
noviceguide = { ActGuide = rec('actguide'), marchBackbyguide = rec('marchback') }
panel_gonggao = { InitData = rec('gonggao') }
panel_progressList = { updateProgresses = rec('progresses') }
panel_bottom_group = { OnClickWildButtonCallBack = rec('wild') }
function getbuildSize(id, x, y) print('CALL size ' .. id .. ' ' .. x .. ' ' .. y) return '200', '100' end
setBuildboard = rec('board') build_click_effects = rec('clickef') showbarrackinfo = rec('barrack')
harvest_res = rec('harvest') harvest_res_by_buildpos = rec('harvestpos') click_build_ef = rec('buildef') click_build_box = rec('box')
load_first = { startload = function() print('startload') end }
";

    static TestScene Scene(string lua = "") => new TestScene(("load_first", Rec + lua));

    // The object at the path below GUIRoot (made as needed), carrying a T.
    static T Add<T>(string path) where T : Component => Start.Add<T>(GameObject.Find("GUIRoot"), path);

    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);

    static int Count(string log, string call) => log.Split('\n').Count(l => l.TrimEnd('\r') == "CALL " + call);

    static Hashtable Build(int pos, int id, int status, int type, int level) => new Hashtable
    {
        ["pos"] = (double)pos, ["id"] = (double)id, ["build_status"] = (double)status, ["build_type"] = (double)type,
        ["level"] = (double)level, ["cdtime"] = 0d, ["bonus"] = 0d, ["chest"] = 0d,
    };

    const string Map = "Canvas/ScrollView/Viewport/Content/Map";

    // The city: the deck flag hidden until its picture loads, a ship animation on the map, the bundles;
    // city_root has 3 plots of 2 images.
    static CityManager City(TestScene s)
    {
        Node(Map + "/MapTrans/Map2/deckflag1").gameObject.SetActive(false);
        Add<Animator>(Map + "/Anima/ship");
        s.Bundle("build", ("build_1_1.png", ""));
        s.Bundle("buildingupgradeeffect", ("Building.prefab", ""), ("Building_levelup.prefab", ""));
        s.Bundle("city_root", ("city_root.prefab", string.Join("\n", Enumerable.Range(1, 3).SelectMany(p =>
            new[] { p + "/Image0: UnityEngine.RectTransform UnityEngine.UI.Image", p + "/Image1: UnityEngine.RectTransform UnityEngine.UI.Image" }))));
        return s.GameManager.GetComponent<CityManager>();
    }

    // Boots, logs in (GameManager.SetHash) and enters the city as the game's Lua does: the build
    // table, preCreateCity, then CreateCity.
    static CityManager EnterCity(TestScene scene)
    {
        CityManager city = City(scene);
        GameManager gm = Login(scene, 1000);
        city.SetBuildHash(new Hashtable { [1d] = Build(1, 11, 1, 10, 12), [2d] = Build(2, 12, 3, 5, 0) });
        gm.preCreateCity();
        TestScene.Frames(1f);
        gm.CreateCity();
        TestScene.Frames(2f);
        return city;
    }

    // Job 1: the city's plots come from city_root; the build table from Lua draws each plot with
    // its Lua size and sprite, and construction status 3 starts the effect; the queries read the plots.
    [Fact]
    public void CityBuildsPlotsFromTheBuildTable()
    {
        using var scene = Scene();
        CityManager city = EnterCity(scene);
        Transform build = Node(Map + "/Build");
        Assert.Contains("CALL size 1012 1 2", scene.Log);
        Assert.True(build.Find("2/Building(Clone)").gameObject.activeSelf);
        Assert.Contains("CALL size 501 1 2", scene.Log);
        Image img = build.Find("1/Image1").GetComponent<Image>();
        Assert.True(img.gameObject.activeSelf);
        Assert.Equal("build_10_1", img.sprite.name);
        Assert.Equal(new Vector2(200, 100), img.rectTransform.sizeDelta);
        Assert.False(build.Find("3/Image0").gameObject.activeSelf);
        Assert.Equal(12, city.GetBuildLV(10));
        Assert.Equal(2, city.CanBuildLVUp(5, 1));
        Assert.Equal(2, city.IsExitBuild(5));
        Assert.True(city.IsPosEmpty(3));
        Assert.False(city.IsPosEmpty(1));
        city.RemoveBuild(1);
        Assert.False(build.Find("1/Image0").gameObject.activeSelf);
        Assert.True(city.IsPosEmpty(1));
        city.RefreshBuildByID(1);
        TestScene.Frames(0.5f);
        Assert.True(build.Find("1/Image0").gameObject.activeSelf);
    }

    const string WMap = "Canvas3/ScrollView/Viewport/Content/Map";

    // The world: the city-status effect prefabs in Resources.
    static MapManager World(TestScene s)
    {
        for (int n = 0; n < 7; n++)
            File.WriteAllText(Path.Combine(Resources.Folder, "CityStatus" + n + ".prefab"), "");
        return s.GameManager.GetComponent<MapManager>();
    }

    // Lua fills CacheManager's tile cache as the game's Lua does, through the C# types.
    const string Tiles = @"
function feedtiles()
  local cache = UnityEngine.GameObject.Find('GameManager'):GetComponent('CacheManager').CurMapData
  local function new(name) return System.Activator.CreateInstance(System.Type.GetType(name .. ', Game')) end
  local t = new('WorldTownData') t.nX = 3 t.nY = 4 t:SetData(7, '5', 1, 5, false, System.Collections.Hashtable.New()) cache:Add(40003, t)
  local r = new('WorldResData') r.nX = 6 r.nY = 4 r:SetData(8, '2', 1, 0) cache:Add(40006, r)
end
";

    // Job 4: the world map shows a view for every tile Lua cached, placed by its tile and carrying
    // its city-status effects; the views' labels move under the shared parents; ExitMap frees them.
    [Fact]
    public void WorldMapShowsCachedTiles()
    {
        using var scene = Scene(Tiles);
        City(scene);
        MapManager map = World(scene);
        GameManager gm = Login(scene, 1000);
        Util.CallGlobalMethod("feedtiles");
        gm.preCreateMap();
        gm.CreateMap("world");
        TestScene.Frames(1.5f);
        BuildData town = map.GetBuildByXY(3, 4), res = map.GetBuildByXY(6, 4);
        Assert.Equal(WorldBuildType.Type_City, town.BuildType);
        Assert.Equal(8, res.nID);
        Assert.True(town.bAct);
        Vector3 at = MathScr.CacluateVectorByBuild(3, 4);
        Assert.Equal(new Vector3(at.x, at.y, -10f), town.transform.localPosition);
        Assert.Same(map.GetTextParent(), town.textparent.parent);
        Assert.True(map.IsMePos(3, 4));
        Assert.False(map.IsMePos(6, 4));
        // Status 5: effects 0 and 2, 90 above the town.
        Assert.NotNull(map.GetCityEffect(0, 40003));
        Assert.Null(map.GetCityEffect(1, 40003));
        Assert.Equal(2, Node(WMap + "/Effect").childCount);
        map.ExitMap();
        TestScene.Frames(0.1f);
        Assert.Null(map.GetBuildByXY(3, 4));
        Assert.Equal(0, Node(WMap + "/Effect").childCount);
        Assert.Equal(2, Node(WMap + "/Build").childCount); // the Build and March templates
    }

    // The marches: the world's, the warline bundle and the WarLine prefab.
    static MarchManager Marches(TestScene s)
    {
        World(s);
        s.Bundle("warline", ("line_white.png", ""));
        File.WriteAllText(Path.Combine(Resources.Folder, "WarLine.prefab"), ": UnityEngine.RectTransform UnityEngine.UI.Image LineAnima");
        return s.GameManager.GetComponent<MarchManager>();
    }

    // After the boot: the player's data (id 7, alliance 5) and the server's time, as the login gives them.
    static GameManager Login(TestScene s, long now)
    {
        TestScene.Frames(1f);
        GameManager gm = s.GameManager.GetComponent<GameManager>();
        gm.SetHash(new Hashtable { ["id"] = 7d, ["national_flag"] = 3d, ["alliance"] = new Hashtable { ["id"] = 5d } });
        gm.SetSystemTime(now, 0);
        return gm;
    }

    // The march table as Lua passes it (src/dst tiles, times in ms from the server's now).
    const string MarchLua = @"
function march(id, sx, dx, s, e, mtype, owner, ally)
  local now = LuaFramework.LuaHelper.GetGameManager():GetCurServerTime()
  return { src_x = sx, src_y = 2, dst_x = dx, dst_y = 2, prog_start = now + s, prog_end = now + e, march_id = id, march_type = mtype,
    occupy_type = 0, owner = owner, icon = 3, march_bindid = id, alliance = { id = ally } }
end
function setmarches(t) UnityEngine.GameObject.Find('GameManager'):GetComponent('MarchManager'):SetHash(t) end
";

    static Transform Node(string path) => GameObject.Find("GUIRoot").transform.Find(path);

    // Job 5: one line per source and destination, coloured by owner; each march is placed by the
    // server time and tweened to its end; a march not started yet comes on a delayed refresh; ended
    // marches and their empty lines go; SetLineRootAct hides the lines.
    [Fact]
    public void MarchesRunOnTheirLines()
    {
        using var scene = Scene(MarchLua + @"
function go()
  setmarches({ march(11, 1, 5, -1000, 3000, 1, 7, 0), march(12, 1, 5, -2000, 2000, 1, 9, 0), march(13, 2, 6, 1000, 5000, 1, 9, 5) })
end");
        MarchManager mm = Marches(scene);
        Login(scene, 1000000);
        Util.CallGlobalMethod("go");
        Transform lines = Node(WMap + "/LineRoot"), parent = Node(WMap + "/MarchParent");
        Assert.Equal(1, lines.childCount);
        Assert.Equal(2, parent.childCount);
        LineAnima line = lines.GetChild(0).GetComponent<LineAnima>();
        Vector3 src = MathScr.CacluateVectorByBuild(1, 2), dst = MathScr.CacluateVectorByBuild(5, 2);
        Assert.Equal(src, line.transform.localPosition);
        Assert.Equal((new Vector3(dst.x, dst.y, -32f) - src).magnitude, line.GetComponent<RectTransform>().sizeDelta.x, 2);
        WarMarchData a = line.GetMarchData(11);
        Vector3 at = a.MarchObj.transform.localPosition;
        Assert.Equal(src.x + (dst.x - src.x) / 4, at.x, 1);
        Assert.Equal(-11f, at.z);
        TestScene.Frames(1f);
        Assert.True(a.MarchObj.transform.localPosition.x > at.x);
        TestScene.Frames(1f);
        Assert.Equal(2, lines.childCount);
        Assert.Equal(1, Count(scene.Log, "progresses"));
        Assert.Equal("line_white", line.GetComponent<Image>().sprite.name);
        Assert.Equal("line_green", lines.GetChild(1).GetComponent<Image>().sprite.name);
        mm.SetLineRootAct(false);
        Assert.False(lines.gameObject.activeSelf);
        Assert.False(a.MarchObj.activeSelf);
        mm.SetLineRootAct(true);
        TestScene.Frames(5f);
        Assert.Equal(0, lines.childCount);
        Assert.Equal(0, parent.childCount);
    }

    // Job 6: an own attack reaching its town becomes a war: the march leaves its line, the explosion
    // plays its rounds over the Bomb animators and ends the war, which refreshes the marches; while
    // the war lasts, the player's Sales march of that bind id is not drawn. WarData's arrow and
    // stone land on WarManager's callbacks, which show the hit and then hide the shot.
    [Fact]
    public void WarPlaysAndEnds()
    {
        using var scene = Scene(MarchLua + @"
function go(mtype, e) setmarches({ march(21, 1, 5, -1000, e, mtype, 7, 0) }) end");
        Marches(scene);
        File.WriteAllText(Path.Combine(Resources.Folder, "xingjun_attack.prefab"), "Bomb/b1: UnityEngine.Animator\nBomb/b2: UnityEngine.Animator");
        File.WriteAllText(Path.Combine(Resources.Folder, "Arow.prefab"), "Arow\nHit");
        File.WriteAllText(Path.Combine(Resources.Folder, "Stone.prefab"), "Stone\nHit");
        Login(scene, 1000000);
        WarManager wm = scene.GameManager.GetComponent<WarManager>();
        Util.CallGlobalMethod("go", (int)MarchType.AttackCity, 3000);
        Transform parent = Node(WMap + "/MarchParent");
        LineAnima line = Node(WMap + "/LineRoot").GetChild(0).GetComponent<LineAnima>();
        WarMarchData data = line.GetMarchData(21);
        Assert.True(line.StartWar(21));
        Assert.Null(line.GetMarchData(21));
        Assert.Same(data, wm.GetWarData(21));
        TestScene.Frames(0.1f);
        Assert.True(data.MarchObj == null);
        Transform bomb = parent.Find("xingjun_attack(Clone)");
        Assert.Equal(MathScr.CacluateVectorByBuild(5, 2).y + 90, bomb.localPosition.y, 1);
        Assert.Contains("CALL sound Recording", scene.Log);
        Util.CallGlobalMethod("go", (int)MarchType.Sales, 60000);
        Assert.Equal(1, parent.childCount);
        TestScene.Frames(21f);
        Assert.Null(wm.GetWarData(21));
        Assert.Null(parent.Find("xingjun_attack(Clone)"));
        Assert.Contains("CALL clearsound Recording", scene.Log);
        Assert.NotNull(Node(WMap + "/LineRoot").GetChild(0).GetComponent<LineAnima>().GetMarchData(21));

        WarMarchData target = Node(WMap + "/LineRoot").GetChild(0).GetComponent<LineAnima>().GetMarchData(21);
        WarData war = new WarData { CurData = target };
        war.StartAorwAnim(Vector3.zero, new Vector3(50, 0, 0), 0.5f, "OnArowObjAnimaComplete");
        war.StartMangoneAnima(Vector3.zero, new Vector3(0, 50, 0), 0.5f);
        Transform arrow = target.MarchObj.transform.Find("Arow(Clone)"), stone = target.MarchObj.transform.Find("Stone(Clone)");
        TestScene.Frames(0.6f);
        Assert.Equal(new Vector3(50, 0, 0), arrow.localPosition);
        Assert.False(arrow.Find("Arow").gameObject.activeSelf);
        Assert.True(arrow.Find("Hit").gameObject.activeSelf);
        Assert.True(stone.gameObject.activeSelf);
        TestScene.Frames(0.3f);
        Assert.False(arrow.gameObject.activeSelf);
        Assert.True(stone.gameObject.activeSelf);
        TestScene.Frames(0.5f);
        Assert.False(stone.gameObject.activeSelf);
        wm.ClearWar();
    }

    // A Bomb node with no animators plays no round: the war ends at once and leaves no entry
    // behind, so the player's Sales march of that bind id is drawn again.
    [Fact]
    public void WarWithoutBombAnimatorsEndsAtOnce()
    {
        using var scene = Scene(MarchLua + @"
function go(mtype) setmarches({ march(21, 1, 5, -1000, 60000, mtype, 7, 0) }) end");
        Marches(scene);
        File.WriteAllText(Path.Combine(Resources.Folder, "xingjun_attack.prefab"), "Bomb");
        Login(scene, 1000000);
        WarManager wm = scene.GameManager.GetComponent<WarManager>();
        Util.CallGlobalMethod("go", (int)MarchType.AttackCity);
        Assert.True(Node(WMap + "/LineRoot").GetChild(0).GetComponent<LineAnima>().StartWar(21));
        Assert.Null(wm.GetWarData(21));
        Util.CallGlobalMethod("go", (int)MarchType.Sales);
        TestScene.Frames(0.1f);
        Assert.NotNull(Node(WMap + "/LineRoot").GetChild(0).GetComponent<LineAnima>().GetMarchData(21));
    }

    // Job 2: taps on plots and icons reach their Lua functions (a second tap within 0.4 s is
    // dropped; a shown building pulses); ViewBuild previews a type on a plot; the camera moves put
    // a plot under the screen centre, the guide zoom keeps it at the guide's point and
    // ResumeScale zooms back; a drag pans the city.
    [Fact]
    public void CityTapsAndMoves()
    {
        using var scene = Scene();
        Add<Camera>("Canvas/GuiCamera").orthographicSize = 640;
        Add<RectTransform>("Canvas/ScrollView/Viewport/Content").sizeDelta = new Vector2(4096, 2048);
        Add<Transform>(Map + "/panel_cityeffect/open/repair/6");
        CityManager city = EnterCity(scene);
        Transform build = Node(Map + "/Build");
        GameObject plot1 = build.Find("1").gameObject;
        plot1.transform.localPosition = new Vector3(300, -200, 0);
        city.BuildCallBack(plot1);
        city.BuildCallBack(plot1);
        TestScene.Frames(0.1f);
        Near(new Vector3(1.01f, 1.02f, 1f), plot1.transform.localScale);
        TestScene.Frames(0.6f);
        Near(Vector3.one, plot1.transform.localScale);
        Assert.Equal(1, Count(scene.Log, "clickbuild 1 (UnityEngine.GameObject)"));
        Assert.Equal(1, Count(scene.Log, "clickef 1"));
        city.clicksoidler();
        city.clickHarvestIcon(build.Find("2").gameObject);
        city.clickrepair();
        city.clickboxef();
        foreach (string call in new[] { "barrack", "harvest 2", "box" })
            Assert.Equal(1, Count(scene.Log, call));
        Assert.Contains("CALL buildef 6 ", scene.Log);

        city.ViewBuild(7, 3);
        TestScene.Frames(0.5f);
        Assert.Contains("CALL size 701 1 2", scene.Log);
        Assert.True(build.Find("3/Image1").gameObject.activeSelf);
        city.ViewBuild(0, 3);
        Assert.False(build.Find("3/Image0").gameObject.activeSelf);

        ScrollViewCityMap view = city.GetMoveScr();
        Vector2 centre = new Vector2(360, 640), target = new Vector2(300 + 2048, -200 - 1024);
        Assert.True(city.MoveToBuild(1, 0.5f));
        Near(target, view.ConvertScreenToTilePoint(centre));
        Assert.False(city.MoveToBuild(9));
        TestScene.Frames(0.6f);
        Assert.True(Node("Canvas1/GuiCamera1/GuideRoot/GuideCover/Finger").gameObject.activeSelf);
        city.GuideToClickBuild(plot1, 0.5f, 0.2f);
        TestScene.Frames(0.3f);
        Assert.Equal(2, Count(scene.Log, "clickbuild 1 (UnityEngine.GameObject)"));
        Assert.Equal(0, Count(scene.Log, "actguide"));
        TestScene.Frames(0.5f);
        Assert.Equal(1, Count(scene.Log, "actguide"));
        city.MapAutoMove(plot1);
        TestScene.Frames(0.5f);
        Assert.Equal(1.2f, view.getScale(), 3);
        Assert.False(view.bCheckOut);
        Near(target, view.ConvertScreenToTilePoint(new Vector2(720 * 0.28f, 1280 * 0.7f)));
        city.ResumeScale(plot1);
        TestScene.Frames(0.5f);
        Assert.Equal(1f, view.getScale(), 3);
        Assert.True(view.bCheckOut);
        Near(target, view.ConvertScreenToTilePoint(centre));

        Vector2 finger = new Vector2(300, 500), under = view.ConvertScreenToTilePoint(finger);
        view.HandleScale(3f, finger);
        Assert.Equal(1.5f, view.getScale(), 3);
        Near(under, view.ConvertScreenToTilePoint(finger));
        view.HandleScale(1f, finger);
        Near(target, view.ConvertScreenToTilePoint(centre));

        var drag = new UnityEngine.EventSystems.PointerEventData(null) { pointerId = 1, delta = new Vector2(-30, 20) };
        view.OnBeginDrag(drag);
        view.OnDrag(drag);
        view.OnEndDrag(drag);
        Near(target + new Vector2(30, -20), view.ConvertScreenToTilePoint(centre));
    }

    // Job 3: entering puts the city textures and the national flag on the deck; the ambient sound
    // timer plays a Lua sound; the animations stop and start; HideBuild and ReStart (after the
    // newbie animation) hide and show the plots, ReStart opening the notice unless the guide checks; ExitCity releases the textures, hides the city
    // and stops the sounds; ReSetCity also takes the notice boards away.
    [Fact]
    public void CityLifeCycle()
    {
        using var scene = Scene();
        scene.Bundle("buildboard_pic", ("buildboard_pic.prefab", ""));
        scene.Bundle("buildboard_text", ("buildboard_text.prefab", ""));
        scene.Bundle("deckflag", ("3.png", "flag"));
        scene.Bundle("citytexture", ("city1.png", "map"));
        CityManager city = EnterCity(scene);
        Image map5 = Node(Map + "/MapTrans/Map5").GetComponent<Image>();
        Assert.Equal("city5", map5.sprite.name);
        Assert.True(Node(Map + "/MapTrans/Map2/deckflag1").gameObject.activeSelf);
        Assert.Equal("3", Node(Map + "/MapTrans/Map2/deckflag2").GetComponent<Image>().sprite.name);
        Assert.Equal(2, Node(Map + "/BoardPic").childCount);
        Assert.Equal(2, Node(Map + "/BoardText").childCount);

        city.SetSoundCount(3, 5);
        TestScene.Frames(10f);
        string played = scene.Log.Split('\n').First(l => l.StartsWith("CALL scenesound "));
        Assert.InRange(int.Parse(played.Substring(16)), 1, 3);

        AllAnimaCtr anima = Node(Map + "/Anima").GetComponent<AllAnimaCtr>();
        Animator ship = Node(Map + "/Anima/ship").GetComponent<Animator>();
        city.StopAllAnima();
        Assert.Equal(0f, ship.speed);
        city.StartAllAnima();
        Assert.Equal(1f, ship.speed);

        Transform build = Node(Map + "/Build");
        city.HideBuild();
        Assert.False(build.gameObject.activeSelf);
        city.IsCheckGuide = true;
        city.ReStart(new GameObject("newbie"));
        city.IsCheckGuide = false;
        GameObject guide = new GameObject("newbie");
        city.ReStart(guide);
        TestScene.Frames(0.5f);
        Assert.True(build.gameObject.activeSelf);
        Assert.True(guide == null);
        Assert.Equal(1, Count(scene.Log, "gonggao"));

        city.ReSetCity();
        TestScene.Frames(1.1f);
        Assert.Null(map5.sprite);
        Assert.False(Node("Canvas").gameObject.activeSelf);
        Assert.False(anima.bPlay);
        Assert.Equal(0, Node(Map + "/BoardPic").childCount + Node(Map + "/BoardText").childCount);
        int sounds = Count(scene.Log, "scenesound 1") + Count(scene.Log, "scenesound 2") + Count(scene.Log, "scenesound 3");
        TestScene.Frames(25f);
        Assert.Equal(sounds, Count(scene.Log, "scenesound 1") + Count(scene.Log, "scenesound 2") + Count(scene.Log, "scenesound 3"));
    }

    // A plot keeps one picture board however often it is drawn, also when no text board comes.
    [Fact]
    public void CityKeepsOneBoardPerPlot()
    {
        using var scene = Scene();
        scene.Bundle("buildboard_pic", ("buildboard_pic.prefab", ""));
        CityManager city = EnterCity(scene);
        city.RefreshBuild();
        TestScene.Frames(1f);
        Assert.Equal(2, Node(Map + "/BoardPic").childCount);
    }

    // Job 4, the DB part: once the DB is open the map reads its scene objects ("scenebuild": one
    // "x,y,picture,width,height" a line) and blocked tiles ("obstacle": one "x,y" a line).
    [Fact]
    public void WorldReadsSceneObjectsAndObstaclesFromTheDB()
    {
        using var scene = Scene();
        MapManager map = World(scene);
        GameManager gm = Login(scene, 1000);
        DBManager db = scene.GameManager.GetComponent<DBManager>();
        db.SetDBCtr(DBCtrlType.Type_Updata, "scenebuild", Encoding.UTF8.GetBytes("3,4,rock,120,80\n10,11,tree,60.5,90\n"));
        db.SetDBCtr(DBCtrlType.Type_Updata, "obstacle", Encoding.UTF8.GetBytes("1,2\n5,6\nbad\n"));
        TestScene.Frames(1f);
        gm.DBOpenSuccessCallBack();
        TestScene.Frames(1f);
        Assert.Equal(2, map.SceneObjList.Count);
        SceneObjData tree = map.SceneObjList[1];
        Assert.Equal(("tree", 110010, 60.5f, 90f), (tree.strPicName, tree.nArrayPos, tree.fW, tree.fH));
        Assert.Equal(MathScr.CacluateVectorByBuild(10, 11), tree.vPos);
        Assert.Equal(new[] { 20001, 60005 }, map.ObstacleList.OrderBy(p => p));
    }

    // Job 4, the view: the camera rect is the screen's corners on the map; a drag pans it; a zoom
    // keeps the point under the screen point and stays within the scale limits; a move to a tile
    // coordinate puts that tile's centre under the screen point, also after a pan.
    [Fact]
    public void WorldViewPansZoomsAndMovesToTiles()
    {
        using var scene = Scene();
        MapManager map = World(scene);
        Add<Camera>("Canvas3/MapCamera").orthographicSize = 640;
        RectTransform content = Add<RectTransform>("Canvas3/ScrollView/Viewport/Content");
        content.sizeDelta = new Vector2(100000, 100000);
        content.anchoredPosition = new Vector2(-5000, 5000);
        TMXTiledMap tiles = Add<TMXTiledMap>(WMap + "/BG");
        tiles._mapSize = new Size { width = 100, height = 100 };
        tiles._tileSize = new Size { width = 256, height = 128 };
        Add<TMXLayer>(WMap + "/BG/TileLayer");
        Node(WMap).localPosition = new Vector3(100, -8000, 0);
        Login(scene, 1000);
        map.preLoadLocalMap();
        ScrollView4Map view = map.GetMoveScr();
        Vector2 centre = new Vector2(360, 640);
        Vector2 at = view.ConvertScreenToTilePoint(centre);
        Vector2[] rect = map.GetCameraRect();
        Near(view.ConvertScreenToTilePoint(new Vector2(720, 1280)), rect[2]);
        Near(at + new Vector2(-360, -640), rect[0]);

        var drag = new UnityEngine.EventSystems.PointerEventData(null) { pointerId = 1, delta = new Vector2(-30, 20) };
        view.OnBeginDrag(drag);
        view.OnDrag(drag);
        view.OnEndDrag(drag);
        Near(at + new Vector2(30, -20), view.ConvertScreenToTilePoint(centre));

        Vector2 p = view.ConvertScreenToTilePoint(new Vector2(100, 200));
        view.MoveTileToScreenPoint(new Vector2(100, 200), p, 0, 0.5f);
        Assert.Equal(0.5f, view.getScale(), 3);
        Near(p, view.ConvertScreenToTilePoint(new Vector2(100, 200)));
        view.MoveTileToScreenPoint(centre, p, 0, 5f);
        Assert.Equal(1.35f, view.getScale(), 3);

        Vector2 tile = new Vector2(10, 7);
        Vector2 corner = tiles.getLayer("TileLayer").getPositionAt(ref tile) + new Vector2(128, 64);
        view.MoveTileCoordToScreenPoint(centre, tile, 0.5f);
        TestScene.Frames(0.6f);
        Near(view.content.InverseTransformPoint(Node(WMap + "/BG").TransformPoint(corner)), view.ConvertScreenToTilePoint(centre));
    }

    // Job 5, arrival: the player's attack reaching the player's town flashes the town's picture
    // (2 s on, 2 s off) and plays the city attack effect; another's attack on a tile that is not
    // the player's just goes; both lines go with their last march.
    [Fact]
    public void AttackArrivalHitsTheTown()
    {
        using var scene = Scene(MarchLua + @"
function go() setmarches({ march(31, 1, 5, -1000, 1500, 12, 7, 0), march(32, 1, 8, -1000, 1500, 12, 9, 0) }) end");
        MarchManager mm = Marches(scene);
        scene.Bundle("atkeffect", ("AtkEffect_City.prefab", ""));
        Login(scene, 1000000);
        WorldTownData town = new WorldTownData { nX = 5, nY = 2 };
        town.SetData(7L, "3", 1, 0, false, new Hashtable());
        scene.GameManager.GetComponent<CacheManager>().CurMapData.Add(20005, town);
        MapManager map = scene.GameManager.GetComponent<MapManager>();
        map.LoadLocalMap();
        Util.CallGlobalMethod("go");
        Assert.Equal(2, Node(WMap + "/LineRoot").childCount);
        TestScene.Frames(1.8f);
        Assert.Equal(0, Node(WMap + "/LineRoot").childCount);
        Transform effect = Node(WMap + "/MarchParent/AtkEffect_City(Clone)");
        Near(MathScr.CacluateVectorByBuild(5, 2), effect.localPosition);
        Image pic = map.GetBuildByXY(5, 2).BuildPic;
        TestScene.Frames(2.1f);
        Assert.Equal("Sprites/FlashColor", pic.material.shader.name);
        TestScene.Frames(2f);
        Assert.Equal("UI/Default", pic.material.shader.name);
        TestScene.Frames(5f);
        Assert.True(effect == null);
    }

    // Job 5, a returning march (WarMarchData.BackToHomeAnima's AddMarch) gets a line with its
    // endpoints, so a second march home on the same way joins that line.
    [Fact]
    public void ReturningMarchesShareALine()
    {
        using var scene = Scene();
        MarchManager mm = Marches(scene);
        Login(scene, 1000000);
        GameObject template = Node(WMap + "/Build/March").gameObject;
        foreach (int id in new[] { 41, 42 })
        {
            var back = new WarMarchData { nMarchID = id, nMarchbindid = id, nSrcX = 5, nSrcY = 2, nDestX = 1, nDestY = 2, nOwnID = 7, fSpeed = 100,
                StartTime = 1000000, EndTime = 1010000, vSrcPos = MathScr.CacluateVectorByBuild(5, 2), vDestPos = MathScr.CacluateVectorByBuild(1, 2) };
            back.MarchObj = UnityEngine.Object.Instantiate(template);
            back.MarchObj.transform.SetParent(Node(WMap + "/MarchParent"), false);
            mm.AddMarch(back);
        }
        Assert.Equal(1, Node(WMap + "/LineRoot").childCount);
        LineAnima line = Node(WMap + "/LineRoot").GetChild(0).GetComponent<LineAnima>();
        Assert.NotNull(line.GetMarchData(41));
        Assert.NotNull(line.GetMarchData(42));
        Near(MathScr.CacluateVectorByBuild(5, 2), line.transform.localPosition);
    }

    // Job 4, MapBundleOperation: a coroutine yielding on it waits until the image manager has put
    // the map texture on the material (or loaded the picture bundle).
    [Fact]
    public void MapBundleOperationWaitsForTheLoad()
    {
        using var scene = Scene();
        scene.Bundle("maptexture", ("map3.png", "pixels"));
        Login(scene, 1000);
        ImageManger images = scene.GameManager.GetComponent<ImageManger>();
        Material mat = new Material(Shader.Find("UI/Default"));
        var steps = new System.Collections.Generic.List<string>();
        IEnumerator Load()
        {
            yield return new MapBundleOperation("map3", mat, images);
            steps.Add("texture " + mat.mainTexture.name);
            yield return new MapBundleOperation("worldbuild", "w4", images);
            steps.Add("bundle");
        }
        images.StartCoroutine(Load());
        Assert.Empty(steps);
        TestScene.Frames(0.5f);
        Assert.Equal(new[] { "texture map3", "bundle" }, steps);
    }

    // Job 1, a new player: the plots load hidden and the flag choice opens; FirstEnterCity (after
    // the newbie animation) starts the music, shows the city and the guide and lifts the cover.
    [Fact]
    public void NewPlayerEntersTheCityFirst()
    {
        using var scene = Scene();
        CityManager city = City(scene);
        GameManager gm = Login(scene, 1000);
        gm.bNewPlayer = true;
        city.SetBuildHash(new Hashtable { [1d] = Build(1, 11, 1, 10, 12) });
        gm.preCreateCity();
        TestScene.Frames(1f);
        Assert.Equal(1, Count(scene.Log, "selflag true"));
        Transform build = Node(Map + "/Build");
        Assert.False(build.gameObject.activeSelf);
        Assert.Equal(0, Count(scene.Log, "size 1012 1 2"));
        GameObject guide = Node("Canvas1/GuiCamera1/GuideRoot").gameObject;
        GameManager.SetGameObjectAct(guide, false);
        city.FirstEnterCity();
        TestScene.Frames(1f);
        Assert.Equal(1, Count(scene.Log, "music 1"));
        Assert.True(city.IsCreateCity);
        Assert.True(Node("Canvas").gameObject.activeSelf);
        Assert.True(GameManager.IsGameObjectAct(guide));
        Assert.False(Node("Canvas1/GuiCamera1/Cover").GetComponent<Image>().enabled);
        Assert.False(build.gameObject.activeSelf);
        city.ReStart(new GameObject("newbie"));
        TestScene.Frames(1f);
        Assert.True(build.gameObject.activeSelf);
        Assert.Equal(1, Count(scene.Log, "size 1012 1 2"));
    }

    // Job 2 and 4, fingers: two fingers moving apart zoom both maps by their distance ratio around
    // their midpoint; on the zoomed-out world a double tap glides and zooms in to 0.7 around the tap.
    // The canvases are camera canvases, at a world scale of 0.5.
    [Fact]
    public void FingersPinchAndDoubleTap()
    {
        using var scene = Scene();
        City(scene);
        MapManager map = World(scene);
        Add<Camera>("Canvas/GuiCamera").orthographicSize = 320;
        Add<Camera>("Canvas3/MapCamera").orthographicSize = 320;
        foreach (string c in new[] { "Canvas", "Canvas3" })
        {
            Node(c).localScale = new Vector3(0.5f, 0.5f, 1);
            RectTransform content = Add<RectTransform>(c + "/ScrollView/Viewport/Content");
            content.sizeDelta = new Vector2(100000, 100000);
            content.anchoredPosition = new Vector2(-5000, 5000);
        }
        Login(scene, 1000);
        ScrollViewCityMap city = Node("Canvas/ScrollView").GetComponent<ScrollViewCityMap>();
        ScrollView4Map world = map.GetMoveScr();
        Vector2 mid = new Vector2(300, 600);
        Vector2 cityAt = city.ConvertScreenToTilePoint(mid), worldAt = world.ConvertScreenToTilePoint(mid);
        try
        {
            Input.Touches.AddRange(new[] { new Touch { position = mid - new Vector2(100, 0), phase = TouchPhase.Began }, new Touch { position = mid + new Vector2(100, 0), phase = TouchPhase.Began } });
            TestScene.Frames(1f / 30);
            Input.Touches[0] = new Touch { position = mid - new Vector2(110, 0), phase = TouchPhase.Moved };
            Input.Touches[1] = new Touch { position = mid + new Vector2(110, 0), phase = TouchPhase.Moved };
            TestScene.Frames(1f / 30);
            Assert.Equal(1.1f, city.getScale(), 3);
            Assert.Equal(1.1f, world.getScale(), 3);
            Near(cityAt, city.ConvertScreenToTilePoint(mid));
            Near(worldAt, world.ConvertScreenToTilePoint(mid));
            Input.Touches.Clear();

            world.MoveTileToScreenPoint(mid, worldAt, 0, 0.2f);
            Vector2 tap = new Vector2(500, 900), tapAt = world.ConvertScreenToTilePoint(tap);
            Input.Touches.Add(new Touch { position = tap, phase = TouchPhase.Ended });
            TestScene.Frames(1f / 30);
            Assert.Equal(0.2f, world.getScale(), 3);
            TestScene.Frames(1f / 30);
            Input.Touches.Clear();
            TestScene.Frames(0.6f);
            Assert.Equal(0.7f, world.getScale(), 3);
            Near(tapAt, world.ConvertScreenToTilePoint(tap));
        }
        finally
        {
            Input.Touches.Clear();
        }
    }
}
