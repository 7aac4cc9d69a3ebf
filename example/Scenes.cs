// The game's scenes, built in code as Unity would load them from scene files: objects, components,
// serialized fields and references, and the shipped data. Screen units: 1920 x 1080, with (0, 0)
// at the centre of each canvas. Button listeners set here stand for the scene's persistent calls.
using System.Collections.Generic;
using System.Linq;
using Achievements;
using AldaRio.Audio;
using AldaRio.General;
using AldaRio.PointerNavigation;
using BTH.Tools;
using Calendar;
using Money;
using PaymentEvents;
using Peldenor.Framework;
using Peldenor.Settings;
using Popup;
using Prime31.MessageKit;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using FrameworkSceneManager = Peldenor.Framework.SceneManager;

/// <summary>
/// Scene builders registered by name, with the shared parts and UI helpers they call. Each builder
/// creates objects with new GameObject and AddComponent and fills serialized fields through Set, so
/// every reference is wired before the builder returns.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // These names are the ones passed by "scene NAME" commands, SceneLoadButton fields and the
        // Demo message; "Calendar" is built by CalendarScene.
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("CountAmount", CountAmount);
        Engine.RegisterScene("CountChange", CountChange);
        Engine.RegisterScene("Calendar", CalendarScene);
        Engine.RegisterScene("Demo", Demo);
    }

    static void Menu()
    {
        // The Managers object from Common receives ExitApp and the AchievementPresentationManager
        // in this scene.
        GameObject managers = Common();
        new GameObject("GameManager").AddComponent<GameManager>();

        Transform canvas = Canvas("Canvas", 0).transform;
        Label("Title", canvas, 0, 420, 1200, 100, "Euro money game");
        string[] scenes = { "CountAmount", "CountChange", "Calendar", "Demo" };
        string[] labels = { "Count the money", "Give change", "Calendar", "Demo" };
        // Scene buttons stack down the left column 120 apart: i = 0 puts PlayCountAmount at y 250,
        // i = 3 puts PlayDemo at y -110, and FrameworkDemo continues at -230. scenes and labels
        // must keep the same length and order.
        for (int i = 0; i < scenes.Length; i++)
            Button("Play" + scenes[i], canvas, -500, 250 - i * 120, 500, 90, labels[i]).gameObject.AddComponent<SceneLoadButton>().Set("sceneToLoad", scenes[i]);
        // Instead of a SceneLoadButton, this button posts a ChangeScene message carrying "Demo"
        // through MessageKit.
        Button("FrameworkDemo", canvas, -500, -230, 500, 90, "Demo (framework)",
            () => MessageKit<string>.post(MessageType.ChangeScene, "Demo"));
        // The lambdas read GameManager.Instance when clicked, not while the scene is built.
        Button("English", canvas, 100, 250, 300, 90, "English", () => GameManager.Instance.ChangeLanguage("en"));
        Button("Deutsch", canvas, 450, 250, 300, 90, "Deutsch", () => GameManager.Instance.ChangeLanguage("de"));
        // ExitApp is added now, while building, and its QuitApp method on that component becomes
        // the listener.
        Button("Exit", canvas, -500, -400, 500, 90, "Exit", managers.AddComponent<ExitApp>().QuitApp);

        // The badge template sits under an inactive Templates holder, so it is neither drawn nor
        // seen by Host's find and show, which skip inactive objects.
        RectTransform list = Rect("AchievementList", canvas, 300, -100, 600, 400);
        Transform templates = Templates(canvas);
        Image badge = Image("Badge", templates, 0, 0, 560, 80);
        Image("BadgeIcon", badge.transform, -230, 0, 70, 70);
        Label("BadgeName", badge.transform, 50, 0, 400, 70);
        // The presentation manager gets the template to copy, the list rect to place copies in and
        // the shipped achievement library.
        var presentation = managers.AddComponent<AchievementPresentationManager>().Set("achievementPrefab", badge.gameObject)
            .Set("achievementParent", list).Set("achievementLibrary", Resources.Load<AchievementLibrary>("AchievementLibrary"));
        Button("Achievements", canvas, 275, 130, 650, 90, "Achievements", presentation.ShowPlayerAchievements);
    }

    static void CountAmount()
    {
        GameObject managers = Common();
        Game(managers);
        // MinigamePanel returns a canvas it has already made inactive, and the panel the End
        // button is placed on, at the panel's bottom right.
        var (minigameCanvas, panel) = MinigamePanel(managers, "CountPanel", PanelTag.COUNT_MINIGAME);
        var minigame = managers.AddComponent<CountAmountMinigame>().Set("minigameCanvas", minigameCanvas)
            .Set("endGameButton", Button("EndGame", panel, 800, -470, 250, 80, "End"));
        // The start button lies on its own canvas at order 0, below the minigame canvas at 10.
        Button("StartGame", Canvas("Canvas", 0).transform, 0, 0, 500, 100, "Count the money", minigame.StartGame);
        // This call adds the scene's EventSystem along with the pointer.
        PointerNavigation();
    }

    static void CountChange()
    {
        GameObject managers = Common();
        Game(managers);
        var (minigameCanvas, panel) = MinigamePanel(managers, "ChangePanel", PanelTag.COUNT_CHANGE_MINIGAME);
        // moneyDropZone is fetched with GetComponent, so it depends on MinigamePanel having run
        // MoneyTable, which adds MoneyDropZone to the same Managers object, before this chain.
        var minigame = managers.AddComponent<CountChangeMinigame>().Set("minigameCanvas", minigameCanvas)
            .Set("endGameButton", Button("EndGame", panel, 800, -470, 250, 80, "End"))
            .Set("productImage", Image("ProductImage", panel, 650, 440, 120, 120))
            .Set("productTitleText", Label("ProductTitle", panel, 250, 470, 400, 60))
            .Set("costText", Label("ProductCost", panel, 250, 410, 400, 60))
            .Set("moneyDropZone", managers.GetComponent<MoneyDropZone>())
            .Set("productList", Resources.Load<ProductList>("ProductList"));
        Button("StartGame", Canvas("Canvas", 0).transform, 0, 0, 500, 100, "Give change", minigame.StartGame);
    }

    static void CalendarScene()
    {
        GameObject managers = Common();
        Game(managers);
        Transform canvas = Canvas("Canvas", 0).transform;
        Image calendarPanel = Panel("CalendarPanel", canvas);
        string[] weekdays = { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
        var cells = new List<DayContainer>();
        // Six rows of seven make 42 cells. Column and row come from i % 7 and i / 7: i = 8 gives x
        // = -660 + 180 = -480 and y = 330 - 120 = 210, the second cell of the second row. Weekday
        // headers are drawn only over the first row, at y 430.
        for (int i = 0; i < 42; i++)
        {
            float x = -660 + i % 7 * 180, y = 330 - i / 7 * 120;
            if (i < 7) Label("Weekday" + i, calendarPanel.transform, x, 430, 160, 50, weekdays[i]);
            Image cell = Image("Cell" + i, calendarPanel.transform, x, y, 160, 105);
            // Each cell has its own Today marker, a child rect with a label, passed to
            // DayContainer as currentDayImageGO.
            GameObject today = Rect("Cell" + i + "Today", cell.transform, 0, -35, 150, 30).gameObject;
            Label("Cell" + i + "TodayLabel", today.transform, 0, 0, 150, 30, "Today");
            // The cell's Image is both its background and the graphic of the Button added to the
            // same object.
            cells.Add(cell.gameObject.AddComponent<DayContainer>().Set("backgroundImage", cell)
                .Set("button", cell.gameObject.AddComponent<Button>())
                .Set("text", Label("Cell" + i + "Number", cell.transform, -45, 25, 60, 45))
                .Set("eventIcon", Image("Cell" + i + "Icon", cell.transform, 45, 25, 50, 45))
                .Set("currentDayImageGO", today));
        }
        Button("NextDay", calendarPanel.transform, 800, -350, 250, 90, "Next day", () => CalendarManager.Instance.NextDay());

        // The payment panel starts hidden and holds its own money table, built against the scene
        // canvas.
        Image paymentPanel = Panel("PaymentPanel", canvas);
        paymentPanel.gameObject.SetActive(false);
        MoneyTable(managers, canvas.GetComponent<Canvas>(), paymentPanel.transform);
        managers.AddComponent<PaymentEventManager>()
            .Set("nameText", Label("BillName", paymentPanel.transform, 650, 420, 500, 60))
            .Set("descriptionText", Label("BillDescription", paymentPanel.transform, 650, 340, 500, 100))
            .Set("costText", Label("BillCost", paymentPanel.transform, 650, 250, 500, 60));
        Button("Pay", paymentPanel.transform, 650, 100, 300, 90, "Pay", () => PaymentEventManager.Instance.Pay());

        // Each entry takes the PanelController that Panel added, so the CALENDAR and PAYMENT_EVENT
        // tags map to these two panels.
        managers.AddComponent<PanelManager>().Set("panels", new[]
        {
            new PanelInfo { PanelTag = PanelTag.CALENDAR, PanelControllers = new[] { calendarPanel.GetComponent<PanelController>() } },
            new PanelInfo { PanelTag = PanelTag.PAYMENT_EVENT, PanelControllers = new[] { paymentPanel.GetComponent<PanelController>() } }
        });
        // dayContainers holds the cells in creation order, row by row from the top left, so index
        // 0 is the top-left cell.
        managers.AddComponent<CalendarManager>().Set("eventLibrary", Resources.Load<Event_Library>("EventLibrary")).Set("dayContainers", cells.ToArray());
        managers.AddComponent<GroceryOrderManager>().Set("productList", Resources.Load<ProductList>("ProductList"));
        PointerNavigation();
    }

    static void Demo()
    {
        // The Managers object is not needed here, so Common's return value is dropped.
        Common();
        Transform canvas = Canvas("Canvas", 0).transform;

        var demo = new GameObject("CalculatorDemo").AddComponent<CalculatorDemo>();
        demo.numberText = Label<Text>("Number", canvas, -500, 400, 400, 80, "");
        Image pad = Image("Calculator", canvas, -500, 0, 420, 560);
        var digits = new Button[10];
        // Digits 1 to 9 form a 3 by 3 grid, 130 apart across and 100 apart down from y 100: i = 5
        // gives (i - 1) % 3 = 1 and (i - 1) / 3 = 1, so x = 0 and y = 0. Digit 0 sits alone at (0,
        // -220), between Back and OK.
        for (int i = 0; i < 10; i++)
            digits[i] = Button("Digit" + i, pad.transform, i == 0 ? 0 : -130 + (i - 1) % 3 * 130, i == 0 ? -220 : 100 - (i - 1) / 3 * 100, 110, 80, i.ToString());
        // digits is indexed by the digit each button shows, so digitButtons[3] is the button
        // labelled 3.
        demo.calc = pad.gameObject.AddComponent<Calculator>().Set("display", Label<Text>("CalculatorDisplay", pad.transform, 0, 220, 380, 80, "0"))
            .Set("digitButtons", digits).Set("backButton", Button("Back", pad.transform, -130, -220, 110, 80, "<"))
            .Set("okButton", Button("OK", pad.transform, 130, -220, 110, 80, "OK"));
        // The pad is hidden only after its children and fields are set; while inactive, it and its
        // buttons are skipped by Host's find and show.
        pad.gameObject.SetActive(false);
        Button("OpenCalculator", canvas, -500, 300, 400, 80, "Calculator", demo.OnCalcButtonPressed);

        // SetupButton gets an empty label from the Button helper plus a child named Text holding
        // an empty legacy Text; ButtonSetup is given only the string.
        Button setupButton = Button("SetupButton", canvas, 500, 400, 400, 80, "");
        Label<Text>("Text", setupButton.transform, 0, 0, 400, 80, "");
        setupButton.gameObject.AddComponent<ButtonSetup>().buttonText = "Set up by ButtonSetup";

        new GameObject("DeletePlayerPrefs").AddComponent<DeletePlayerPrefs>();

        // Camera.main looks cameras up by the MainCamera tag, and Host's show prints this camera's
        // position.
        var mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
        mainCamera.AddComponent<Camera>();
        mainCamera.transform.position = new Vector3(0, 1, -10);
        // OverviewPoint starts where the camera does, so moving to OVERVIEW first leaves the view
        // unchanged; TabletPoint is nearer and turned 10 degrees about x and 30 about y.
        var overview = new GameObject("OverviewPoint");
        overview.transform.position = new Vector3(0, 1, -10);
        var tabletPoint = new GameObject("TabletPoint");
        tabletPoint.transform.position = new Vector3(2, 1, -3);
        tabletPoint.transform.rotation = Quaternion.Euler(10, 30, 0);
        var mover = new GameObject("CameraMovement").AddComponent<CameraMovementManager>().Set("positions", new[]
        {
            new CameraPosition { CameraPositionTag = CameraPositionTag.OVERVIEW, Transform = overview.transform },
            new CameraPosition { CameraPositionTag = CameraPositionTag.TABLET, Transform = tabletPoint.transform }
        });
        Button("ToTablet", canvas, 500, 250, 400, 80, "Look at the tablet", () => mover.MoveCameraToPositionAsync(CameraPositionTag.TABLET));
        Button("ToOverview", canvas, 500, 150, 400, 80, "Look at the room", () => mover.MoveCameraToPositionAsync(CameraPositionTag.OVERVIEW));
        // The type list adds Camera and FreebieCameraHookupScript as the object is created, as
        // AddComponent would.
        new GameObject("SecurityCamera", typeof(Camera), typeof(FreebieCameraHookupScript));

        var wheel = new GameObject("Wheel", typeof(Rigidbody));
        // The wheel's controller fields are public, so they are assigned directly instead of
        // through Set.
        var wheelController = wheel.AddComponent<ExampleWheelController>();
        wheelController.acceleration = 200;
        wheelController.motionVectorRenderer = new GameObject("WheelRenderer").AddComponent<Renderer>();
        // 90 degrees per second about y makes a full turn every 4 seconds.
        new GameObject("Rotator").AddComponent<ObjectRotator>().Set("rotationPerSecond", new Vector3(0, 90, 0));

        var tablet = new GameObject("Tablet");
        // TabletInput's controller is a TabletDisplayController on the same Tablet object, whose
        // display is a label on the scene canvas.
        tablet.AddComponent<TabletInput>().Set("m_tabletController", tablet.AddComponent<TabletDisplayController>()
            .Set("display", Label("TabletDisplay", canvas, 500, -100, 400, 80, "Tablet display").gameObject));
    }

    // ---- parts shared by the scenes ----------------------------------------------------------

    /// <summary>AppEngine with the framework's SceneManager, the screen fade, the popups and the way back to the menu.</summary>
    static GameObject Common()
    {
        // Sorting orders used here: scene canvas 0, minigame 10, popups 50, balance 60, screen
        // fade 90, AppEngine 100, pointer 200. Higher orders draw on top, so the scene fade covers
        // every canvas but the pointer's.
        GameObject engine = Canvas("AppEngine", 100);
        Image sceneFade = Image("SceneFade", engine.transform, 0, 0, 1920, 1080);
        sceneFade.color = Color.black;
        // Alpha 0 with blocksRaycasts false means the full-screen black image starts invisible and
        // takes no pointer raycasts.
        var fadeGroup = sceneFade.gameObject.AddComponent<CanvasGroup>();
        fadeGroup.alpha = 0;
        fadeGroup.blocksRaycasts = false;
        // AppEngine gets the shared AppSettings asset and an empty legacy Text in the top-right
        // corner as appVersionLabel.
        engine.AddComponent<AppEngine>().Set("appSettings", Resources.Load<AppSettings>("AppSettings"))
            .Set("appVersionLabel", Label<Text>("Version", engine.transform, 860, 510, 200, 50, ""));
        // FadeCanvasGroupUI is given the same CanvasGroup made above, and the framework
        // SceneManager reaches it through this field.
        engine.AddComponent<FrameworkSceneManager>().Set("fadeCanvasGroupUI", engine.AddComponent<FadeCanvasGroupUI>().Set("canvasGroup", fadeGroup));

        GameObject screenFade = Canvas("ScreenFade", 90);
        Image fadeImage = Image("ScreenFadeImage", screenFade.transform, 0, 0, 1920, 1080);
        // Black with alpha 0, so the screen fade image starts invisible.
        fadeImage.color = new Color(0, 0, 0, 0);
        screenFade.AddComponent<ScreenFadeManager>().Set("fadeImage", fadeImage);

        var managers = new GameObject("Managers");
        Transform popupCanvas = Canvas("PopupCanvas", 50).transform;
        Image popupFade = Image("PopupFade", popupCanvas, 0, 0, 1920, 1080);
        popupFade.color = new Color(0, 0, 0, 0);
        // LargePopup is centred on the popup canvas; SmallPopup is placed 600 to the right inside
        // a 10 by 10 anchor rect at (700, 380).
        managers.AddComponent<PopupManager>().Set("fadeImage", popupFade)
            .Set("largePopup", PopupContainer("LargePopup", popupCanvas, 0, 900, 620))
            .Set("smallPopup", PopupContainer("SmallPopup", Rect("SmallPopupAnchor", popupCanvas, 700, 380, 10, 10), 600, 440, 300))
            .Set("congratulationsSprite", new Sprite { name = "congratulations" });
        // Every scene that calls Common gets this button, the Menu included, at the top-left of
        // the popup canvas.
        Button("BackToMenu", popupCanvas, -820, 500, 260, 70, "Menu").gameObject.AddComponent<SceneLoadButton>().Set("sceneToLoad", "Menu");
        return managers;
    }

    /// <summary>What the money games and the calendar share: sound, achievements, the month, the balance.</summary>
    static void Game(GameObject managers)
    {
        var source = managers.AddComponent<AudioSource>();
        // AudioManager plays through the AudioSource added above; each tag has one named clip.
        managers.AddComponent<AudioManager>().Set("audioSource", source).Set("clips", new[]
        {
            new AudioManager.TaggedClip { Tag = AudioTag.PICK, Clip = new AudioClip { name = "pick" } },
            new AudioManager.TaggedClip { Tag = AudioTag.PERFECT, Clip = new AudioClip { name = "perfect" } }
        });
        managers.AddComponent<AchievementManager>().Set("achievementLibrary", Resources.Load<AchievementLibrary>("AchievementLibrary"));
        // The balance label has its own canvas at order 60, drawn above the minigame canvas at 10,
        // at the top centre.
        managers.AddComponent<WalletBalanceViewer>().Set("text", Label("Balance", Canvas("BalanceCanvas", 60).transform, 0, 500, 500, 60));
    }

    /// <summary>A minigame's own canvas, hidden until the game starts, with its panel, money table and question.</summary>
    static (Canvas, Transform) MinigamePanel(GameObject managers, string name, PanelTag tag)
    {
        GameObject canvasObject = Canvas("MinigameCanvas", 10);
        Canvas canvas = canvasObject.GetComponent<Canvas>();
        Image panel = Panel(name, canvasObject.transform);
        panel.gameObject.SetActive(false);
        MoneyTable(managers, canvas, panel.transform);
        var answers = new Button[4];
        // Answer1 to Answer4 stack on the right, 150 apart: y = 250, 100, -50 and -200.
        for (int i = 0; i < 4; i++) answers[i] = Button("Answer" + (i + 1), panel.transform, 650, 250 - i * 150, 400, 110, "");
        managers.AddComponent<QuestionnaireManager>().Set("questionText", Label("Question", panel.transform, 650, 380, 560, 100)).Set("answerButtons", answers);
        // This PanelManager knows only the minigame's panel, under the tag passed in.
        managers.AddComponent<PanelManager>().Set("panels", new[] { new PanelInfo { PanelTag = tag, PanelControllers = new[] { panel.GetComponent<PanelController>() } } });
        // The minigames report the month they are played in, so the scene runs one.
        new GameObject("Month").AddComponent<CalendarManager>().Set("eventLibrary", Resources.Load<Event_Library>("EventLibrary"));
        // The canvas is deactivated after everything under it is built, so the whole minigame
        // stays out of Host's find and show until something activates it.
        canvasObject.SetActive(false);
        return (canvas, panel.transform);
    }

    static void MoneyTable(GameObject managers, Canvas canvas, Transform panel)
    {
        Image zone = Image("DropZone", panel, -300, 120, 900, 480);
        Image wallet = Image("Wallet", panel, -300, -380, 1300, 220);
        RectTransform moneyParent = Rect("Money", panel, 0, 0, 10, 10);
        // prefabs and slots share indexes: entry i of each belongs to denomination i.
        MoneyDenomination[] denominations = EuroDenominations.Common;
        var prefabs = new MoneyGameObject[denominations.Length];
        var slots = new RectTransform[denominations.Length];
        for (int i = 0; i < denominations.Length; i++)
        {
            bool coin = denominations[i].IsCoin;
            // Coins are 60 by 60 and notes 140 by 70; each prefab is named by its denomination's
            // ToString and lies under Money at the panel's centre.
            prefabs[i] = Image(denominations[i].ToString(), moneyParent, 0, 0, coin ? 60 : 140, coin ? 60 : 70).gameObject
                .AddComponent<MoneyGameObject>().Set("moneyDenomination", denominations[i]);
            // Slots run left to right across the wallet, 130 apart from x -585: i = 2 gives -585 +
            // 260 = -325.
            slots[i] = Rect("Slot" + denominations[i], wallet.transform, -585 + i * 130, -20, 10, 10);
        }
        managers.AddComponent<Wallet>().Set("moneyDenominationTransforms", prefabs).Set("moneyPositions", slots).Set("walletDropZone", wallet.rectTransform);
        managers.AddComponent<MoneyDropZone>().Set("dropZoneRect", zone.rectTransform).Set("dropZoneBackground", zone);
        managers.AddComponent<MoneyManager>();
        // MoneyGameobjectManager gets the same prefab array as Wallet, and as tableRect the drop
        // zone's rect that MoneyDropZone also receives.
        managers.AddComponent<MoneyGameobjectManager>().Set("moneyPrefabs", prefabs).Set("tableRect", zone.rectTransform)
            .Set("moneyParent", moneyParent).Set("canvas", canvas);
    }

    static void PointerNavigation()
    {
        // Only scenes that call this get an EventSystem; the pointer canvas sorts at 200, above
        // every other canvas built here.
        var eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject canvas = Canvas("PointerCanvas", 200);
        Image pointer = Image("Pointer", canvas.transform, 0, 0, 40, 40);
        new GameObject("PointerNavigation").AddComponent<PointerNavigationController>().Set("eventSystem", eventSystem)
            .Set("pointerCanvas", canvas.GetComponent<Canvas>()).Set("pointerRectTransform", pointer.rectTransform);
    }

    static PopupContainer PopupContainer(string name, Transform parent, float x, float width, float height)
    {
        // Positions follow height: for LargePopup's 620 the title is at y 260, the content at 170
        // and the button at -250, each measured from the container's centre.
        Image background = Image(name, parent, x, 0, width, height);
        Transform templates = Templates(background.transform);
        // The text and image templates lie under an inactive Templates child, and rightButtonText
        // is the label the Button overload hands back through out.
        return background.gameObject.AddComponent<PopupContainer>()
            .Set("titleText", Label(name + "Title", background.transform, 0, height / 2 - 50, width - 40, 60))
            .Set("contentParent", Rect(name + "Content", background.transform, 0, height / 2 - 140, width - 40, 10))
            .Set("textTemplate", Label(name + "Text", templates, 0, 0, width - 40, 80))
            .Set("imageTemplate", Image(name + "Image", templates, 0, 0, 160, 80))
            .Set("rightButton", Button(name + "Button", background.transform, 0, 60 - height / 2, 260, 80, "", out TMP_Text label))
            .Set("rightButtonText", label);
    }

    // ---- UI building blocks ------------------------------------------------------------------

    static Image Panel(string name, Transform canvas)
    {
        Image panel = Image(name, canvas, 0, 0, 1920, 1080);
        // PanelInfo entries fetch this PanelController with GetComponent, so every panel needs
        // one.
        panel.gameObject.AddComponent<PanelController>();
        return panel;
    }

    /// <summary>Prefab-like originals: kept out of the scene under an inactive holder.</summary>
    static Transform Templates(Transform parent)
    {
        Transform templates = Rect("Templates", parent, 0, 0, 10, 10);
        templates.gameObject.SetActive(false);
        return templates;
    }

    static GameObject Canvas(string name, int sortingOrder)
    {
        // The canvas object gets a RectTransform when created, so the children Rect builds can be
        // positioned relative to it.
        var canvas = new GameObject(name, typeof(RectTransform));
        canvas.AddComponent<Canvas>().sortingOrder = sortingOrder;
        return canvas;
    }

    static RectTransform Rect(string name, Transform parent, float x, float y, float width, float height)
    {
        var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        // worldPositionStays false keeps the local values, so x and y are offsets from the
        // parent's anchor; with the default centred anchors, sizeDelta is the width and height
        // themselves.
        rect.SetParent(parent, false);
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    static Image Image(string name, Transform parent, float x, float y, float width, float height) =>
        Rect(name, parent, x, y, width, height).gameObject.AddComponent<Image>();

    static TMP_Text Label(string name, Transform parent, float x, float y, float width, float height, string text = "") =>
        Label<TextMeshProUGUI>(name, parent, x, y, width, height, text);

    static T Label<T>(string name, Transform parent, float x, float y, float width, float height, string text) where T : Graphic
    {
        T label = Rect(name, parent, x, y, width, height).gameObject.AddComponent<T>();
        // Labels take no raycasts, so a click on a button's text reaches the button's image.
        label.raycastTarget = false;
        // Only TMP and legacy Text get the string; any other Graphic type comes back with no text.
        if (label is TMP_Text tmp) tmp.text = text;
        else if (label is Text uiText) uiText.text = text;
        return label;
    }

    static Button Button(string name, Transform parent, float x, float y, float width, float height, string text, UnityEngine.Events.UnityAction onClick = null) =>
        Button(name, parent, x, y, width, height, text, out _, onClick);

    static Button Button(string name, Transform parent, float x, float y, float width, float height, string text, out TMP_Text label, UnityEngine.Events.UnityAction onClick = null)
    {
        Image image = Image(name, parent, x, y, width, height);
        var button = image.gameObject.AddComponent<Button>();
        // The label child has the button's full size at its centre and is named after the button
        // with a Label suffix.
        label = Label(name + "Label", image.transform, 0, 0, width, height, text);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>Sets a serialized field, as the scene file would.</summary>
    public static T Set<T>(this T target, string field, object value) where T : Object
    {
        // Walks from the runtime type up through its bases, one level at a time with DeclaredOnly,
        // because GetField on a type does not return private fields declared on a base class; the
        // most derived match wins.
        for (System.Type type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (info == null) continue;
            // SetValue throws when value does not fit the field's type, so a wrong value fails
            // while the scene is built.
            info.SetValue(target, value);
            return target;
        }
        // No class in the chain declares the field, so the call fails instead of leaving the field
        // unset.
        throw new System.MissingFieldException(target.GetType().Name, field);
    }
}
