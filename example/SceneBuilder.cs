// Plays the host's part: builds the table scene that Unity would load, from the real components.
using UnityEngine;

/// <summary>
/// Build assembles the whole scene in one pass, wiring each component's public fields to freshly
/// made child objects before any of them starts. The helpers before Build only create, name and
/// connect objects.
/// </summary>
public static class SceneBuilder
{
    // The tutorial's tips, in UIFrmTeach.strTips order.
    static readonly string[] teachTips = {
        "欢迎来到二人麻将！点击继续。",
        "这是本局的癞子牌，它可以当作任何牌使用。",
        "摸到花牌会自动补花。",
        "这张癞子牌可以帮你凑成顺子。",
        "请打出一张风牌。",
        "点击听牌按钮，选择要打出的牌。",
        "把鼠标移到手牌上，可以看到能胡的牌。",
        "对方也听牌了，点击这里查看对方能胡的牌。",
        "点击加倍，胡牌时番数翻倍。",
        "再次加倍。",
        "点击胡牌！",
        "教学结束，祝你好运！",
    };

    /// <summary>
    /// A null parent leaves the new object at the scene root, which is how the singletons and the
    /// table get roots of their own.
    /// </summary>
    static Transform node(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.parent = parent;
        return go.transform;
    }

    /// <summary>
    /// Each call makes a new named object for the component, so every wired field points at its own
    /// child object.
    /// </summary>
    static T add<T>(string name, Transform parent) where T : Component
    {
        return node(name, parent).gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Names are the prefix plus the index: nodes("seat", 4, t) makes seat0 to seat3 under t.
    /// </summary>
    static Transform[] nodes(string prefix, int count, Transform parent)
    {
        Transform[] ret = new Transform[count];
        for (int i = 0; i < count; i++)
            ret[i] = node(prefix + i, parent);
        return ret;
    }

    static Animation anim(GameObject go, params string[] clips)
    {
        Animation a = go.AddComponent<Animation>();
        foreach (string c in clips)
        {
            // The clips are empty and carry only a name, which is enough for code that plays a
            // clip by name.
            AnimationClip clip = new AnimationClip();
            clip.name = c;
            a.AddClip(clip, c);
            // The first clip is the default one, which Play() plays.
            if (a.clip == null)
                a.clip = clip;
        }
        return a;
    }

    // NGUI's button message: the trigger on the button sends the function name to the target.
    static void message(Transform button, UIButtonMessage.Trigger trigger, Component target, string function)
    {
        // Each call adds its own UIButtonMessage, so hover leaves two on the button, one per
        // trigger, beside any click one.
        UIButtonMessage m = button.gameObject.AddComponent<UIButtonMessage>();
        m.trigger = trigger;
        m.target = target.gameObject;
        m.functionName = function;
    }

    static void click(Transform button, Component target, string function)
    {
        message(button, UIButtonMessage.Trigger.OnClick, target, function);
    }

    static void hover(Transform button, Component target, string over, string off)
    {
        message(button, UIButtonMessage.Trigger.OnMouseOver, target, over);
        message(button, UIButtonMessage.Trigger.OnMouseOut, target, off);
    }

    static Majiang tile(GameObject prefab, Transform parent)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        // Every clone is renamed mj, so sibling tiles read as mj, mj[1] and so on in Host paths.
        go.name = "mj";
        go.transform.parent = parent;
        return go.GetComponent<Majiang>();
    }

    // Builds the scene; the objects start in creation order, so the singletons come first.
    public static void Build()
    {
        Transform prefabs = node("Prefabs", null);
        // The templates live under this inactive root, so they take no part in play and Host's
        // look skips them. The clones made by tile are reparented under active objects.
        prefabs.gameObject.SetActive(false);

        // The tile: face renderer, glow, mesh, clips and a collider.
        GameObject pai = node("mj", prefabs).gameObject;
        Majiang mj = pai.AddComponent<Majiang>();
        mj.PaiRender = add<Renderer>("face", pai.transform);
        mj.PaiRender.sharedMaterial = new Material(Shader.Find("Bumped Diffuse"));
        mj.Shaoguang = node("shaoguang", pai.transform).gameObject;
        mj.currMesh = pai.AddComponent<MeshFilter>();
        pai.AddComponent<Animation>();
        pai.AddComponent<Collider>();

        GameObject[] uiEffects = new GameObject[3];
        Transform jiab = node("JiaB", prefabs);
        add<UILabel>("shuzi", node("jiabei", jiab));
        // The slots follow the UIeffectType values cast to int, not the order in which the nodes
        // are made.
        uiEffects[(int)UIeffectType.JiaB] = jiab.gameObject;
        uiEffects[(int)UIeffectType.TingP] = node("TingP", prefabs).gameObject;
        uiEffects[(int)UIeffectType.LongW] = node("LongW", prefabs).gameObject;

        anim(add<MJAniRes>("MJAniRes", null).gameObject, MJAniRes.mjIdleAni, MJAniRes.mjStandAni, MJAniRes.mjStandAni1,
            MJAniRes.mjTurnOverAni, MJAniRes.mjNextAni, MJAniRes.mjMoveToAni, MJAniRes.mjMoveUpAni,
            MJAniRes.mjStandBigAni, MJAniRes.mjDaopai, MJAniRes.mjTingpai);
        ChangeCol col = add<ChangeCol>("ChangeCol", null);
        col.AllMesh = new Mesh[4];
        for (int i = 0; i < 4; i++)
        {
            col.AllMesh[i] = new Mesh();
            col.AllMesh[i].name = "back" + i;
        }

        SoundHelper sound = add<SoundHelper>("SoundHelper", null);
        // Fifteen sources, each named after SoundType cast from its index, so sound.targets[i] is
        // the source named for SoundType value i.
        sound.targets = new AudioSource[15];
        for (int i = 0; i < sound.targets.Length; i++)
            sound.targets[i] = add<AudioSource>(((SoundType)i).ToString(), sound.transform);

        // Cameras: the table's (win clip, shadow shader) and the hall UI's.
        Camera main = add<Camera>("Main Camera", null);
        // These clip names match CameraAni.PlayHuAnim, which plays huAni followed by the winner
        // index 0 or 1.
        anim(main.gameObject, "huAni0", "huAni1");
        main.gameObject.AddComponent<CameraAni>();
        cameraYingzi yingzi = add<cameraYingzi>("cameraYingzi", null);
        yingzi.currC = yingzi.gameObject.AddComponent<Camera>();
        yingzi.shader = Shader.Find("Yingzi");
        add<Camera>("HallUICamera", null).gameObject.AddComponent<UIHall>();

        EffectHelper effect = add<EffectHelper>("EffectHelper", null);
        effect.Effects = new GameObject[3];
        foreach (string e in new string[] { "Huang", "Fangpao", "Zimo" })
            effect.Effects[(int)System.Enum.Parse(typeof(EffectNameIndex), e)] = node("eff" + e, prefabs).gameObject;
        effect.OperEffect = node("effOper", prefabs).gameObject;
        // Two points, one for each player index, for EffectHelper's call effects.
        effect.OperPoint = nodes("operPoint", 2, effect.transform);
        effect.CurrDachu = node("currDachu", effect.transform).gameObject;

        Saizi saizi = add<Saizi>("Saizi", null);
        saizi.Dice = nodes("dice", 2, saizi.transform);

        // The table and its tile areas.
        GameObject table = node("GameRun", null).gameObject;
        anim(table, "DeskAni1");
        // All five tile areas clone the same tile template, and each gets two key points named
        // after its type, such as DeskPai0 and DeskPai1.
        foreach (PaiArr arr in new PaiArr[] { table.AddComponent<DeskPai>(), table.AddComponent<HandsPai>(),
            table.AddComponent<DachuPai>(), table.AddComponent<CpgPai>(), table.AddComponent<BuhuaPai>() })
        {
            arr.PrefPai = pai;
            arr.KeyPoint = nodes(arr.GetType().Name, 2, table.transform);
        }
        // DachuPai alone gets a second pair of points, DachuPoint0 and DachuPoint1, besides its
        // key points.
        table.GetComponent<DachuPai>().DachuPoint = nodes("DachuPoint", 2, table.transform);
        GameRun run = table.AddComponent<GameRun>();
        run.deskMian = new Material(Shader.Find("Diffuse"));

        // The UI.
        Transform ui = node("UI", null);
        DeskShowOper show = add<DeskShowOper>("DeskShowOper", ui);
        show.transSeat = nodes("seat", 4, show.transform);
        show.colorBar = nodes("colorBar", 2, show.transform);
        foreach (Transform bar in show.colorBar)
            anim(bar.gameObject, "currOperAni");
        // Each of the two number rectangles gets a material instance of its own.
        show.num_rect = new Renderer[] { add<Renderer>("num_rect0", show.transform), add<Renderer>("num_rect1", show.transform) };
        foreach (Renderer r in show.num_rect)
            r.sharedMaterial = new Material(Shader.Find("Unlit"));

        UIDaojishi daojishi = add<UIDaojishi>("UIDaojishi", ui);
        daojishi.cover = add<UIFilledSprite>("cover", daojishi.transform);
        daojishi.zi = add<UILabel>("zi", daojishi.transform);
        anim(daojishi.zi.gameObject, "ziAni");

        UIMainOper mainOper = add<UIMainOper>("UIMainOper", ui);
        // Each button is named btn plus the word and calls the handler built from it; for example,
        // btnReady calls sm_Ready_Click on UIMainOper.
        foreach (string b in new string[] { "Begin", "Ready", "Leave", "UnAuto" })
            click(add<UIImageButton>("btn" + b, mainOper.transform).transform, mainOper, "sm_" + b + "_Click");

        UIOperHelper oper = add<UIOperHelper>("UIOperHelper", ui);
        oper.OperBtns = new Transform[8];
        // The first seven entries line up by index with opers below. The eighth, operSelect, gets
        // no click and instead holds the selectable tiles.
        string[] btns = { "btnChi", "btnPeng", "btnGang", "btnHu", "btnBei", "btnTing", "btnGuo", "operSelect" };
        for (int i = 0; i < btns.Length; i++)
            oper.OperBtns[i] = add<UISprite>(btns[i], oper.transform).transform;
        string[] opers = { "chi", "peng", "gang", "hu", "bei", "ting", "guo" };
        for (int i = 0; i < opers.Length; i++)
        {
            click(oper.OperBtns[i], oper, "sm_" + opers[i] + "_click");
            // Indexes 0, 1, 2 and 5 are chi, peng, gang and ting, the only buttons with hover
            // handlers; hu, bei and guo have none.
            if (i < 3 || i == 5)
                hover(oper.OperBtns[i], oper, "sm_" + opers[i] + "_MouseIn", "sm_Btn_MouseOut");
        }
        for (int i = 0; i < 12; i++)
            tile(pai, oper.OperBtns[7]).uiEventsEnable = true;
        add<UISprite>("back1", oper.OperBtns[7]);
        add<UISprite>("back2", oper.OperBtns[7]);
        oper.TingpaiBtns = nodes("tingpai", 4, oper.transform);
        // The ready indicators show the waits while hovered.
        hover(oper.TingpaiBtns[0], oper, "tingmousein", "tingmouseout");
        hover(oper.TingpaiBtns[1], oper, "tingmousein", "tingmouseout");
        // Only indicators 2 and 3 hold tiles: 34 pairs of tile and count label each, followed by
        // two back sprites. Indicators 0 and 1 serve only as hover targets.
        for (int t = 2; t < 4; t++)
        {
            // Every tile could be a wait when laizi are held.
            for (int i = 0; i < 34; i++)
            {
                tile(pai, oper.TingpaiBtns[t]);
                add<UILabel>("count", oper.TingpaiBtns[t]);
            }
            add<UISprite>("back1", oper.TingpaiBtns[t]);
            add<UISprite>("back2", oper.TingpaiBtns[t]);
        }
        oper.zhaHuAni = add<UILabel>("zhaHuAni", oper.transform);

        HuOpt hu = add<HuOpt>("HuOpt", ui);
        hu.butt = new Transform[] { add<UISprite>("btnHu", hu.transform).transform,
            add<UISprite>("btnBei", hu.transform).transform, add<UISprite>("btnBei2", hu.transform).transform };
        // btnBei2 shows beside btnHu once no doubling is left, and passes.
        string[] huClicks = { "sm_hu_click", "sm_bei_click", "sm_guo_click" };
        // All three HuOpt buttons send to UIOperHelper rather than to HuOpt, reusing its hu, bei
        // and guo handlers.
        for (int i = 0; i < 3; i++)
            click(hu.butt[i], oper, huClicks[i]);
        hu.Label = new UILabel[5];
        for (int i = 0; i < 5; i++)
            hu.Label[i] = add<UILabel>("Label" + i, hu.transform);
        hu.back = new Transform[] { add<UISprite>("back", hu.transform).transform };

        UIUserInfo info = add<UIUserInfo>("UIUserInfo", ui);
        for (int i = 0; i < 2; i++)
        {
            Transform user = node("user" + i, info.transform);
            // The collider brings these areas under Host.Run's collider check: disabling it makes
            // press and hover on the area do nothing.
            user.gameObject.AddComponent<Collider>();
            hover(user, info, "sm_mousein_user" + i, "sm_mouseout_user" + i);
            click(user, info, "sm_click_user");
            add<UILabel>("name", user);
            add<UISprite>("back", user);
            // frm0 and frm1 hold the info window's labels and sprites; only user0 and user1 carry
            // a collider and handlers.
            Transform frm = node("frm" + i, info.transform);
            foreach (string l in new string[] { "lbid", "lbName", "lbCoin", "lbQuan" })
                add<UILabel>(l, frm);
            foreach (string s in new string[] { "headimg", "lvimg", "lvico0", "lvico1", "lvico2", "lvico3", "lvico4" })
                add<UISprite>(s, frm);
        }

        UILaizi laizi = add<UILaizi>("UILaizi", ui);
        add<UILabel>("lbJiabei", laizi.transform);
        // Renamed so that the laizi tile shown here has a path of its own instead of mj.
        tile(pai, laizi.transform).name = "mjLaizi";
        add<UILabel>("lbRoomName", laizi.transform);
        add<UISprite>("imgAni", laizi.transform);

        add<UILabel>("lbTip", add<UIFrmTips>("UIFrmTips", ui).transform);

        UIFrmTeach teach = add<UIFrmTeach>("UIFrmTeach", ui);
        teach.lbShowMessage = add<UILabel>("lbShowMessage", teach.transform);
        teach.btnNext = add<UIImageButton>("btnNext", teach.transform);
        click(teach.btnNext.transform, teach, "sm_next_click");
        teach.flgCurrSelect = node("flgCurrSelect", teach.transform);
        teach.strTips = teachTips;

        UIeffectHelper uiEffect = add<UIeffectHelper>("UIeffectHelper", ui);
        uiEffect.uieffectobject = uiEffects;

        // ChatBoxex's Awake reads its boxes: wired while asleep, then woken.
        GameObject chatGo = node("ChatBoxex", ui).gameObject;
        chatGo.SetActive(false);
        ChatBoxex chat = chatGo.AddComponent<ChatBoxex>();
        chat.ChatBox = new UIGameTip[2];
        for (int i = 0; i < 2; i++)
        {
            chat.ChatBox[i] = add<UIGameTip>("chat" + i, chat.transform);
            chat.ChatBox[i].lbMsg = add<UILabel>("lbMsg", chat.ChatBox[i].transform);
            // Each box is switched off before the parent wakes, so the boxes start hidden.
            chat.ChatBox[i].gameObject.SetActive(false);
        }
        chatGo.SetActive(true);
        add<UISysTime>("UISysTime", ui).gameObject.AddComponent<UILabel>();

        // The settlement panel.
        UISuanfen sf = node("UISuanfen", ui).gameObject.AddComponent<UISuanfen>();
        sf.gameObject.AddComponent<UIPanel>();
        sf.gameObject.AddComponent<UITweener>();
        string[] areas = { "HandPai", "CpgPai", "Buhuapai" };
        // Tile counts for each area, parallel to areas: 14 hand, 16 melded and 8 flower tiles.
        int[] counts = { 14, 16, 8 };
        for (int a = 0; a < 3; a++)
        {
            Transform area = node(areas[a], sf.transform);
            for (int i = 0; i < counts[a]; i++)
                tile(pai, area);
        }
        add<UILabel>("caifu", sf.transform);
        Transform suser = node("user", sf.transform);
        add<UILabel>("lbname", suser);
        add<UILabel>("lbjifen", suser);
        Transform jiben = node("jibenfanshu", suser);
        for (int i = 0; i < 3; i++)
            add<UILabel>("jibenfanshu" + i, jiben);
        add<UISlicedSprite>("dafei", suser);
        add<UILabel>("lbdefen", suser);
        // Twenty-one score rows, uiFen0 to uiFen20, each with its own clip and two labels.
        for (int i = 0; i < 21; i++)
        {
            Transform fen = node("uiFen" + i, suser);
            anim(fen.gameObject, "uiSuanfen");
            add<UILabel>("Label0", fen);
            add<UILabel>("Label1", fen);
        }
        sf.btnClose = add<UIImageButton>("btnClose", sf.transform).transform;
        click(sf.btnClose, sf, "sm_close_click");

        // The NGUI inventory example.
        GameObject inv = node("Inventory", null).gameObject;
        InvDatabase db = inv.AddComponent<InvDatabase>();
        foreach (string n in new string[] { "Sword", "Shield", "Helmet" })
        {
            InvBaseItem item = new InvBaseItem();
            // id16 is the item's position in db.items, so the ids run 0, 1 and 2 in the order
            // Sword, Shield, Helmet.
            item.id16 = db.items.Count;
            item.name = n;
            // The slot is the position plus one, so the three items take slots 1, 2 and 3 of
            // InvBaseItem.Slot.
            item.slot = (InvBaseItem.Slot)(db.items.Count + 1);
            item.minItemLevel = 1;
            item.maxItemLevel = 10;
            db.items.Add(item);
        }
        // Ids 0 and 1 are the Sword and Shield added above.
        inv.AddComponent<EquipItems>().itemIDs = new int[] { 0, 1 };
        inv.AddComponent<EquipRandomItem>().equipment = inv.AddComponent<InvEquipment>();

        inv.AddComponent<TeachAni>();
        // GameMsg is made last, so under the creation-order rule stated for Build it starts after
        // every other object, and its connection begins once the scene is in place.
        add<GameMsg>("GameMsg", null);
    }
}
