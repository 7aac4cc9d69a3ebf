/*
 * Tests keyboard pointer navigation, the navigation visibility filter, dragging money between drop
 * zone and wallet, camera movement and behaviours of the Demo scene. Press sends a key through
 * Engine and runs one frame so code reading input that frame sees it. Current reads the
 * controller's private currentTarget and returns its Identity, which the tests cast to Component
 * or MoneyGameObject.
 */
using System.Linq;
using AldaRio.General;
using AldaRio.PointerNavigation;
using Money;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class NavigationTests : Play
{
    static void Press(KeyCode key)
    {
        Engine.PressKey(key);
        Host.Run(Host.FrameTime);
    }

    static Object Current() => ((PointerNavigationTarget)Field(Get<PointerNavigationController>(), "currentTarget")).Identity;

    [Fact]
    public void KeysMoveThePointerAndInteract()
    {
        Load("CountAmount");
        // K switches navigation on, targeting BackToMenu first with the pointer at its x and y.
        Press(KeyCode.K);
        Assert.True(PointerNavigationController.IsEnabled);
        Assert.Equal("BackToMenu", Current().name);
        Vector3 pointer = Host.Find("Pointer").transform.position;
        Vector3 target = ((Component)Current()).transform.position;
        Assert.Equal((target.x, target.y), (pointer.x, pointer.y));

        // Right arrow cycles through the two buttons and wraps around; left goes back.
        Press(KeyCode.RightArrow);
        Assert.Equal("StartGame", Current().name);
        Press(KeyCode.RightArrow);
        Assert.Equal("BackToMenu", Current().name);
        Press(KeyCode.LeftArrow);
        Assert.Equal("StartGame", Current().name);

        // Return activates StartGame, which opens the count panel.
        Press(KeyCode.Return);
        Host.Run(0.5f);
        Assert.NotNull(Host.Find("CountPanel"));

        // Presses one Down for every two Left, up to 40 keys, until a money object is targeted;
        // IsType fails if none is reached.
        for (int i = 0; i < 40 && !(Current() is MoneyGameObject); i++) Press(i % 3 == 0 ? KeyCode.DownArrow : KeyCode.LeftArrow);
        var money = Assert.IsType<MoneyGameObject>(Current());
        int zoneTotal = MoneyDropZone.Instance.GetTotalValueInCents();
        // Space moves the targeted note from the zone to the wallet.
        Press(KeyCode.Space);
        Assert.Equal(zoneTotal - money.MoneyDenomination.ValueInCents, MoneyDropZone.Instance.GetTotalValueInCents());
        Assert.Equal(1, Wallet.Instance.GetBreakdown().GetCount(money.MoneyDenomination));

        Press(KeyCode.K);
        Assert.False(PointerNavigationController.IsEnabled);
        Assert.Null(Host.Find("Pointer"));
    }

    [Fact]
    public void HiddenOffScreenAndCoveredControlsAreSkipped()
    {
        var eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        // Each control is a 200 × 100 image button placed relative to its parent's centre.
        Button Control(string name, Transform parent, float x, float y)
        {
            var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rect.SetParent(parent, false);
            rect.anchoredPosition = new Vector2(x, y);
            rect.sizeDelta = new Vector2(200, 100);
            rect.gameObject.AddComponent<Image>();
            return rect.gameObject.AddComponent<Button>();
        }
        Control("Visible", canvas.transform, 0, 0);
        Control("Disabled", canvas.transform, 0, 300).interactable = false;
        var group = new GameObject("Group", typeof(RectTransform));
        group.transform.SetParent(canvas.transform, false);
        group.AddComponent<CanvasGroup>().blocksRaycasts = false;
        Control("InHiddenGroup", group.transform, -400, 300);
        Control("OffScreen", canvas.transform, 1000, 0);
        // Cover is added after Covered at the same spot, so it lies on top and hides Covered even
        // though it is not interactable itself.
        Control("Covered", canvas.transform, 400, 0);
        Control("Cover", canvas.transform, 400, 0).interactable = false;
        // CornerCovered spans x −500 to −300 and y −50 to 50, while the 30 × 30 CornerCover at
        // (−310, 45) overlaps only its corner, so both are kept.
        Control("CornerCovered", canvas.transform, -400, 0);
        ((RectTransform)Control("CornerCover", canvas.transform, -310, 45).transform).sizeDelta = new Vector2(30, 30);

        var targets = new PointerNavigationScanner().Scan();
        new PointerNavigationVisibilityFilter(new PointerNavigationVisibilityFilterCreateInfo { EventSystem = eventSystem }).Filter(targets);

        // Sorting the names makes the check independent of scan order.
        Assert.Equal(new[] { "CornerCover", "CornerCovered", "Visible" }, targets.Select(t => t.RectTransform.name).OrderBy(n => n));
    }

    [Fact]
    public void DraggedMoneyCountsWhereItIsDropped()
    {
        Load("CountAmount");
        Host.Click("StartGame");
        Host.Run(0.5f);
        MoneyGameObject money = Object.FindObjectsByType<MoneyGameObject>(FindObjectsInactive.Exclude, FindObjectsSortMode.None).First();
        int value = money.MoneyDenomination.ValueInCents, zoneTotal = MoneyDropZone.Instance.GetTotalValueInCents();
        Image zone = Host.Find("DropZone").GetComponent<Image>();
        var data = new PointerEventData(EventSystem.current);

        // Beginning a drag takes the note's value out of the zone.
        money.OnBeginDrag(data);
        Assert.Equal(zoneTotal - value, MoneyDropZone.Instance.GetTotalValueInCents());
        money.OnDrag(data);
        // The zone turns yellow while the note is over it and white once the delta carries it to
        // the wallet.
        Assert.Equal(Color.yellow, zone.color);
        data.delta = (Vector2)(Host.Find("Wallet").transform.position - money.transform.position);
        money.OnDrag(data);
        Assert.Equal(Color.white, zone.color);
        money.OnEndDrag(data);
        Assert.Equal(1, Wallet.Instance.GetBreakdown().GetCount(money.MoneyDenomination));

        money.OnBeginDrag(data);
        Assert.Equal(0, Wallet.Instance.GetBreakdown().GetCount(money.MoneyDenomination));
        data.delta = (Vector2)(zone.transform.position - money.transform.position);
        money.OnDrag(data);
        money.OnEndDrag(data);
        // Dragging it back from the wallet and dropping it on the zone restores the zone's first
        // total.
        Assert.Equal(zoneTotal, MoneyDropZone.Instance.GetTotalValueInCents());

        // A note dropped over both the zone and the wallet lies in one of them only.
        money.OnBeginDrag(data);
        ((RectTransform)money.transform).sizeDelta = new Vector2(140, 400);
        data.delta = (Vector2)((zone.transform.position + Host.Find("Wallet").transform.position) / 2 - money.transform.position);
        money.OnDrag(data);
        money.OnEndDrag(data);
        // The zone regaining its first total and a wallet count of 0 show the zone took the note.
        Assert.Equal(zoneTotal, MoneyDropZone.Instance.GetTotalValueInCents());
        Assert.Equal(0, Wallet.Instance.GetBreakdown().GetCount(money.MoneyDenomination));
    }

    [Fact]
    public void CameraMovesToTheViewpointOverItsDuration()
    {
        Load("Demo");
        Host.Click("ToTablet");
        Host.Run(2);
        var mover = Get<CameraMovementManager>();
        // After 2 s the camera is still travelling, between x 0.1 and 1.9.
        Assert.True(mover.IsMoving);
        Vector3 halfway = Camera.main.transform.position;
        Assert.InRange(halfway.x, 0.1f, 1.9f);

        Host.Click("ToOverview");
        Host.Run(2.2f);
        Assert.False(mover.IsMoving);
        // A move started mid-flight ends exactly on the overview's position and rotation.
        Assert.Equal(new Vector3(2, 1, -3), Camera.main.transform.position);
        Assert.Equal(Quaternion.Euler(10, 30, 0), Camera.main.transform.rotation);
    }

    [Fact]
    public void SceneBehavioursOfTheDemo()
    {
        Load("Demo");
        Press(KeyCode.F12);
        Assert.Null(Host.Find("TabletDisplay"));
        Press(KeyCode.F12);
        Assert.NotNull(Host.Find("TabletDisplay"));

        for (int i = 0; i < 10; i++) Press(KeyCode.UpArrow);
        var wheel = Get<Rigidbody>();
        // Ten frames of Up give −200 × frame time × 10 on x, so the wheel speeds up by −200 per
        // second held.
        Assert.Equal(-200 * Host.FrameTime * 10, wheel.angularVelocity.x, 3);
        Material material = Get<Renderer>().material;
        // The values fit a step of 0.025 per pressed frame: 10 × 0.025 = 0.25, then 0.25 − 20 ×
        // 0.025 = −0.25.
        Assert.Equal(0.25f, material.GetFloat(Shader.PropertyToID("_MotionAmount")));
        for (int i = 0; i < 20; i++) Press(KeyCode.DownArrow);
        Assert.Equal(-0.25f, material.GetFloat(Shader.PropertyToID("_MotionAmount")));

        Quaternion start = Host.Find("Rotator").transform.rotation;
        Host.Run(1);
        // After 1 s the rotator has turned 90° about Y; the absolute dot product ignores the sign
        // difference between q and −q.
        Assert.Equal(1f, Mathf.Abs(Quaternion.Dot(Quaternion.Euler(0, 90, 0) * start, Host.Find("Rotator").transform.rotation)), 3);

        var setup = Get<ButtonSetup>();
        Assert.Equal("Set up by ButtonSetup", Text("Text"));
        setup.buttonText = "Changed";
        Host.Run(Host.FrameTime);
        // Changing buttonText shows up after one frame.
        Assert.Equal("Changed", Text("Text"));

        var security = Get<FreebieCameraHookupScript>();
        // SecurityCamera refers to the Camera on the script's own object.
        Assert.Same(security.GetComponent<Camera>(), security.SecurityCamera);
    }
}
