using System.Collections;
using System.Linq;
using System.IO;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 11: the novice guide, cutscenes, UI data binding and lists, on the start's scene, with the
// prefab parts built as the prefabs would carry them and the Lua of the guide's modules given here.
public class GuideAndBindTests
{
    // Every function of these modules prints "LUA name args" to the log.
    const string Modules = @"
function rec(m) return setmetatable({}, { __index = function(_, k) return function(...)
  local t = { m .. '.' .. k } for i = 1, select('#', ...) do t[#t + 1] = tostring((select(i, ...))) end
  print('LUA ' .. table.concat(t, ' ')) end end }) end
noviceguide = rec('noviceguide') audio = rec('audio') panel_main = rec('panel_main') chat_uilist = rec('chat_uilist')
function getStringTranslation(id) return 'tr_' .. id end
load_first = { startload = function() end }
";

    static TestScene Scene(string extra = "")
    {
        var scene = new TestScene(("load_first", Modules + extra));
        scene.Run(1f);
        return scene;
    }

    // The object at the slash path below root (made as needed, with a RectTransform), carrying T.
    static T Make<T>(Transform root, string path) where T : Component
    {
        Transform t = root;
        foreach (string name in path.Split('/'))
        {
            Transform child = t.Find(name);
            if (child == null)
            {
                GameObject go = new GameObject(name);
                go.AddComponent<RectTransform>();
                child = go.transform;
                child.SetParent(t, false);
            }
            t = child;
        }
        return t.GetComponent<T>() ?? t.gameObject.AddComponent<T>();
    }

    static Transform UI => GameObject.Find("GUIRoot").transform.Find("Canvas1/GuiCamera1");

    // The scene's guide under GuideRoot.
    static NoviceGuideCtr Guide() => UI.Find("GuideRoot").GetComponent<NoviceGuideCtr>();

    // Runs frames until cond holds (bundle loads take some frames), at most 3 s.
    static void Until(TestScene scene, System.Func<bool> cond)
    {
        for (int i = 0; i < 90 && !cond(); i++)
            scene.Run(1f / 30f);
    }

    // Button step: the target is lifted onto the cover and framed, the finger comes 0.1 s later; the
    // click reports the step's Lua id once; removing the listener puts the target back and goes on.
    // Dialogue step: the typewriter types the pages, a cover click finishes a page, and the end of
    // the script reports the step.
    [Fact]
    public void GuideButtonAndDialogueSteps()
    {
        using var scene = Scene();
        NoviceGuideCtr guide = Guide();
        Transform panel = Make<Transform>(UI, "MainRoot/panel_x");
        Button btn = Make<Button>(panel, "a");
        Make<Transform>(panel, "b");
        btn.transform.SetSiblingIndex(1);
        ((RectTransform)btn.transform).localPosition = new Vector3(30, 40, 0);
        Transform cover = UI.Find("GuideRoot/GuideCover");
        Transform frame = cover.Find("kuang"), finger = cover.Find("Finger");

        guide.SetLuaFun(7);
        guide.AddBtnListener(btn, 1, "", "", "", 0, 0, false, 0, 100, 50, 0, "", 90, btn.transform);
        Assert.True(cover.gameObject.activeSelf && btn.transform.parent == cover && frame.gameObject.activeSelf);
        Assert.Equal(new Vector2(100, 50), ((RectTransform)frame).sizeDelta);
        Assert.False(finger.gameObject.activeSelf);
        TestScene.Frames(0.2f);
        Assert.True(finger.gameObject.activeSelf);
        Assert.Equal(90f, finger.eulerAngles.z, 3);
        btn.onClick.Invoke();
        btn.onClick.Invoke();
        Assert.Equal(1, TestScene.Count(scene.Log, "LUA noviceguide.callluafun 7"));
        Assert.Contains("LUA audio.playsound select_1", scene.Log);
        guide.RemoveBtnListener(btn);
        Assert.True(btn.transform.parent == panel && btn.transform.GetSiblingIndex() == 1 && !frame.gameObject.activeSelf);
        Assert.Equal(new Vector3(30, 40, 0), btn.transform.localPosition);
        Assert.DoesNotContain("noviceguide.ActGuide", scene.Log);
        TestScene.Frames(0.3f);
        Assert.Contains("LUA noviceguide.ActGuide", scene.Log);

        Transform msg = cover.Find("Msg");
        Text text = cover.Find("Msg/bg/ChatText").GetComponent<Text>();
        guide.SetLuaFun(8);
        guide.AddShowMsg(1, "Hello there|Bye", "avatar_none", "Bob", 0, 5);
        Assert.True(msg.gameObject.activeSelf);
        Assert.Equal("Bob", cover.Find("Msg/bg/name/Text").GetComponent<Text>().text);
        TestScene.Frames(0.6f);
        Assert.StartsWith("Hel", text.text);
        Assert.NotEqual("Hello there", text.text);
        cover.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Hello there", text.text);
        cover.GetComponent<Button>().onClick.Invoke();
        TestScene.Frames(0.5f);
        Assert.Equal("Bye", text.text);
        Assert.DoesNotContain("callluafun 8", scene.Log);
        TestScene.Frames(6f, 0.25f);
        Assert.Contains("LUA noviceguide.callluafun 8", scene.Log);

        // An auto-shown text frames its target and, once typed, closes and goes on by itself.
        guide.SetAutoShowUI("Look", "avatar_none", "Ann", 0, false, 0.2f, btn.transform);
        Assert.True(frame.gameObject.activeSelf && msg.gameObject.activeSelf);
        TestScene.Frames(1.5f);
        Assert.Equal("Look", text.text);
        Assert.False(msg.gameObject.activeSelf);
        Assert.Equal(2, TestScene.Count(scene.Log, "LUA noviceguide.ActGuide"));
    }

    // Slider and input steps report the first change once; idle steps complete themselves after
    // their time (input → removeinputfiled, button → the step's id, the button's own click and
    // AutoSpicalBtncCallBack); a SetWaitTime wait ends in BreakGuide; the exit button asks Lua to
    // warn, exitguide restores the targets and tells Lua; DelayActGuide runs the last asked step.
    [Fact]
    public void GuideValueStepsTimeoutsAndExit()
    {
        using var scene = Scene();
        NoviceGuideCtr guide = Guide();
        Transform panel = Make<Transform>(UI, "MainRoot/panel_x");
        Slider slider = Make<Slider>(panel, "s");
        slider.maxValue = 10;
        InputField input = Make<InputField>(panel, "i");
        Button btn = Make<Button>(panel, "b");
        int clicks = 0;
        btn.onClick.AddListener(() => clicks++);
        Transform cover = UI.Find("GuideRoot/GuideCover");

        guide.SetLuaFun(3);
        guide.AddSliderListener(slider, 0, false, slider.transform);
        guide.SetSliderValue(slider, 4);
        slider.value = 6;
        Assert.Contains("LUA noviceguide.callluafun 3 4", scene.Log);
        Assert.DoesNotContain("callluafun 3 6", scene.Log);
        guide.RemoveSliderListener(slider);
        Assert.Equal(panel, slider.transform.parent);
        guide.SetLuaFun(4);
        guide.AddInputFiledListener(input, 1, false, input.transform);
        input.text = "abc";
        Assert.Contains("LUA noviceguide.callluafun 4 abc", scene.Log);
        TestScene.Frames(1.2f);
        Assert.Contains("LUA noviceguide.removeinputfiled", scene.Log);
        guide.RemoveInputFiledListerner(input);

        guide.SetLuaFun(5);
        guide.AddBtnListener(btn, 1, "", "", "", 0, 1, false, 0, 10, 10, 0, "", 0, btn.transform);
        TestScene.Frames(0.5f);
        Assert.DoesNotContain("callluafun 5", scene.Log);
        TestScene.Frames(0.7f);
        Assert.Equal(1, TestScene.Count(scene.Log, "LUA noviceguide.callluafun 5"));
        Assert.True(clicks == 1 && scene.Log.Contains("LUA noviceguide.AutoSpicalBtncCallBack"));
        Assert.DoesNotContain("removeslider", scene.Log);

        guide.SetWaitTime(2);
        TestScene.Frames(1.5f);
        Assert.DoesNotContain("BreakGuide", scene.Log);
        TestScene.Frames(1f);
        Assert.Contains("LUA noviceguide.BreakGuide", scene.Log);
        Assert.True(!cover.gameObject.activeSelf && btn.transform.parent == panel);

        guide.SetExitGuideBtnAct(true);
        Button exit = UI.Find("ExitGuide").GetComponent<Button>();
        Assert.Equal("tr_T_7249", exit.transform.Find("Text").GetComponent<Text>().text);
        exit.onClick.Invoke();
        Assert.Contains("LUA noviceguide.exit_warning", scene.Log);
        guide.AddBtnListener(btn, 1, "", "", "", 0, 0, false, 0, 10, 10, 0, "", 0, btn.transform);
        guide.exitguide();
        Assert.True(!cover.gameObject.activeSelf && btn.transform.parent == panel);
        Assert.Contains("LUA noviceguide.exitguide", scene.Log);

        guide.DelayActGuide(1);
        TestScene.Frames(0.2f);
        guide.DelayActGuide(2);
        TestScene.Frames(0.7f);
        Assert.Contains("LUA noviceguide.startActGuide 2", scene.Log);
        Assert.DoesNotContain("startActGuide 1", scene.Log);
    }

    // The newbie city attack: the CityAtk prefab goes onto the city map and CityAtkCtr runs it while
    // the game is in Animate (no pause_check); at its end the game plays again and the guide goes on.
    [Fact]
    public void GuideCityAttackEndsInEndCityAnima()
    {
        using var scene = Scene();
        File.WriteAllText(Path.Combine(Resources.Folder, "CityAtk.prefab"), ": CityAtkCtr");
        Transform map = GameObject.Find("GUIRoot").transform.Find("Canvas/ScrollView/Viewport/Content/Map");
        GameManager gm = scene.GameManager.GetComponent<GameManager>();
        NoviceGuideCtr guide = Guide();
        gm.SetCurGameState((int)GameState.Game_Playing);
        TestScene.Frames(0.1f);
        Assert.Contains("LUA noviceguide.pause_check", scene.Log);
        guide.StartCityAnima();
        Assert.NotNull(map.GetComponentInChildren<CityAtkCtr>());
        Assert.Equal((int)GameState.Game_Animate, gm.GetGameState());
        int checks = TestScene.Count(scene.Log, "pause_check");
        TestScene.Frames(4.5f, 0.25f);
        Assert.Equal(checks, TestScene.Count(scene.Log, "pause_check"));
        Assert.DoesNotContain("LUA noviceguide.ActGuide", scene.Log);
        TestScene.Frames(1f);
        Assert.Equal((int)GameState.Game_Playing, gm.GetGameState());
        Assert.Contains("LUA noviceguide.ActGuide", scene.Log);
        Assert.True(TestScene.Count(scene.Log, "pause_check") > checks);
    }

    // A cutscene under CutsceneRoot plays and, at its end, resumes the guide at the step given, once a
    // play; one from the cutscene bundle is made under the root, plays and is destroyed at its end;
    // a bundle prefab with no Cutscene resumes the guide at once. CutsceneMessage drives the music.
    [Fact]
    public void CutscenesPlayAndResumeTheGuide()
    {
        using var scene = Scene("function play(name, i) LuaFramework.LuaHelper.GetGameManager().CutsceneRoot:playCutscene(name, true, i, true, false) end");
        scene.Bundle("cutscene", ("outro.prefab", ": CinemaDirector.Cutscene LuaFramework.CutsceneMessage"), ("still.prefab", ": UnityEngine.RectTransform"));
        CutsceneManager cm = scene.GameManager.GetComponent<GameManager>().CutsceneRoot;
        CinemaDirector.Cutscene intro = Make<CinemaDirector.Cutscene>(cm.transform, "intro");
        intro.Duration = 1f;
        intro.gameObject.SetActive(false);

        scene.GameManager.GetComponent<LuaManager>().CallFunction("play", "intro", 3);
        Assert.True(intro.gameObject.activeSelf);
        TestScene.Frames(0.8f);
        Assert.DoesNotContain("ActGuide", scene.Log);
        TestScene.Frames(0.4f);
        Assert.Equal(1, TestScene.Count(scene.Log, "LUA noviceguide.ActGuide 3 true false"));
        cm.playCutscene("intro", true, 3, true, false);
        TestScene.Frames(1.2f);
        Assert.Equal(2, TestScene.Count(scene.Log, "LUA noviceguide.ActGuide 3 true false"));
        cm.playCutscene("intro", false);
        Assert.False(intro.gameObject.activeSelf);

        cm.playCutscene("outro", true, 4);
        Until(scene, () => cm.transform.Find("outro") != null);
        Transform outro = cm.transform.Find("outro");
        Assert.True(outro != null && outro.gameObject.activeSelf);
        outro.GetComponent<CinemaDirector.Cutscene>().Duration = 0.5f;
        outro.GetComponent<CutsceneMessage>().DealMessage("playmusic:back_sunniness|playsfx:boom|playvideo:intro.mp4");
        MusicManager music = scene.GameManager.GetComponent<MusicManager>();
        Assert.Equal("back_sunniness", music.strCurMusic);
        Assert.Equal("boom", music.strLastSound);
        outro.GetComponent<CutsceneMessage>().DealMessage("StopMusic");
        Assert.Equal("", music.strCurMusic);
        TestScene.Frames(0.7f);
        Assert.Contains("LUA noviceguide.ActGuide 4 false false", scene.Log);
        Assert.Null(cm.transform.Find("outro"));

        cm.playCutscene("still", true, 5);
        Until(scene, () => cm.transform.Find("still") != null);
        TestScene.Frames(0.1f);
        Assert.Contains("LUA noviceguide.ActGuide 5 false false", scene.Log);
        Assert.NotNull(cm.transform.Find("still"));
    }

    const string BindLua = @"
function H(t) local h = System.Collections.Hashtable() for k, v in pairs(t) do h[k] = type(v) == 'table' and H(v) or v end return h end
panel_bind = rec('panel_bind') panel_bind.n = 3
function panel_bind.GetBindData()
  local rows = {}
  for i = 1, panel_bind.n do rows[i] = { prog = { cur = i, max = 4 }, btn = { param1 = 'r' .. i, state = i < 3 and 'on' or 'off', group_name = 'g' } } end
  local now = LuaFramework.LuaHelper.GetGameManager():GetCurServerTime()
  return H({ title = 'Hello', note = { content = 'n' .. panel_bind.n, hide = panel_bind.n == 3 }, tg = { param1 = 'p', init = true }, tree = { x = 'b' }, rows = rows,
    icon = { ab = 'icons', pic = 'sword' }, fx = { play = true, ab = 'fx', effect = 'glow' }, tm = { startTm = now, endTm = now + (panel_bind.n == 1 and 30 * 86400000 or 2000) } })
end
function update(n) panel_bind.n = n LuaFramework.LuaHelper.GetGameManager():UpdatePanel('panel_bind') end
";

    // Lua's UpdatePanel fills each bound child of the panel by its key: text, hidden text, toggle,
    // tree, image and effect (from their bundles), countdown (calls Lua at its end, not before when
    // 30 days are left); the list makes a row from its template for each data row, each row's
    // children bind and ask for their field (one index string that is not a number is no fault);
    // a click calls Lua with the row's params and sets its group; fewer rows delete the rest.
    [Fact]
    public void UpdatePanelBindsChildrenAndListRows()
    {
        using var scene = Scene(BindLua);
        LuaManager lua = scene.GameManager.GetComponent<LuaManager>();
        Transform panel = Make<UIAttrBindParent>(UI, "MainRoot/panel_bind").transform;
        Text title = Make<Text>(panel, "title"), note = Make<Text>(panel, "note");
        Make<UIBindChild_Text>(panel, "title").key = "title";
        Make<UIBindChild_Text>(panel, "note").key = "note";
        Toggle toggle = Make<Toggle>(panel, "tg");
        UIBindChild_Toggle bt = Make<UIBindChild_Toggle>(panel, "tg");
        bt.key = "tg"; bt.panel = panel; bt.call_back = "cb";
        UIBindChild_TreeCtrl tree = Make<UIBindChild_TreeCtrl>(panel, "tree");
        tree.key = "tree";
        Image ia = Make<Image>(panel, "tree/a"), ib = Make<Image>(panel, "tree/b");
        ia.color = ib.color = Color.black;
        tree.paths.Add(new TreePath { key = "a", path_list = { ia } });
        tree.paths.Add(new TreePath { key = "b", path_list = { ib } });
        Transform list = Make<UIBindChild_List>(panel, "list").transform;
        list.GetComponent<UIBindChild_List>().key = "rows";
        Make<Image>(list, "1/prog");
        Make<UIBindListChild_ImgProg>(list, "1/prog").key = "prog";
        Make<Button>(list, "1/btn");
        UIBindListChild_Button lb = Make<UIBindListChild_Button>(list, "1/btn");
        lb.key = "btn";
        lb.attach.Add(Make<Transform>(list, "1/btn/att").gameObject);
        lb.button_groups.Add(new GroupArray { group_flag = "on", call_back = "cb", panel = panel });
        Image icon = Make<Image>(panel, "icon");
        Make<UIBindChild_Image>(panel, "icon").key = "icon";
        Make<UIBindEffectCtrl>(panel, "fx").key = "fx";
        UIBindChild_TmText tm = Make<UIBindChild_TmText>(panel, "tm");
        tm.key = "tm"; tm.text = Make<Text>(panel, "tm"); tm.panel = panel.gameObject; tm.call_back = "done";
        scene.Bundle("icons", ("sword.png", "png"));
        scene.Bundle("fx", ("glow.prefab", ": UnityEngine.RectTransform"));
        TestScene.Frames(0.1f);

        lua.CallFunction("update", 3);
        Assert.Equal("Hello", title.text);
        Assert.False(note.gameObject.activeSelf);
        Assert.True(toggle.isOn);
        Assert.True(ib.color.r > 0.9f && ia.color.r < 0.5f);
        Assert.Equal(3, list.childCount);
        for (int i = 0; i < 3; i++)
            Assert.Equal((i + 1) / 4f, list.GetChild(i).Find("prog").GetComponent<Image>().fillAmount, 3);
        toggle.isOn = false;
        Assert.Contains("LUA panel_bind.cb p nil nil nil nil false", scene.Log);
        list.GetChild(1).Find("btn").GetComponent<Button>().onClick.Invoke();
        Assert.Contains("LUA panel_bind.cb r2 nil", scene.Log);
        Assert.True(list.GetChild(1).Find("btn/att").gameObject.activeSelf && !list.GetChild(0).Find("btn/att").gameObject.activeSelf);
        list.GetChild(0).Find("btn").GetComponent<Button>().onClick.Invoke();
        Assert.True(!list.GetChild(1).Find("btn/att").gameObject.activeSelf && list.GetChild(0).Find("btn/att").gameObject.activeSelf);
        list.GetChild(2).Find("btn").GetComponent<Button>().onClick.Invoke();
        Assert.DoesNotContain("cb r3", scene.Log);
        Until(scene, () => icon.sprite != null && panel.Find("fx").childCount > 0);
        Assert.Equal("sword", icon.sprite.name);
        Assert.True(panel.Find("fx").GetChild(0).gameObject.activeSelf);
        string left = tm.text.text;
        TestScene.Frames(2.5f);
        Assert.NotEqual(left, tm.text.text);
        Assert.Equal(1, TestScene.Count(scene.Log, "LUA panel_bind.done"));

        lua.CallFunction("update", 1);
        TestScene.Frames(1.5f);
        Assert.Equal(1, TestScene.Count(scene.Log, "LUA panel_bind.done"));
        Assert.True(note.gameObject.activeSelf && note.text == "n1" && toggle.isOn);
        Assert.True(list.GetChild(0).gameObject.activeSelf && !list.GetChild(1).gameObject.activeSelf && !list.GetChild(2).gameObject.activeSelf);

        GameObject x = new GameObject("x");
        foreach (System.Type t in new[] { typeof(UIBindListChild_Button), typeof(UIBindListChild_Image2), typeof(UIBindListChild_Image3), typeof(UIBindListChild_Image4) })
            x.AddComponent(t);
        x.SendMessage("Bind", new object[] { list, list.GetChild(0), "x" });
        Assert.DoesNotContain("IndexOutOfRange", scene.Log);
        UnityEngine.Object.DestroyImmediate(x);
    }

    // A bound list on a SpecialList under a UIScrollRect: rows are made only while the last one is in
    // view or its 100 margin, laid out top-down (topHeight 10, spacing 10); scrolling hides the rows above and below
    // the view and makes the next row as the last one comes in.
    [Fact]
    public void BoundListUnderScrollViewMakesRowsAsTheyComeIntoView()
    {
        using var scene = Scene(@"panel_list = {}
function panel_list.GetBindData() local h, r = System.Collections.Hashtable(), System.Collections.Hashtable()
  for i = 1, 10 do local row, p = System.Collections.Hashtable(), System.Collections.Hashtable() p['cur'] = i p['max'] = 10 row['p'] = p r[i] = row end
  h['rows'] = r return h end");
        Transform panel = Make<UIAttrBindParent>(UI, "MainRoot/panel_list").transform;
        RectTransform view = Make<RectTransform>(panel, "view");
        view.sizeDelta = new Vector2(400, 300);
        RectTransform content = Make<RectTransform>(view, "content");
        content.sizeDelta = new Vector2(400, 0);
        UIScrollRect scr = view.gameObject.AddComponent<UIScrollRect>();
        scr.content = content;
        content.gameObject.AddComponent<SpecialList>();
        content.gameObject.AddComponent<UIBindChild_List>().key = "rows";
        Make<RectTransform>(content, "1").sizeDelta = new Vector2(400, 100);
        Make<Image>(content, "1/p");
        Make<UIBindListChild_ImgProg>(content, "1/p").key = "p";
        TestScene.Frames(0.1f);

        scene.GameManager.GetComponent<GameManager>().UpdatePanel("panel_list");
        // The scroll view puts row i at 10 + 110 i: rows 0..3 begin inside the 300 high view or its
        // 100 margin below, so the fifth is made and no more.
        Assert.Equal(5, content.childCount);
        Assert.Equal(new[] { -70f, -180f, -290f }, new[] { 0, 1, 2 }.Select(i => ((RectTransform)content.GetChild(i)).anchoredPosition.y));
        Assert.Equal(20 + 5 * 110f, content.sizeDelta.y);
        Assert.Equal(0.3f, content.GetChild(2).Find("p").GetComponent<Image>().fillAmount, 3);
        content.anchoredPosition = new Vector2(0, 600);
        scr.ValueChange(Vector2.zero);
        // The view now spans 500..1000 (with its margins): row 9 (at 1000) is the one made past it.
        Assert.Equal(10, content.childCount);
        Assert.Equal(0.8f, content.GetChild(7).Find("p").GetComponent<Image>().fillAmount, 3);
        Assert.True(!content.GetChild(3).gameObject.activeSelf && !content.GetChild(9).gameObject.activeSelf);
        Assert.True(content.GetChild(4).gameObject.activeSelf && content.GetChild(8).gameObject.activeSelf);
        Assert.Equal(-70f - 5 * 110f, ((RectTransform)content.GetChild(5)).anchoredPosition.y);
    }

    // Chat: Lua hands UIChatList its rows (a Lua table keyed 1..n); UIScrollRect1 shows the rows in
    // view through their UiChatMember and tells Lua the view mode; the chat poll calls Lua until
    // cancelled. SpecialList wraps rows of 100 wide children in a 400 wide list. TextList lifts the
    // lines below a removed one into its place, with a line added meanwhile below them, and shrinks
    // when its last line goes.
    [Fact]
    public void ChatRowsWrappedListAndTextList()
    {
        using var scene = Scene(@"function chat_fill(content) local t = {}
  for i = 1, content.childCount do t[i] = { ChildTrans = content:GetChild(i - 1), fHeigth = 100 } end
  UIChatList.SetValue(0) UIChatList.SetTable(t) end");
        Transform panel = Make<Transform>(UI, "MainRoot/panel_chat");
        panel.gameObject.SetActive(false);
        RectTransform view = Make<RectTransform>(panel, "view");
        view.sizeDelta = new Vector2(400, 200);
        RectTransform chat = Make<RectTransform>(view, "content");
        view.gameObject.AddComponent<UIScrollRect1>().content = chat;
        UIChatList chatList = chat.gameObject.AddComponent<UIChatList>();
        for (int i = 0; i < 10; i++)
            Make<UiChatMember>(chat, "r" + i);
        panel.gameObject.SetActive(true);
        chat.sizeDelta = new Vector2(400, 1000);
        System.Func<string> shown = () => string.Concat(Enumerable.Range(0, 10).Select(i => chat.GetChild(i).gameObject.activeSelf ? "1" : "0"));

        scene.GameManager.GetComponent<LuaManager>().CallFunction("chat_fill", chat);
        Assert.Equal("1110000000", shown());
        chat.anchoredPosition = new Vector2(0, 500);
        view.GetComponent<UIScrollRect1>().ValueChange(Vector2.zero);
        Assert.Equal("0000111100", shown());
        Assert.Contains("LUA chat_uilist.SetViewChatMode true", scene.Log);
        chat.anchoredPosition = new Vector2(0, 820);
        view.GetComponent<UIScrollRect1>().ValueChange(Vector2.zero);
        Assert.Contains("LUA chat_uilist.SetViewChatMode false", scene.Log);
        chatList.StartInvoke();
        TestScene.Frames(1f);
        chatList.CancelInvoke();
        int polls = TestScene.Count(scene.Log, "LUA chat_uilist.ReciveChat");
        TestScene.Frames(0.5f);
        Assert.True(polls >= 2 && polls <= 4 && TestScene.Count(scene.Log, "LUA chat_uilist.ReciveChat") == polls);

        RectTransform wrap = Make<RectTransform>(panel, "wrap");
        wrap.sizeDelta = new Vector2(400, 0);
        for (int i = 0; i < 5; i++)
            Make<RectTransform>(wrap, "c" + i).sizeDelta = new Vector2(100, 50);
        SpecialList rows = wrap.gameObject.AddComponent<SpecialList>();
        rows.bRow = true;
        rows.RefreshList(0);
        Assert.Equal(new[] { new Vector2(-140, -35), new Vector2(-30, -35), new Vector2(80, -35), new Vector2(-140, -95), new Vector2(-30, -95) },
            Enumerable.Range(0, 5).Select(i => ((RectTransform)wrap.GetChild(i)).anchoredPosition));
        Assert.Equal(140f, wrap.sizeDelta.y);

        Make<Transform>(panel, "texts/MoveObj");
        TextList list = Make<TextList>(panel, "texts/list");
        TestScene.Frames(0.1f);
        Transform[] lines = new Transform[4];
        System.Action<int> add = i =>
        {
            RectTransform bg = Make<RectTransform>(panel, "bg" + i);
            Make<RectTransform>(bg, "t").sizeDelta = new Vector2(300, 40);
            lines[i] = bg.Find("t");
            list.AddChildByText(bg);
        };
        for (int i = 0; i < 3; i++)
            add(i);
        float[] ys = lines.Take(3).Select(l => l.position.y).ToArray();
        Assert.True(ys[0] > ys[1] && ys[1] > ys[2]);
        float height = ((RectTransform)list.transform).sizeDelta.y;
        list.RemoveChild(lines[0]);
        // A line added during the slide comes under the last one, where the third was.
        add(3);
        TestScene.Frames(0.6f);
        Assert.False(lines[0].gameObject.activeSelf);
        Assert.Equal(ys[0], lines[1].position.y, 2);
        Assert.Equal(ys[1], lines[2].position.y, 2);
        Assert.Equal(ys[2], lines[3].position.y, 2);
        Assert.True(lines[2].parent == list.transform && lines[3].parent == list.transform);
        // Removing the last line shrinks the list by its height and spacing.
        list.RemoveChild(lines[3]);
        Assert.Equal(height - 50f, ((RectTransform)list.transform).sizeDelta.y);
    }

    const string CityLua = @"
buildview = rec('buildview') panel_selflag = rec('panel_selflag') panel_gonggao = rec('panel_gonggao')
panel_progressList = rec('panel_progressList') panel_cityeffect = rec('panel_cityeffect')
for _, n in ipairs({ 'setBuildboard', 'build_click_effects', 'harvest_res_by_buildpos', 'start_city_effects' }) do _G[n] = rec('')[n] end
function getbuildSize() return '200', '100' end
";

    // Building and harvest steps: the city camera goes to the plot, then the frame and finger mark
    // the building (256) or its harvest icon (120 up, 120); a click on the cover or the frame clicks
    // the building in the city (Lua buildview.ClickBuild) or harvests it, and the guide goes on.
    [Fact]
    public void GuideBuildingAndHarvestSteps()
    {
        using var scene = Scene(CityLua);
        NoviceGuideCtr guide = Guide();
        scene.Bundle("buildingupgradeeffect", ("Building.prefab", ""), ("Building_levelup.prefab", ""));
        scene.Bundle("city_root", ("city_root.prefab", "1/Image0: UnityEngine.RectTransform UnityEngine.UI.Image\n2/Image0: UnityEngine.RectTransform UnityEngine.UI.Image"));
        GameManager gm = scene.GameManager.GetComponent<GameManager>();
        CityManager city = scene.GameManager.GetComponent<CityManager>();
        Hashtable Build(double pos) => new Hashtable { ["pos"] = pos, ["id"] = pos, ["build_status"] = 1d, ["build_type"] = 10d, ["level"] = 1d, ["cdtime"] = 0d, ["bonus"] = 0d, ["chest"] = 0d };
        city.SetBuildHash(new Hashtable { [1d] = Build(1), [2d] = Build(2) });
        gm.preCreateCity();
        scene.Run(1f);
        gm.CreateCity();
        scene.Run(1f);
        Transform cover = UI.Find("GuideRoot/GuideCover");
        RectTransform frame = (RectTransform)cover.Find("kuang");

        guide.AddBuildGuideData(1, 1, "", 0.3f, "", "", 0, 0);
        TestScene.Frames(1.4f);
        Assert.False(frame.gameObject.activeSelf);
        TestScene.Frames(0.2f);
        Assert.True(frame.gameObject.activeSelf && cover.Find("Finger").gameObject.activeSelf);
        Assert.Equal(new Vector2(256, 256), frame.sizeDelta);
        cover.GetComponent<Button>().onClick.Invoke();
        Assert.False(frame.gameObject.activeSelf);
        TestScene.Frames(0.3f);
        Assert.Contains("LUA buildview.ClickBuild", scene.Log);
        Assert.DoesNotContain("noviceguide.ActGuide", scene.Log);
        TestScene.Frames(0.3f);
        Assert.Contains("LUA noviceguide.ActGuide", scene.Log);

        guide.AddHarvestGuideData(1, 2);
        TestScene.Frames(1.6f);
        Assert.True(frame.gameObject.activeSelf);
        Assert.Equal(new Vector2(120, 120), frame.sizeDelta);
        Assert.False(cover.GetComponent<Button>().enabled);
        frame.GetComponent<Button>().onClick.Invoke();
        TestScene.Frames(0.3f);
        Assert.Contains("LUA .harvest_res_by_buildpos 2", scene.Log);
        TestScene.Frames(0.5f);
        Assert.Equal(2, TestScene.Count(scene.Log, "LUA noviceguide.ActGuide"));
    }

    // Stuck checks in the city (state 0): every 5 s checkui asks Lua to check the guide, or hides
    // the finger while the cover is up; in Play with recording on, fMaxRecord idle seconds start the
    // guide button's animation, and while guiding the exit button comes back after 10 s.
    [Fact]
    public void GuideIdleWatchdogs()
    {
        using var scene = Scene();
        NoviceGuideCtr guide = Guide();
        GameManager gm = scene.GameManager.GetComponent<GameManager>();
        gm.SetCurGameState((int)GameState.Game_Playing);
        GameObject exit = UI.Find("ExitGuide").gameObject;
        guide.SetMaxRecord(3);
        guide.SetValueToGuideGame(false, true);
        guide.SetCoverObjAct(false);
        guide.SetIsTimeToGuide(true);
        Assert.False(exit.activeSelf);
        TestScene.Frames(1.2f);
        Assert.Equal(1, TestScene.Count(scene.Log, "LUA noviceguide.checkuibytime"));
        guide.ShowConverObjByType(1);
        TestScene.Frames(1.5f);
        Assert.DoesNotContain("startguidebtnanima", scene.Log);
        TestScene.Frames(3.5f, 0.25f);
        Assert.Equal(1, TestScene.Count(scene.Log, "LUA noviceguide.checkuibytime"));
        Assert.Contains("LUA noviceguide.showfingerobj false", scene.Log);
        Assert.Contains("LUA panel_main.startguidebtnanima", scene.Log);
        guide.CancelInvokeFun("checkui");
        guide.SetValueToGuideGame(true, false);
        TestScene.Frames(9.5f, 0.25f);
        Assert.False(exit.activeSelf);
        TestScene.Frames(1f, 0.25f);
        Assert.True(exit.activeSelf);
        Assert.Equal(2, TestScene.Count(scene.Log, "LUA noviceguide.showfingerobj false") + TestScene.Count(scene.Log, "LUA noviceguide.checkuibytime"));
    }
}
