// Host (Unity's part, engine not rebuilt): the scenes "Boot", "MainMenu" and "Shop", and the screens they share with "GameUI", built in code.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization.Editor;

/// <summary>Builders of the menu scenes. Canvas coordinates: centre (0, 0), x in -540..540, y in -960..960.</summary>
public static class MenuScenes
{
    // ---------------------------------------------------------------- Boot

    /// <summary>The loading screen under a parent canvas (kept across loads by LoadingScreen) and the LanguageSetter.</summary>
    public static void Boot()
    {
        // LanguageSetter goes on its own root object, outside the canvas.
        Kit.Go("LanguageSetter").AddComponent<LanguageSetter>();
        // With screens false, Kit.Canvas adds neither a ScreenManager nor an EventSystem, so this
        // scene gets no EventSystem from its builder.
        Transform canvas = Kit.Canvas("LoadingCanvas", false);
        var loading = Kit.Screen<LoadingScreen>(canvas);
        loading.m_SplashCanvasGroup = Kit.Ui<CanvasGroup>("Splash", loading.transform, 0, 0, Kit.CanvasWidth, Kit.CanvasHeight);
        // Siblings keep creation order, and a later sibling is drawn over an earlier one, so the
        // background covers the empty Splash group and lies under the kitten and the text.
        Backdrop("Background", loading.transform);
        loading.m_KittenAnimator = Kit.Ui<Animator>("Kitten", loading.transform, 0, 0, 300, 300);
        // A bracketed text gets a LocalizedText whose key keeps the brackets ("[Loading]"). The
        // label is 400 x 80 and centred 300 units below the middle.
        Kit.Txt("Text", loading.transform, "[Loading]", 0, -300);
        // AutoFill runs last so that every object made above is already in the scene it searches
        // by name. Fields set here are non-null, so AutoFill leaves them alone.
        Kit.AutoFill("Boot");
    }

    // ---------------------------------------------------------------- MainMenu

    public static void MainMenu()
    {
        // With screens true, the canvas gets a ScreenManager, and the EventSystem is made as a
        // separate root object.
        Transform canvas = Kit.Canvas("Canvas", true);
        // Each builder adds one full-size screen as a child of the canvas, so this call order is
        // the sibling order: the pop-up, built last, is drawn over every other screen.
        BuildMainMenu(canvas);
        BuildHowToPlay(canvas);
        BuildMatchSettings(canvas);
        BuildOptions(canvas);
        BuildCredits(canvas);
        BuildExit(canvas);
        BuildPopUp(canvas);
        // Created after the canvas, so its scene root comes after the canvas root.
        Kit.Go("SceneComposer").AddComponent<MainMenuSceneComposer>();
        Kit.AutoFill("MainMenu");
    }

    /// <summary>
    /// Kit.Set finds fields by name through the type and its base types, so a renamed field throws
    /// MissingFieldException while the scene is built instead of staying null.
    /// </summary>
    static void BuildMainMenu(Transform canvas)
    {
        var menu = Kit.Screen<MainMenu>(canvas);
        Transform m = menu.transform;
        Backdrop("Background", m);
        RectTransform logo = Kit.Ui("Logo", m, 0, 550, 800, 400);
        Kit.Set(menu, "logo", logo);
        Kit.Set(menu, "titleLogo", Kit.Img("TitleLogo", logo, 0, 0, 800, 300).rectTransform);
        Kit.Set(menu, "leftKitten", Kit.Img("LeftKitten", m, -300, -100, 300, 400));
        Kit.Set(menu, "rightKitten", Kit.Img("RightKitten", m, 300, -100, 300, 400));
        // The field gets the button's Transform, not the Button itself. The click calls
        // CheckTutorial.
        Kit.Set(menu, "playButton", Kit.Btn("Play", m, menu.CheckTutorial, "[Play]", 0, -500, 500, 160).transform);

        // The Modes container is centred at y -550, so its buttons at +80 and -80 land at canvas y
        // -470 and -630.
        RectTransform modes = Kit.Ui("Modes", m, 0, -550, Kit.CanvasWidth, 400);
        Kit.Btn("SinglePlayer", modes, menu.OnSinglePlayerClick, "[SinglePlayer]", 0, 80, 600, 140);
        Kit.Btn("Multiplayer", modes, menu.OnMultiPlayerClick, "[Multiplayer]", 0, -80, 600, 140);
        Kit.Set(menu, "gameModeButtons", modes);

        // The four buttons are 140 apart and 120 high, leaving a 20-unit gap. Around the
        // container's y -500 they land from canvas y -290 down to -710.
        RectTransform mp = Kit.Ui("MultiplayerModes", m, 0, -500, Kit.CanvasWidth, 600);
        Kit.Btn("HotSeat", mp, menu.OnHotSeatClicked, "[HotSeat]", 0, 210, 600, 120);
        Kit.Btn("LAN", mp, menu.OnLANClicked, "[LAN]", 0, 70, 600, 120);
        Kit.Btn("Online", mp, menu.OnOnlineClicked, "[Online]", 0, -70, 600, 120);
        Kit.Btn("MultiplayerBack", mp, menu.FromMPToMode, "[Back]", 0, -210, 400, 120);
        Kit.Set(menu, "mpModeButtons", mp);

        // The Play button, the Modes, MultiplayerModes and LANModes groups all cover the lower
        // middle and are all left active here. Showing and hiding them is up to MainMenu.
        RectTransform lan = Kit.Ui("LANModes", m, 0, -500, Kit.CanvasWidth, 600);
        Kit.Btn("Host", lan, menu.OnHostClicked, "[Host]", 0, 140, 600, 120);
        Kit.Btn("Join", lan, menu.OnClientClicked, "[Join]", 0, 0, 600, 120);
        Kit.Btn("LANBack", lan, menu.OnLanHomeClicked, "[Back]", 0, -140, 400, 120);
        Kit.Set(menu, "lanModeButtons", lan);

        // The top row sits at y 860. Shop and Options are 180 apart with 160-unit widths, leaving
        // 20 units between them.
        Kit.Set(menu, "fbButton", Kit.Btn("Facebook", m, menu.OnFBClick, "[Facebook]", -400, 860, 160, 120).transform);
        Kit.Set(menu, "shopButton", Kit.Btn("Shop", m, menu.OnShopClicked, "[Shop]", 220, 860, 160, 120).transform);
        Kit.Set(menu, "optionsButton", Kit.Btn("Options", m, menu.OnOptionsClick, "[Options]", 400, 860, 160, 120).transform);
        // The fade is created last, so it is drawn over the whole menu. It starts fully
        // transparent black, inactive, and lets clicks through.
        Image fade = Kit.Img("IntroFade", m, 0, 0, Kit.CanvasWidth, Kit.CanvasHeight);
        fade.raycastTarget = false;
        fade.color = new Color(0, 0, 0, 0);
        fade.gameObject.SetActive(false);
        menu.introFade = fade;
    }

    // ---------------------------------------------------------------- MatchSettings

    static void BuildMatchSettings(Transform canvas)
    {
        var ms = Kit.Screen<MatchSettings>(canvas);
        Transform m = ms.transform;
        Backdrop("Background", m);
        Kit.Txt("Title", m, "[MatchSettings]", 0, 880);
        // "0" has no brackets, so it is plain text without a LocalizedText.
        Kit.Set(ms, "gemsCount", Kit.Txt("Gems", m, "0", 420, 880, 200, 80));
        // Each field gets a one-element array holding a full-screen backdrop, drawn over
        // Background.
        Kit.Set(ms, "backgroundPlanets", new[] { Backdrop("Planets", m) });
        Kit.Set(ms, "backgroundRays", new[] { Backdrop("Rays", m) });

        // Label returns the LocalizedText that Txt already added for a bracketed key.
        Kit.Set(ms, "youLabel", Label("YouLabel", m, "[You]", -270, 720));
        Kit.Set(ms, "cpuLabel", Label("CpuLabel", m, "[CPU]", 270, 720));
        // Each side also makes its own preview root object, PreviewLeft or PreviewRight.
        Kit.Set(ms, "leftKitten", Selected(ms, "Left", -270, 420));
        Kit.Set(ms, "rightKitten", Selected(ms, "Right", 270, 420));

        // Options step.
        RectTransform settings = Kit.Ui("Settings", m, 0, -250, 1000, 500);
        settings.gameObject.AddComponent<CanvasGroup>();
        Kit.Set(ms, "settings", settings);
        // Bounds are passed boxed as int, so the minValue and maxValue fields must take an int or
        // FieldInfo.SetValue throws. The rows at +120 and -120 land at canvas y -130 and -370.
        Kit.Set(ms, "targetScore", Setting(settings, "TargetScore", "[TargetScore]", 1, 10, 120));
        Kit.Set(ms, "kittensAmount", Setting(settings, "Kittens", "[KittensAmount]", 1, 4, -120));

        // Skin step: tabs and the two grids (the power grid waits off screen to the right).
        var normal = Grid(ms, "NormalKittens", 0, false);
        // Centred at x 1080 and 1000 wide, this grid spans 580 to 1580, wholly past the canvas
        // edge at 540.
        var power = Grid(ms, "PowerKittens", Kit.CanvasWidth, true);
        Kit.Set(ms, "normalKittensScrollRect", normal);
        Kit.Set(ms, "powerKittensScrollRect", power);
        RectTransform tabs = Kit.Ui("Tabs", m, 0, 130, 1000, 100);
        var group = tabs.gameObject.AddComponent<ToggleGroup>();
        // The handlers ignore the bool, so ShowTab runs when a tab turns off as well as on. Tgl
        // sets isOn before it adds the listener, so building fires nothing.
        Toggle normalTab = Kit.Tgl("NormalTab", tabs, true, on => ms.ShowTab(normal), "[NormalKittens]", -250, 0);
        Toggle powerTab = Kit.Tgl("PowerTab", tabs, false, on => ms.ShowTab(power), "[PowerKittens]", 250, 0);
        // The group is joined after isOn is set, with exactly one tab on.
        normalTab.group = group;
        powerTab.group = group;
        Kit.Set(ms, "normalTab", normalTab.transform);
        Kit.Set(ms, "powerTab", powerTab.transform);

        var selected = Kit.Img("Selected", m, 0, 0, 230, 230).gameObject;
        selected.AddComponent<CanvasGroup>();
        // With no MatchSettings and clickable false, this thumbnail gets an empty click event, and
        // none of its graphics take the pointer.
        Kit.Set(ms, "selected", Thumbnail(selected, null, false));
        // The 100 x 100 info button shares the selection box's centre and is created after it, so
        // it is drawn on top and takes the clicks there.
        Kit.Set(ms, "infoButton", Kit.Btn("Info", m, ms.ShowSelectedInfo, null, 0, 0, 100, 100));

        // Created after the settings, tabs and grids, the panel is drawn over them and is left
        // active here.
        var info = Kit.Img("InfoPanel", m, 0, 0, 900, 1200).gameObject.AddComponent<KittenInfoPanel>();
        // A null key makes Txt set no text and add no LocalizedText, so Label adds one with no
        // key.
        Kit.Set(info, "kittenName", Label("Name", info.transform, null, 0, 450));
        Kit.Set(info, "power", Label("Power", info.transform, "[InfoPower]", 0, 300));
        Kit.Set(info, "planet", Label("Planet", info.transform, "[InfoPlanet]", 0, 200));
        // An empty string is not null, so the text is set to "" and no LocalizedText is added.
        Kit.Set(info, "description", Kit.Txt("Description", info.transform, "", 0, -50, 800, 300));
        Kit.Set(info, "thumbnail", Kit.Img("Thumbnail", info.transform, 0, 350, 200, 200));
        Kit.Btn("InfoClose", info.transform, ms.HideSelectedInfo, "[Close]", 0, -500);
        Kit.Set(ms, "infoPanel", info);

        // The buttons sit at y -820 relative to a container 300 high at the centre, well outside
        // its rect; anchored positions are not clipped.
        RectTransform settingsButtons = Kit.Ui("SettingsButtons", m, 0, 0, Kit.CanvasWidth, 300);
        Kit.Btn("Next", settingsButtons, ms.OnNextClicked, "[Next]", 300, -820);
        Kit.Btn("Home", settingsButtons, ms.OnHomeClicked, "[Back]", -300, -820);
        Kit.Set(ms, "settingsButtons", settingsButtons);
        RectTransform skinButtons = Kit.Ui("SkinButtons", m, 0, 0, Kit.CanvasWidth, 300);
        skinButtons.gameObject.AddComponent<CanvasGroup>();
        // Check and Play share one spot and one handler. Play, created later, is drawn over Check,
        // and which one shows is up to MatchSettings.
        Kit.Set(ms, "checkSkin", Kit.Btn("Check", skinButtons, ms.OnNextClicked, "[Next]", 300, -820));
        Kit.Set(ms, "playButton", Kit.Btn("Play", skinButtons, ms.OnNextClicked, "[Play]", 300, -820));
        Kit.Btn("SkinsHome", skinButtons, ms.OnHomeClicked, "[Back]", -300, -820);
        Kit.Set(ms, "skinButtons", skinButtons);

        Text infoText = Kit.Txt("InfoText", m, "[SearchingForNewBreeds]", 0, 0, 800, 100);
        Kit.Set(ms, "infoText", infoText);
    }

    /// <summary>A full-screen picture that takes no pointer.</summary>
    public static GameObject Backdrop(string name, Transform parent)
    {
        // Full canvas size, 1080 x 1920, with raycastTarget off, so it never blocks buttons behind
        // or above it.
        Image image = Kit.Img(name, parent, 0, 0, Kit.CanvasWidth, Kit.CanvasHeight);
        image.raycastTarget = false;
        return image.gameObject;
    }

    static LocalizedText Label(string name, Transform parent, string key, float x, float y)
    {
        Text t = Kit.Txt(name, parent, key, x, y);
        // A bracketed key already has its LocalizedText from Txt; a null or plain key gets a new
        // one without a key.
        return t.GetComponent<LocalizedText>() ?? t.gameObject.AddComponent<LocalizedText>();
    }

    static Setting Setting(Transform parent, string name, string label, int min, int max, float y)
    {
        // One row is 1000 x 200: label at +60, then the value and the minus/plus buttons on the
        // line at -40.
        var s = Kit.Ui<Setting>(name, parent, 0, y, 1000, 200);
        Kit.Txt("Label", s.transform, label, 0, 60);
        Kit.Set(s, "minValue", min);
        Kit.Set(s, "maxValue", max);
        Kit.Set(s, "value", Kit.Txt("Value", s.transform, "", 0, -40, 200, 80));
        // Button names carry the row name, such as "TargetScoreMinus", so the two rows' buttons
        // stay distinct.
        Kit.Btn(name + "Minus", s.transform, s.OnMinusClicked, "-", -300, -40, 120, 120);
        Kit.Btn(name + "Plus", s.transform, s.OnPlusClicked, "+", 300, -40, 120, 120);
        return s;
    }

    /// <summary>A grid of skin thumbnails (ScrollRect, its content first child, the thumbnails in it), one a catalogue skin.</summary>
    static ScrollRect Grid(MatchSettings ms, string name, float x, bool powers)
    {
        // The grid sits at y -420, 1000 x 560, and scrolls vertically only. Its content has the
        // same size as the view.
        var scroll = Kit.Img(name, ms.transform, x, -420, 1000, 560).gameObject.AddComponent<ScrollRect>();
        scroll.gameObject.AddComponent<CanvasGroup>();
        scroll.GetComponent<Image>().raycastTarget = false;
        RectTransform content = Kit.Ui("Content", scroll.transform, 0, 0, 1000, 560);
        scroll.content = content;
        scroll.horizontal = false;
        scroll.onValueChanged.AddListener(ms.OnScrolled);
        int i = 0;
        // The counter i advances only for skins kept by the filter, so each grid is laid out from
        // its own first cell.
        foreach (KeyValuePair<string, string> skin in CatalogueSkins())
        {
            // NonPower skins go to the normal grid and all others to the power grid: with powers
            // false, "NonPower" gives false != false, so the skin is kept.
            if ((skin.Value != "NonPower") != powers) continue;
            // Four columns 250 apart start at x -375; rows step down 270 from y 140. For i = 5
            // that is column 1, row 1, so the cell sits at (-125, -130).
            var go = Kit.Img(skin.Key, content, -375 + (i % 4) * 250, 140 - (i / 4) * 270, 230, 230).gameObject;
            go.AddComponent<CanvasGroup>();
            KittenThumbnail thumb = Thumbnail(go, ms, true);
            Kit.Set(thumb, "skinName", skin.Key);
            // Enum.Parse is case-sensitive and throws ArgumentException when a catalogue power is
            // not a PowerType name.
            Kit.Set(thumb, "power", System.Enum.Parse(typeof(PowerType), skin.Value));
            i++;
        }
        return scroll;
    }

    /// <summary>The skins of the catalogue the game reads (Resources "Data/Skins"): name and power, in order.</summary>
    static List<KeyValuePair<string, string>> CatalogueSkins()
    {
        var list = new List<KeyValuePair<string, string>>();
        // A missing "Data/Skins" asset makes Load return null, so reading .text throws. Each line
        // is trimmed, which also drops a trailing '\r'.
        foreach (string raw in Resources.Load<TextAsset>("Data/Skins").text.Split('\n'))
        {
            string[] f = raw.Trim().Split('|');
            // A line must split into at least three '|' fields with the first exactly "skin":
            // "skin|A|NonPower" gives ("A", "NonPower"). A space before the first '|' fails the
            // match, since only the later two fields are trimmed.
            if (f.Length > 2 && f[0] == "skin") list.Add(new KeyValuePair<string, string>(f[1].Trim(), f[2].Trim()));
        }
        return list;
    }

    static KittenThumbnail Thumbnail(GameObject go, MatchSettings ms, bool clickable)
    {
        var thumb = go.AddComponent<KittenThumbnail>();
        Transform t = go.transform;
        // The kitten picture sits 10 units up; below it, the lock overlay's bottom row at y -90
        // holds the gem icon and cost.
        Kit.Set(thumb, "kitten", Kit.Img("Kitten", t, 0, 10, 200, 200));
        // The lock overlay holds the price: gems and their count, or the padlock of a skin shared on Facebook.
        Image lockImage = Kit.Img("Lock", t, 0, 0, 230, 230);
        Kit.Set(thumb, "lockImage", lockImage.gameObject);
        Kit.Set(thumb, "gemsImage", Kit.Img("Gems", lockImage.transform, -60, -90, 60, 60).gameObject);
        Kit.Set(thumb, "candadoImage", Kit.Img("Padlock", lockImage.transform, 0, 0, 80, 80).gameObject);
        Kit.Set(thumb, "gemCost", Kit.Txt("Cost", lockImage.transform, "", 30, -90, 120, 60));
        // Each thumbnail gets its own new material instance.
        Kit.Set(thumb, "uiGrayscaleMaterial", new Material("UIGrayscale"));
        Kit.Set(thumb, "settings", ms);
        var clicked = new ThumbnailClicked();
        // Without a MatchSettings the click event stays empty.
        if (ms != null) clicked.AddListener(ms.OnSkinSelected);
        Kit.Set(thumb, "onThumbnailClicked", clicked);
        // Only the grid's thumbnails take the pointer; the selection box lies over them.
        if (!clickable)
            foreach (Graphic g in go.GetComponentsInChildren<Graphic>(true)) g.raycastTarget = false;
        return thumb;
    }

    /// <summary>The big kitten of one side: platform, the 3D preview shown in a RawImage, the lock message that buys it.</summary>
    static KittenSelected Selected(MatchSettings ms, string side, float x, float y)
    {
        var sel = Kit.Ui<KittenSelected>(side + "Kitten", ms.transform, x, y, 400, 500);
        Transform t = sel.transform;
        Image platform = Kit.Img("Platform", t, 0, -200, 400, 100);
        platform.raycastTarget = false;
        Kit.Set(sel, "platform", platform);
        // Resources.Load returns null for a missing sprite. AutoFill then leaves the field null
        // too, since Fresh makes only GameObjects, components and materials.
        Kit.Set(sel, "platformOn", Resources.Load<Sprite>("UI/PlatformOn"));
        Kit.Set(sel, "image", KittenImage("Image", t, Preview("Preview" + side)));
        Kit.Set(sel, "uiGrayscaleMaterial", new Material("UIGrayscale"));
        Kit.Set(sel, "settings", ms);
        // The buy button lies 300 units below the kitten's centre. Its own Image is the lock info,
        // and the gem icon sits at its right end.
        Button buy = Kit.Btn("Buy" + side, t, sel.OnLockMessageClicked, "[Buy]", 0, -300, 380, 100);
        Kit.Set(sel, "lockInfo", buy.GetComponent<Image>());
        Kit.Set(sel, "gemIcon", Kit.Img("GemIcon", buy.transform, 150, 0, 60, 60).gameObject);
        return sel;
    }

    /// <summary>A RawImage showing a kitten preview.</summary>
    static KittenImage KittenImage(string name, Transform parent, KittenPreview preview)
    {
        // The texture is not set here; only the preview is linked.
        var image = Kit.Ui<RawImage>(name, parent, 0, 0, 400, 512);
        image.raycastTarget = false;
        var ki = image.gameObject.AddComponent<KittenImage>();
        Kit.Set(ki, "kitten", preview);
        return ki;
    }

    /// <summary>A 3D kitten with its own camera, away from everything else, rendered into a texture for the UI.</summary>
    public static KittenPreview Preview(string name)
    {
        // Each call makes a new root object at x 1000, away from the scene's other objects;
        // MainMenu ends up with three: Left, Right and Credits.
        var preview = Kit.Go(name, null, new Vector3(1000, 0, 0)).AddComponent<KittenPreview>();
        // With no rotation, the camera looks along +z, from 5 units behind and 1 unit above the
        // model's origin.
        Kit.Go("Camera", preview.transform, new Vector3(0, 1, -5)).AddComponent<Camera>();
        GameObject model = Kit.Go("Model", preview.transform);
        model.AddComponent<Animator>();
        Kit.Child<SkinnedMeshRenderer>("Body", model.transform).sharedMaterial = new Material("CatCute");
        // The field holds the model's Transform, which carries the Animator and the skinned Body.
        Kit.Set(preview, "kitten", model.transform);
        return preview;
    }

    // ---------------------------------------------------------------- screens shared with GameUI

    public static HowToPlay BuildHowToPlay(Transform canvas)
    {
        var h = Kit.Screen<HowToPlay>(canvas);
        Transform t = h.transform;
        h.m_ScreenBackground = Kit.Img("ScreenBackground", t, 0, 0, Kit.CanvasWidth, Kit.CanvasHeight);
        h.m_LightBackground = Kit.Img("LightBackground", t, 0, 0, Kit.CanvasWidth, Kit.CanvasHeight);
        // Both backgrounds are full-size and let the pointer through.
        h.m_ScreenBackground.raycastTarget = h.m_LightBackground.raycastTarget = false;
        h.m_OverlayCanvasGroup = Kit.Ui<CanvasGroup>("Overlay", t, 0, 0, Kit.CanvasWidth, Kit.CanvasHeight);
        // The rules group is 900 x 800, raised 300 units, and its Animator goes on the same
        // object.
        h.m_RulesCanvasGroup = Kit.Ui<CanvasGroup>("Rules", t, 0, 300, 900, 800);
        Kit.Txt("Title", h.m_RulesCanvasGroup.transform, "[MoveInstruction]", 0, 300, 900, 200); // the first LocalizedText
        h.m_RulesAnimator = h.m_RulesCanvasGroup.gameObject.AddComponent<Animator>();
        // The kitten's Close state ends the tutorial: its HowToPlayKitten tells the screen when it is left.
        h.m_KittenAnimator = Kit.Ui<Animator>("Kitten", t, 0, -300, 400, 400);
        h.m_KittenAnimator.DeclareState("Close", "Close", 0.5f, new HowToPlayKitten());
        // The button is created last, so it is drawn over the backgrounds and the overlay.
        Kit.Btn("NextButton", t, h.OnNextClicked, "[Next]", 0, -750, 400, 140);
        return h;
    }

    public static Options BuildOptions(Transform canvas)
    {
        var o = Kit.Screen<Options>(canvas);
        Transform t = o.transform;
        Backdrop("Background", t);
        RectTransform content = Kit.Ui("Content", t, 0, 0, 900, 1400);
        Kit.Set(o, "m_Content", content);
        Kit.Txt("Title", content, "[Options]", 0, 600);
        // Both toggles start on; Tgl adds each handler after setting isOn, so neither fires during
        // the build.
        Kit.Set(o, "m_Music", Kit.Tgl("Music", content, true, o.OnMusicToggleChanged, "[Music]", 0, 350));
        Kit.Set(o, "m_SFX", Kit.Tgl("Effects", content, true, o.OnSFXToggleChanged, "[Effects]", 0, 200));
        Kit.Btn("Credits", content, o.OnCreditsClicked, "[Credits]", 0, 20, 500, 120);
        Kit.Btn("HowToPlay", content, o.OnHowToPlayClicked, "[HowToPlay]", 0, -140, 500, 120);
        Kit.Btn("Home", content, o.OnHomeClicked, "[Back]", 0, -500, 400, 120);
        Decorations(o);
        return o;
    }

    /// <summary>The rocket and the star that fly across Options and PauseScreen.</summary>
    public static void Decorations(Component screen)
    {
        // Kit.Set returns its target, so the inner call yields the rocket with speed 300 and the
        // outer call stores it on the screen. The field name is the same on every screen passed
        // in.
        Kit.Set(screen, "rocket", Kit.Set(Deco<RocketGeneral>("Rocket", screen.transform, -400, 700), "speed", 300f));
        Kit.Set(screen, "star", Star(screen.transform));
    }

    static CreditsStar Star(Transform parent)
    {
        var star = Deco<CreditsStar>("Star", parent, 500, 600);
        Kit.Set(star, "speed", 200f);
        // The last Set returns the star, so it is both configured and returned.
        return Kit.Set(star, "rotationSpeed", 90f);
    }

    /// <summary>A decoration: an image that takes no pointer, with its script.</summary>
    public static T Deco<T>(string name, Transform parent, float x, float y) where T : Component
    {
        Image image = Kit.Img(name, parent, x, y, 100, 100);
        image.raycastTarget = false;
        return image.gameObject.AddComponent<T>();
    }

    public static Credits BuildCredits(Transform canvas)
    {
        var c = Kit.Screen<Credits>(canvas);
        Transform t = c.transform;
        Backdrop("Background", t);
        // At 3000 units the content is taller than the 1920-unit canvas.
        RectTransform content = Kit.Ui("Content", t, 0, 0, 900, 3000);
        Kit.Txt("Title", content, "[Credits]", 0, 700);
        Kit.Txt("Text", content, "[CreditsText]", 0, 400, 900, 400);
        Kit.Set(c, "content", content);
        Kit.Set(c, "speed", 60f);
        Kit.Set(c, "delay", 2f);
        Kit.Btn("Back", t, c.OnBackClicked, "[Back]", 0, -850, 400, 120);
        // Centred at y -1100 and 300 high, the rocket spans -1250 to -950, so only its top 10
        // units are above the canvas bottom at -960.
        var rocket = Kit.Ui<CreditsRocket>("Rocket", t, 350, -1100, 200, 300);
        // The field is named "Speed" with a capital, unlike the other speed fields.
        Kit.Set(rocket, "Speed", 200f);
        Kit.Set(rocket, "kitten", KittenImage("Kitten", rocket.transform, Preview("PreviewCredits")));
        Kit.Set(c, "rocket", rocket);
        Kit.Set(c, "star", Star(t));
        return c;
    }

    static Exit BuildExit(Transform canvas)
    {
        var e = Kit.Screen<Exit>(canvas);
        // The question and both answers are children of this content panel.
        e.m_Content = Kit.Img("Content", e.transform, 0, 0, 900, 600).rectTransform;
        Kit.Txt("Question", e.m_Content, "[ExitQuestion]", 0, 150, 800, 200);
        Kit.Btn("Yes", e.m_Content, e.OnYesClicked, "[Yes]", -200, -150);
        Kit.Btn("No", e.m_Content, e.OnNoClicked, "[No]", 200, -150);
        return e;
    }

    public static GenericPopUp BuildPopUp(Transform canvas)
    {
        var p = Kit.Screen<GenericPopUp>(canvas);
        Transform t = p.transform;
        // Dim and Panel take no pointer, so only the three buttons catch clicks on this screen.
        Kit.Img("Dim", t, 0, 0, Kit.CanvasWidth, Kit.CanvasHeight).raycastTarget = false;
        Kit.Img("Panel", t, 0, 0, 900, 700).raycastTarget = false;
        p.localizedText = Label("Message", t, null, 0, 120);
        // Yes, No and Ok all sit on the line at -200, and Ok's 300-unit width overlaps both. Which
        // buttons show is up to GenericPopUp.
        p.btnYesGO = Kit.Btn("Yes", t, p.YesAction, "[Yes]", -200, -200).gameObject;
        p.btnNoGO = Kit.Btn("No", t, p.NoAction, "[No]", 200, -200).gameObject;
        p.btnOkGO = Kit.Btn("Ok", t, p.OkAction, "[Ok]", 0, -200).gameObject;
        return p;
    }

    // ---------------------------------------------------------------- Shop

    /// <summary>The gem shop: one item a store product, its info panel, the pop-up, and the store test panel (IAP_TEST).</summary>
    public static void Shop()
    {
        Transform canvas = Kit.Canvas("Canvas", true);
        var shop = Kit.Screen<Shop>(canvas);
        Transform t = shop.transform;
        Backdrop("Background", t);
        Kit.Txt("Title", t, "[Shop]", 0, 860);
        // Each pair holds an object name, also used for the text key and the sprite paths, and a
        // product key from IAPHandler.
        string[][] products =
        {
            new[] { "GemsTier1", IAPHandler.tier1 }, new[] { "GemsTier2", IAPHandler.tier2 }, new[] { "GemsTier3", IAPHandler.tier3 },
            new[] { "GemsTier4", IAPHandler.tier4 }, new[] { "NoAds", IAPHandler.fullVersion_NoConsumable },
        };
        var items = new List<PurchasableItem>();
        for (int i = 0; i < products.Length; i++)
        {
            // Two columns at x ±240, rows 420 apart from y 550. The fifth item (i = 4) lands at
            // (-240, -290), alone on the third row.
            Button b = Kit.Btn(products[i][0], t, null, null, i % 2 == 0 ? -240 : 240, 550 - (i / 2) * 420, 420, 380);
            var item = b.gameObject.AddComponent<PurchasableItem>();
            // item is declared inside the loop, so each lambda captures its own item rather than
            // the last one.
            b.onClick.AddListener(() => shop.OnItemClicked(item));
            // The key is built from the name, such as "[GemsTier1]".
            Kit.Set(item, "description", Kit.Txt("Description", b.transform, "[" + products[i][0] + "]", 0, 80));
            Kit.Set(item, "price", Kit.Txt("Price", b.transform, "", 0, -100));
            Kit.Set(item, "purchaseKey", products[i][1]);
            // Loaded from "Shop/<name>Icon" and "Shop/<name>"; a missing sprite leaves null.
            Kit.Set(item, "infoIcon", Resources.Load<Sprite>("Shop/" + products[i][0] + "Icon"));
            Kit.Set(item, "bigVersion", Resources.Load<Sprite>("Shop/" + products[i][0]));
            items.Add(item);
        }
        // The items array keeps the products' order.
        Kit.Set(shop, "items", items.ToArray());
        var panel = Kit.Img("InfoPanel", t, 0, 0, 900, 1000).gameObject.AddComponent<PurchaseInfoPanel>();
        Kit.Set(panel, "icon", Kit.Img("Icon", panel.transform, 0, 300, 200, 200));
        Text info = Kit.Txt("Info", panel.transform, "", 0, 50, 800, 250);
        // The LocalizedText has no key; the text starts empty.
        info.gameObject.AddComponent<LocalizedText>();
        Kit.Set(panel, "info", info);
        Kit.Set(panel, "price", Kit.Txt("Price", panel.transform, "", 0, -150));
        Kit.Btn("BuyNow", panel.transform, shop.OnBuyClicked, "[BuyNow]", 200, -380);
        Kit.Btn("Close", panel.transform, shop.OnCloseInfoClicked, "[Close]", -200, -380);
        Kit.Set(shop, "infoPanel", panel);
        Kit.Btn("Home", t, shop.OnHomeClicked, "[Back]", 0, -860, 400, 120);
        // The pop-up is built after the shop, so it is drawn over it and its info panel.
        BuildPopUp(canvas);
        Kit.Go("IAP_TEST").AddComponent<IAP_TEST>();
        Kit.Go("SceneComposer").AddComponent<ShopSceneComposer>();
        // AutoFill runs after every object, the two roots included, is in the "Shop" scene.
        Kit.AutoFill("Shop");
    }
}
