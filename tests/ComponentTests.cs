using System;
using System.Linq;
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Issue 12: buttons, text effects, panel animations and visual effects, each on GameObjects built as
// its prefab would carry it, driven by the frame loop and UI events.
public class ComponentTests
{
    // Every function of these modules prints "LUA name args" to the log.
    const string Modules = @"
function rec(m) return setmetatable({}, { __index = function(_, k) return function(...)
  local t = { m .. '.' .. k } for i = 1, select('#', ...) do t[#t + 1] = tostring((select(i, ...))) end
  print('LUA ' .. table.concat(t, ' ')) end end }) end
noviceguide = rec('noviceguide') panel_shop = rec('panel_shop') onlink = rec('g').onlink
function getStringTranslation(id) if id ~= 'none' then return 'tr_' .. id end end
load_first = { startload = function() end }
";

    static TestScene Scene()
    {
        var scene = new TestScene(("load_first", Modules));
        scene.Run(0.5f);
        return scene;
    }

    static void Frames(float seconds, float dt = 1f / 30f)
    {
        for (float t = 0; t < seconds; t += dt)
            Player.Frame(dt);
    }

    // An inactive object (as a prefab is before it is shown) under parent, with T added; Awake runs on SetActive.
    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        return go.AddComponent<T>();
    }

    static MusicManager Music => AppFacade.Instance.GetManager<MusicManager>("MusicManager");

    static readonly PointerEventData Pointer = new PointerEventData(null);

    // UIButton3: a press sinks the button and its followers and swaps the pressed sprite; the release
    // clicks, plays the up sound and, once the recovery tween ends, logs and hides the guide finger;
    // a release after leaving the button, or a drag of the list that starts on it, logs at once and
    // does not click.
    [Fact]
    public void UIButton3PressMovesFollowersAndReleaseClicksAndLogs()
    {
        using var scene = Scene();
        Transform root = new GameObject("Shop").transform;
        Image icon = Make<Image>("icon", root);
        icon.gameObject.SetActive(true);
        Sprite normal = new Sprite(), pressed = new Sprite();
        icon.sprite = normal;
        icon.transform.localPosition = new Vector3(5, 5, 0);
        UIButton3 btn = Make<UIButton3>("Buy", root);
        btn.followGroup.Add(new Button3GroupArray { obj = icon.gameObject, pressedSprite = pressed, isFollow = true });
        btn.gameObject.SetActive(true);
        int clicks = 0;
        btn.onClick.AddListener(() => clicks++);
        btn.SetBtnSound("down", "up");

        btn.OnPointerDown(Pointer);
        Assert.Same(pressed, icon.sprite);
        Assert.Equal("down", Music.strLastSound);
        Frames(0.2f);
        Assert.Equal(-10f, btn.transform.localPosition.y, 3);
        Assert.Equal(-5f, icon.transform.localPosition.y, 3);
        Assert.Equal(0, clicks);

        int from = scene.Log.Length;
        btn.OnPointerUp(Pointer);
        Assert.Equal(1, clicks);
        Assert.Equal("up", Music.strLastSound);
        Assert.Same(normal, icon.sprite);
        Frames(0.3f);
        string log = scene.Log.Substring(from);
        Assert.Equal(0f, btn.transform.localPosition.y, 3);
        Assert.Equal(5f, icon.transform.localPosition.y, 3);
        Assert.Equal(1, TestScene.Count(log, "LogManager :Buy:Shop/Buy"));
        Assert.Equal(1, TestScene.Count(log, "LUA noviceguide.showfingerobj false"));

        from = scene.Log.Length;
        btn.OnPointerDown(Pointer);
        Frames(0.2f);
        btn.OnPointerExit(Pointer);
        btn.OnPointerUp(Pointer);
        btn.OnPointerDown(Pointer);
        btn.OnPointerUp(new PointerEventData(null) { dragging = true });
        Frames(0.3f);
        Assert.Equal(1, clicks);
        Assert.Equal(2, TestScene.Count(scene.Log.Substring(from), "LogManager :Buy:Shop/Buy"));
        UnityEngine.Object.DestroyImmediate(root.gameObject);
    }

    // UINormalButton drops clicks within a second of the last one; an accepted click logs, hides the
    // finger and plays its sound. UIButton/1/2 play their down and up sounds, set by SetBtnSound.
    [Fact]
    public void NormalButtonGatesClicksAndButtonsPlaySounds()
    {
        using var scene = Scene();
        UINormalButton btn = Make<UINormalButton>("Ok");
        btn.gameObject.SetActive(true);
        int clicks = 0;
        btn.onClick.AddListener(() => clicks++);
        Music.strLastSound = "";
        int from = scene.Log.Length;
        btn.OnPointerClick(Pointer);
        Frames(0.5f);
        btn.OnPointerClick(Pointer);
        Assert.Equal(1, clicks);
        Assert.Equal("btn_dianji", Music.strLastSound);
        Assert.Equal(1, TestScene.Count(scene.Log.Substring(from), "LogManager :Ok:Ok"));
        Assert.Equal(1, TestScene.Count(scene.Log.Substring(from), "LUA noviceguide.showfingerobj false"));
        Frames(0.6f);
        btn.OnPointerClick(Pointer);
        Assert.Equal(2, clicks);

        UIButton b = Make<UIButton1>("b1");
        b.gameObject.SetActive(true);
        b.OnPointerDown(Pointer);
        Assert.Equal("btn_dianji", Music.strLastSound);
        b.SetBtnSound("", "release");
        Music.strLastSound = "";
        b.OnPointerDown(Pointer);
        Assert.Equal("", Music.strLastSound);
        b.OnPointerUp(Pointer);
        Assert.Equal("release", Music.strLastSound);
        UnityEngine.Object.DestroyImmediate(btn.gameObject);
        UnityEngine.Object.DestroyImmediate(b.gameObject);
    }
    // TypeWriteText types a page (a colour run letter by letter in its own tags) after the start delay,
    // moves to the next page on its own and calls back; the first page sizes the back image; with
    // bAuto off, clicks on the box finish the page, then turn it, then call back; an empty script
    // hides the box; the log stays free of exceptions.
    [Fact]
    public void TypeWriteTextTypesPagesAndClicksSkip()
    {
        using var scene = Scene();
        Transform box = new GameObject("Msg").transform;
        Text name = Make<Text>("Text", Make<RectTransform>("name", box).transform);
        Button image = Make<Button>("Image", box);
        Text body = Make<Text>("Body", box);
        TypeWriteText tw = body.gameObject.AddComponent<TypeWriteText>();
        foreach (Transform t in new[] { name.transform.parent, name.transform, image.transform, body.transform })
            t.gameObject.SetActive(true);
        string seen = "";
        int calls = 0;
        tw.SetText("ab<color=#f00>c d</color>e|fg", "npc", 0.2f, 0.01f, null, () => calls++);
        Assert.Equal("npc", name.text);
        for (int i = 0; i < 60 && calls == 0; i++)
        {
            Player.Frame(1f / 30f);
            if (!seen.EndsWith("|" + body.text)) seen += "|" + body.text;
        }
        Assert.Contains("|ab<color=#f00>c</color>|ab<color=#f00>c</color> <color=#f00>d</color>|ab<color=#f00>c</color> <color=#f00>d</color>e|", seen);
        Assert.EndsWith("</color>e|fg", seen);
        Assert.Equal(1, calls);

        RectTransform back = new GameObject("back").AddComponent<RectTransform>();
        tw.SetText("x<color=#0f0>yz</color>|w", "", 0.2f, 0.01f, back, () => calls++, 0.3f, false);
        Assert.Equal(34f, back.sizeDelta.y);
        Frames(0.4f);
        image.onClick.Invoke();
        Assert.Equal("x<color=#0f0>yz</color>", body.text);
        image.onClick.Invoke();
        Frames(0.5f);
        Assert.Equal("w", body.text);
        Assert.Equal(1, calls);
        image.onClick.Invoke();
        Assert.Equal(2, calls);

        // A click while a page types finishes it, and the page then waits for the next click with
        // its completion fired once; a new script while one types replaces it; StopShow stops the
        // typing and StartShow types the page again.
        int done = 0;
        tw.SetText("abcdefgh|ij", "", 0.2f, 0.05f, null, null, 0.3f, true, () => done++);
        Frames(0.4f);
        image.onClick.Invoke();
        Frames(1f);
        Assert.Equal("abcdefgh", body.text);
        Assert.Equal(1, done);
        tw.SetText("abcdefgh", "", 0.2f, 0.05f);
        Frames(0.4f);
        tw.SetText("klmnopqrst", "", 0.2f, 0.05f);
        Frames(1f);
        Assert.Equal("klmnopqrst", body.text);
        tw.SetText("abcdefgh", "", 0.2f, 0.05f);
        Frames(0.4f);
        tw.StopShow();
        string stopped = body.text;
        Assert.NotEqual("abcdefgh", stopped);
        Frames(1f);
        Assert.Equal(stopped, body.text);
        tw.StartShow();
        Frames(1f);
        Assert.Equal("abcdefgh", body.text);

        tw.SetText("");
        Assert.False(box.gameObject.activeSelf);
        Assert.DoesNotContain("Exception", scene.Log);
        UnityEngine.Object.DestroyImmediate(box.gameObject);
        UnityEngine.Object.DestroyImmediate(back.gameObject);
    }

    // UITypeWriterText starts typing delayTime after its text is set, one letter a step with colour
    // runs in tags; preferredHeight measures the whole text; SetTextAllShow finishes at once; a disable
    // before the start holds it until the object is enabled again.
    [Fact]
    public void UITypeWriterTextTypesAfterItsDelay()
    {
        UITypeWriterText t = Make<UITypeWriterText>("tip");
        t.gameObject.SetActive(true);
        t.delayTime = 0.1f;
        t.text = "hi\n<color=#0f0>go</color>";
        Assert.Equal("", t.text);
        Assert.Equal(28f, t.preferredHeight);
        Frames(0.1f);
        Assert.Equal("", t.text);
        Frames(0.1f);
        Assert.False(t.IsShowDone());
        Frames(0.3f);
        Assert.Equal("hi\n<color=#0f0>g</color><color=#0f0>o</color>", t.text);
        Assert.True(t.IsShowDone());
        // A text set while another types replaces it; SetTextAllShow during the typing or its
        // delay keeps the whole text.
        t.text = "abcdefgh";
        Frames(0.2f);
        t.text = "klmnopqrst";
        Frames(0.6f);
        Assert.Equal("klmnopqrst", t.text);
        t.text = "abcdefgh";
        Frames(0.2f);
        t.SetTextAllShow();
        Player.Frame(1f / 30f);
        Assert.Equal("abcdefgh", t.text);
        t.text = "whole text";
        t.SetTextAllShow();
        Frames(0.2f);
        Assert.Equal("whole text", t.text);
        t.text = "later";
        Player.Frame(1f / 30f);
        t.gameObject.SetActive(false);
        t.gameObject.SetActive(true);
        Frames(0.4f);
        Assert.Equal("later", t.text);
        Assert.True(t.IsShowDone());
        UnityEngine.Object.DestroyImmediate(t.gameObject);
    }

    // SuperLinkText underlines its content (underscores as wide as the text) with a button that calls
    // the panel's Lua handler, or a global one without a panel, with the stored parameters;
    // CloseSuperLink hides it. UIAdaptText sizes the rects to the text height plus the offsets.
    // TranslateText puts getStringTranslation's answer into the cutscene text; with no answer it keeps the text.
    [Fact]
    public void LinkAdaptAndTranslatedTexts()
    {
        using var scene = Scene();
        Text content = Make<Text>("content");
        content.text = "abcdefgh";
        SuperLinkText link = Make<SuperLinkText>("link");
        link.content = content;
        link.callback = "onlink";
        link.panel = new GameObject("panel_shop").transform;
        content.gameObject.SetActive(true);
        link.gameObject.SetActive(true);
        link.CreateSuperLink(1, 2, 3);
        Transform line = content.transform.Find("Underline");
        Assert.Equal("________", line.GetComponent<Text>().text);
        line.GetComponent<Button>().onClick.Invoke();
        link.panel = null;
        link.CreateSuperLink(4);
        Assert.Equal(1, content.transform.childCount);
        line.GetComponent<Button>().onClick.Invoke();
        Assert.Contains("LUA panel_shop.onlink 1 2 3 0 0", scene.Log);
        Assert.Contains("LUA g.onlink 4 0 0 0 0", scene.Log);
        link.CloseSuperLink();
        Assert.False(line.gameObject.activeSelf);

        UIAdaptText adapt = content.gameObject.AddComponent<UIAdaptText>();
        RectTransform bg = new GameObject("bg").AddComponent<RectTransform>();
        Assert.Equal(38f, adapt.SetText("one\ntwo", 5, 5, Color.black, bg));
        Assert.Equal(38f, bg.sizeDelta.y);
        Assert.Equal(Color.black, content.color);
        Assert.Equal(0f, link.gameObject.AddComponent<UIAdaptText>().SetText("x", 5, 5, Color.black, bg));

        GameObject cut = new GameObject("cut");
        var ev = cut.AddComponent<CinemaDirector.TextGenerationEvent>();
        ev.textValue = "raw";
        foreach (string id in new[] { "hello", "none" })
        {
            var translate = (MonoBehaviour)cut.AddComponent(typeof(Util).Assembly.GetType("Assets.LuaFramework.TranslateText"));
            translate.GetType().GetField("textID").SetValue(translate, id);
            Player.Frame(1f / 30f);
            Assert.Equal("tr_hello", ev.textValue);
        }
        Assert.DoesNotContain("Exception", scene.Log);
        foreach (GameObject go in new[] { content.gameObject, link.gameObject, bg.gameObject, cut })
            UnityEngine.Object.DestroyImmediate(go);
    }
    // A panel's LuaBehaviour plays its UIAnima1 child by name (scale 0.9 -> 1.05 -> 1, alpha 0 -> 1),
    // Disable hides it (alpha to 0, then inactive at scale 1) and Enable shows it again; UIAnima3
    // fades while its ChildMoveAnima children move in from their offset and back out, and a show
    // during its hide keeps it shown.
    [Fact]
    public void PanelAnimationsShowAndHide()
    {
        using var scene = Scene();
        GameObject panel = new GameObject("panel_shop");
        panel.SetActive(false);
        CanvasGroup group = Make<CanvasGroup>("anim", panel.transform);
        group.gameObject.AddComponent<UIAnima1>();
        group.gameObject.SetActive(true);
        LuaBehaviour lb = panel.AddComponent<LuaBehaviour>();
        panel.SetActive(true);
        Transform anim = group.transform;

        lb.PlayAnima("anim");
        Assert.Equal(0f, group.alpha);
        Assert.Equal(0.9f, anim.localScale.x, 3);
        Frames(0.05f);
        Assert.True(anim.localScale.x > 1.03f);
        Frames(0.3f);
        Assert.Equal(1f, group.alpha);
        Assert.Equal(Vector3.one, anim.localScale);

        lb.Disable();
        Frames(0.2f, 0.1f);
        Assert.True(anim.localScale.y > 1.2f && group.alpha < 0.6f);
        Frames(0.3f, 0.1f);
        Assert.False(anim.gameObject.activeSelf);
        Assert.Equal(Vector3.one, anim.localScale);
        lb.Enable();
        Frames(0.3f);
        Assert.True(anim.gameObject.activeSelf);
        Assert.Equal(1f, group.alpha);
        Assert.Contains("LUA panel_shop.Awake", scene.Log);

        GameObject p3 = new GameObject("p3");
        p3.SetActive(false);
        p3.AddComponent<CanvasGroup>();
        ChildMoveAnima child = Make<ChildMoveAnima>("c", p3.transform);
        child.transform.localPosition = new Vector3(0, 50, 0);
        child.gameObject.SetActive(true);
        UIAnima3 a3 = p3.AddComponent<UIAnima3>();
        a3.PlayAnima();
        Assert.True(p3.activeSelf);
        Assert.Equal(-50f, child.transform.localPosition.y);
        Frames(0.4f);
        Assert.Equal(50f, child.transform.localPosition.y);
        Assert.Equal(1f, p3.GetComponent<CanvasGroup>().alpha);
        a3.HideAnima();
        Frames(0.1f);
        a3.PlayAnima();
        Frames(0.4f);
        Assert.True(p3.activeSelf);
        Assert.Equal(1f, p3.GetComponent<CanvasGroup>().alpha);
        a3.HideAnima();
        Frames(0.4f);
        Assert.Equal(-50f, child.transform.localPosition.y);
        Assert.False(p3.activeSelf);
        UnityEngine.Object.DestroyImmediate(panel);
        UnityEngine.Object.DestroyImmediate(p3);
    }

    // UIAnima2 drops its three buttons and their pictures from (-10, 100) to the buttons' places while
    // fading in, and on hide lifts them back and goes inactive once faded out.
    [Fact]
    public void UIAnima2DropsButtonsIn()
    {
        using var scene = Scene();
        GameObject p = new GameObject("p2");
        p.SetActive(false);
        p.AddComponent<CanvasGroup>();
        Transform row = new GameObject("3").transform;
        row.SetParent(p.transform, false);
        for (int i = 1; i <= 3; i++)
        {
            new GameObject("Button3" + i).transform.SetParent(row, false);
            row.Find("Button3" + i).localPosition = new Vector3(100 * i, 0, 0);
            new GameObject("pic_Button3" + i).transform.SetParent(row, false);
        }
        UIAnima2 a2 = p.AddComponent<UIAnima2>();
        a2.PlayAnima();
        Assert.Equal(new Vector3(-10, 100, 0), row.Find("pic_Button32").localPosition);
        Frames(0.7f);
        Assert.Equal(new Vector3(200, 0, 0), row.Find("Button32").localPosition);
        Assert.Equal(new Vector3(300, 0, 0), row.Find("pic_Button33").localPosition);
        Assert.Equal(1f, p.GetComponent<CanvasGroup>().alpha);
        a2.HideAnima();
        Frames(0.1f);
        Assert.Equal(new Vector3(-10, 100, 0), row.Find("Button31").localPosition);
        Frames(0.2f);
        Assert.False(p.activeSelf);
        UnityEngine.Object.DestroyImmediate(p);
    }

    // UIChildChangeCtr moves each UIChildChangeParent's listed children under their new parent and
    // back to the holder at their recorded places; a second ResumeParent does nothing.
    // StopAnimWhenAnimOver stops its Animator once the state has played through.
    [Fact]
    public void ChildrenChangeParentAndAnimatorStops()
    {
        GameObject root = new GameObject("root");
        Transform other = new GameObject("other").transform;
        other.localPosition = new Vector3(7, 0, 0);
        UIChildChangeParent holder = new GameObject("holder").AddComponent<UIChildChangeParent>();
        holder.transform.SetParent(root.transform, false);
        Transform a = new GameObject("a").transform;
        a.SetParent(holder.transform, false);
        a.localPosition = new Vector3(1, 2, 0);
        holder.ChildData.Add(new UIChildChangeParent.ChangeData { NowParent = other });
        holder.ChildData[0].ChildTrans.Add(a);
        UIChildChangeCtr ctr = root.AddComponent<UIChildChangeCtr>();
        ctr.StartChangeParent();
        Assert.Same(other, a.parent);
        Assert.Equal(new Vector3(-6, 2, 0), a.localPosition);
        ctr.ResumeParent();
        Assert.Same(holder.transform, a.parent);
        Assert.Equal(new Vector3(1, 2, 0), a.localPosition);
        a.SetParent(other);
        ctr.ResumeParent();
        Assert.Same(other, a.parent);

        Animator animator = root.AddComponent<Animator>();
        root.AddComponent<StopAnimWhenAnimOver>();
        Frames(0.5f);
        Assert.InRange(animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 0.4f, 0.6f);
        Frames(1.5f);
        Assert.InRange(animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 1f, 1.05f);
        UnityEngine.Object.DestroyImmediate(root);
        UnityEngine.Object.DestroyImmediate(other.gameObject);
    }
    // UIBindEffectCtrl loads its effect from the bundle named by UpdateData under itself, shows and
    // hides it by "play", destroys it when idle past destroy_delay_sec, and with no delay keeps it only
    // while the phone level reaches lowest_level.
    [Fact]
    public void UIBindEffectCtrlLoadsPlaysAndFreesItsEffect()
    {
        using var scene = Scene();
        scene.Bundle("fx", ("fire.prefab", ""));
        UIBindEffectCtrl slot = Make<UIBindEffectCtrl>("slot");
        slot.destroy_delay_sec = 1f;
        slot.gameObject.SetActive(true);
        var data = new System.Collections.Hashtable { { "play", true }, { "ab", "FX" }, { "effect", "fire" }, { "uiname", "fire_ui" } };
        slot.SendMessage("UpdateData", data);
        for (int i = 0; i < 50 && slot.transform.childCount == 0; i++)
            scene.Run(0.1f);
        Transform fx = slot.transform.Find("fire_ui");
        Assert.True(fx.gameObject.activeSelf);
        data["play"] = false;
        slot.SendMessage("UpdateData", data);
        Assert.False(fx.gameObject.activeSelf);
        data["play"] = true;
        slot.SendMessage("UpdateData", data);
        Assert.True(fx.gameObject.activeSelf);
        Frames(1.2f);
        Assert.Equal(0, slot.transform.childCount);

        GameManager gm = AppFacade.Instance.GetManager<GameManager>("GameManager");
        gm.SetOptimize(true);
        gm.SetPhoneLevel(1);
        slot.destroy_delay_sec = 0f;
        slot.lowest_level = Phone_Performance_Level.LEVEL_2048M;
        slot.SendMessage("UpdateData", data);
        scene.Run(0.3f);
        Assert.Equal(0, slot.transform.childCount);
        gm.SetPhoneLevel(3);
        for (int i = 0; i < 50 && slot.transform.childCount == 0; i++)
            scene.Run(0.1f);
        Assert.True(slot.transform.Find("fire_ui").gameObject.activeSelf);
        gm.SetPhoneLevel(1);
        Frames(0.1f);
        Assert.Equal(0, slot.transform.childCount);
        gm.SetOptimize(false);
        UnityEngine.Object.DestroyImmediate(slot.gameObject);
    }

    // The first object of shown that is active after each frame ("-" for none), repeats dropped;
    // hold runs after the first frame (to put off the next cycle of an effect that started at once).
    static string Trace(float seconds, float dt, Action hold, params GameObject[] shown)
    {
        string seen = "";
        for (float t = 0; t < seconds; t += dt)
        {
            Player.Frame(dt);
            if (t == 0) hold?.Invoke();
            int i = Array.FindIndex(shown, e => e.activeSelf);
            string mark = i < 0 ? "-" : (i + 1).ToString();
            if (!seen.EndsWith(mark))
                seen += mark;
        }
        return seen;
    }

    // The timed effects on their coroutines: AttackAn shows ef1..ef4 half a second each then hides
    // them; Buildeffect shows its four children one by one with hidden pauses between; GoverShow shows
    // its object for two seconds after 5-10 s; oldGScript hides its effect after 2 s for 2 s.
    [Fact]
    public void TimedEffectsCycleOnTheFrameLoop()
    {
        Player.Frame(0.1f);
        GameObject go = new GameObject("attack");
        AttackAn an = go.AddComponent<AttackAn>();
        GameObject[] efs = Enumerable.Range(1, 4).Select(i => new GameObject("ef" + i)).ToArray();
        (an.ef1, an.ef2, an.ef3, an.ef4, an.delay) = (efs[0], efs[1], efs[2], efs[3], 0.05f);
        Assert.StartsWith("1234-", Trace(3f, 1f / 30f, () => an.delay = 300f, efs));
        UnityEngine.Object.DestroyImmediate(an);

        Buildeffect build = Make<Buildeffect>("build");
        foreach (GameObject e in efs)
            e.transform.SetParent(build.transform);
        build.delay = 0.05f;
        build.gameObject.SetActive(true);
        Assert.Equal("-1-2-3-4-", Trace(95f, 0.1f, () => build.delay = 300f, efs));

        GoverShow gover = go.AddComponent<GoverShow>();
        gover.govershowe = efs[0];
        gover.delay = 0.05f;
        string seen = Trace(4.9f, 0.1f, () => gover.delay = 300f, efs[0]);
        Assert.Equal("-", seen);
        Assert.Equal("-1-", Trace(7.2f, 0.1f, null, efs[0]));

        oldGScript old = go.AddComponent<oldGScript>();
        old.Effect = efs[1];
        efs[1].SetActive(true);
        old.delay = 0.05f;
        Assert.Equal("1-1", Trace(4.5f, 0.1f, () => old.delay = 300f, efs[1]));
        UnityEngine.Object.DestroyImmediate(go);
        UnityEngine.Object.DestroyImmediate(build.gameObject);
    }

    // Path_itween jumps up by moveLen (with its text) after a random wait and bounces back; movefrom's
    // man walks to pos then hands over to "other", its car shows the effect and stays, its runner hides.
    [Fact]
    public void TweenedEffectsMoveAndHandOver()
    {
        Path_itween jump = Make<Path_itween>("jump");
        jump.transform.localPosition = new Vector3(0, 5, 0);
        jump.text = new GameObject("label");
        (jump.delay, jump.moveLen) = (0.05f, 20f);
        jump.gameObject.SetActive(true);
        float top = 0;
        for (int i = 0; i < 65; i++)
        {
            Player.Frame(0.1f);
            jump.delay = 100f;
            top = Math.Max(top, jump.transform.localPosition.y);
        }
        Assert.Equal(25f, top);
        Assert.Equal(5f, jump.transform.localPosition.y);
        Assert.Equal(5f, jump.text.transform.localPosition.y);

        GameObject other = new GameObject("other"), effect = new GameObject("effect");
        other.SetActive(false);
        effect.SetActive(false);
        movefrom man = Make<movefrom>("man"), car = Make<movefrom>("car"), run = Make<movefrom>("run");
        (man.man, man.time, man.pos, man.other) = (true, 1f, new Vector3(10, 0, 0), other);
        (car.car, car.pos, car.effect) = (true, new Vector3(0, 10, 0), effect);
        run.run = true;
        foreach (movefrom m in new[] { man, car, run })
            m.gameObject.SetActive(true);
        Frames(1.1f, 0.1f);
        Assert.Equal(new Vector3(10, 0, 0), man.transform.localPosition);
        Assert.True(other.activeSelf);
        Assert.False(man.gameObject.activeSelf);
        Assert.False(effect.activeSelf);
        Frames(7f, 0.1f);
        Assert.Equal(new Vector3(0, 10, 0), car.transform.localPosition);
        Assert.True(effect.activeSelf && car.gameObject.activeSelf);
        Assert.False(run.gameObject.activeSelf);
        foreach (GameObject g in new[] { jump.gameObject, jump.text, other, effect, man.gameObject, car.gameObject, run.gameObject })
            UnityEngine.Object.DestroyImmediate(g);
    }

    // The material effects keep their values on the material: UVoffset scrolls _MainTex by its speed,
    // SetAlphaToShader copies the image alpha to _Alpha, testmask eases _MaskLayer's offset to 1 and
    // back, test offsets Culling by half. UIdepth sets the canvas or renderer order; BlurBG removes
    // its object; PlaneRender builds its diamond grid with a marker per vertex under "Player".
    [Fact]
    public void MaterialAndRenderEffects()
    {
        using var scene = Scene();
        GameObject go = new GameObject("fx");
        go.SetActive(false);
        Renderer rend = go.AddComponent<Renderer>();
        rend.material = new Material(Shader.Find("x"));
        go.AddComponent<UVoffset>().scrollSpeed_V = 0.25f;
        Image img = go.AddComponent<Image>();
        img.material = new Material(Shader.Find("x"));
        img.color = new Color(1, 1, 1, 0.3f);
        go.AddComponent<SetAlphaToShader>();
        go.AddComponent<testmask>();
        go.AddComponent<test>();
        go.AddComponent<UIdepth>().order = 7;
        go.SetActive(true);
        Frames(1f, 0.1f);
        Assert.Equal(new Vector2(0.5f, 0.25f), rend.material.GetTextureOffset("_MainTex"));
        Assert.Equal(0.3f, img.material.GetFloat("_Alpha"));
        Assert.Equal(new Vector2(0, 0.5f), img.material.GetTextureOffset("Culling"));
        Assert.True(go.GetComponent<Canvas>().overrideSorting);
        Assert.Equal(7, go.GetComponent<Canvas>().sortingOrder);
        float rise = img.material.GetTextureOffset("_MaskLayer").y;
        Assert.InRange(rise, 0.5f, 0.7f);
        var ys = Enumerable.Range(0, 60).Select(_ => { Player.Frame(0.1f); return img.material.GetTextureOffset("_MaskLayer").y; }).ToList();
        Assert.True(ys.IndexOf(1f) > 0 && ys.IndexOf(0f) > ys.IndexOf(1f));

        GameObject world = new GameObject("world");
        UIdepth depth = world.AddComponent<UIdepth>();
        (depth.isUI, depth.order) = (false, 3);
        Renderer r = new GameObject("r").AddComponent<Renderer>();
        r.transform.SetParent(world.transform);
        world.AddComponent<BlurBG>();
        Player.Frame(0.1f);
        Assert.Equal(3, r.sortingOrder);
        Assert.True(world == null);

        GameObject player = GameObject.FindWithTag("Player");
        GameObject plane = new GameObject("plane");
        plane.SetActive(false);
        PlaneRender pr = plane.AddComponent<PlaneRender>();
        pr.vUV = Enumerable.Range(0, 6).Select(i => new Vector2(i, 0)).ToArray();
        plane.SetActive(true);
        Mesh mesh = plane.GetComponent<MeshFilter>().mesh;
        Assert.Equal(1296, mesh.vertices.Length);
        Assert.Equal(new Vector3(-216, 0, 640), mesh.vertices[0]);
        Assert.Equal(new Vector2(5, 0), mesh.uv[1295]);
        Assert.Equal(1296, player.transform.childCount);
        pr.ResetPic = true;
        Player.Frame(0.1f);
        Assert.False(pr.ResetPic);
        Player.Frame(0.1f);
        Assert.Equal(1296, player.transform.childCount);
        foreach (GameObject g in new[] { go, plane })
            UnityEngine.Object.DestroyImmediate(g);
    }

    // particlleIsShow hides its effect and, from 20 s on, shows it while no panel is open.
    // ParticleScalerInGame scales its particles by the map zoom times its own scale.
    [Fact]
    public void ParticlesFollowTheGameStateAndMapZoom()
    {
        using var scene = Scene();
        GameObject fx = new GameObject("fx");
        particlleIsShow show = Make<particlleIsShow>("show");
        show.Effect = fx;
        show.gameObject.SetActive(true);
        Frames(19.5f, 0.1f);
        Assert.False(fx.activeSelf);
        Frames(1f, 0.1f);
        Assert.True(fx.activeSelf);

        ScrollView4Map map = GameObject.Find("GUIRoot").transform.Find("Canvas3/ScrollView").GetComponent<ScrollView4Map>();
        GameObject root = new GameObject("scaler");
        root.SetActive(false);
        ParticleSystem ps = new GameObject("ps").AddComponent<ParticleSystem>();
        ps.transform.SetParent(root.transform);
        (ps.startSize, ps.startSpeed, ps.gravityModifier) = (2f, 4f, 1f);
        ParticleScalerInGame scaler = root.AddComponent<ParticleScalerInGame>();
        root.SetActive(true);
        scaler.SetScale(0.5f);
        Assert.Equal(1f, ps.startSize);
        map.content.localScale = new Vector3(3, 3, 1);
        Player.Frame(0.1f);
        Assert.Equal(3f, ps.startSize);
        Assert.Equal(6f, ps.startSpeed);
        Assert.Equal(new Vector3(1.5f, 1.5f, 1.5f), ps.transform.localScale);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), root.transform.localScale);
        foreach (GameObject g in new[] { fx, show.gameObject, root })
            UnityEngine.Object.DestroyImmediate(g);
    }
}
