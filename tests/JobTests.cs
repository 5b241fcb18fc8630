/*
 * xUnit tests that build the promotion button, the offline panel and the close icon on the engine
 * from stubs, then drive frames and check the results. Promote wires a button with Image, Button,
 * Animation and CrossPromotion and points HttpClient's proxy at the shared PromotionServer. It
 * then runs frames until the Image is enabled or one second has passed. Assertions read component
 * state, Application.lastOpenedURL and the console output captured in log.
 */
using System.Net;
using BelraVio.CrossPromotion;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class, as the tests share the engine's clock.
public class JobTests
{
    const string store = "https://play.google.com/store/apps/details?id=";
    static readonly PromotionServer server = new();
    /// <summary>
    /// xUnit makes a new instance for each test, so each test's log holds only what that test
    /// printed.
    /// </summary>
    readonly StringWriter log = new();

    CrossPromotion Promote(string id = "com.example.farm", int port = 0)
    {
        // Sends Console output, which includes Debug.Log and OpenURL lines, into this test's log.
        Console.SetOut(log);
        // A nonzero port replaces the server's port. The theory passes 1, where nothing listens,
        // and expects "Connection refused" in the log.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + (port > 0 ? port : server.port));
        Application.identifier = id;
        var button = new GameObject();
        var image = button.AddComponent<Image>();
        button.AddComponent<Button>();
        button.AddComponent<Animation>();
        var promotion = button.AddComponent<CrossPromotion>();
        promotion.Bagde = new GameObject().AddComponent<Image>();
        promotion.CrossButton = new GameObject();
        // The cross button is activated here, so a false activeSelf later means something
        // deactivated it after this point.
        promotion.CrossButton.SetActive(true);
        button.SetActive(true);
        // At most ten frames of 0.1 seconds run, which is one engine second, and the loop stops as
        // soon as the Image is enabled.
        for (int frame = 0; frame < 10 && !image.enabled; frame++) MonoBehaviour.RunFrame(0.1f);
        return promotion;
    }

    [Fact]
    public void PromotionShowsForAnEnabledGameOfAGroup()
    {
        var promotion = Promote();
        Assert.True(promotion.GetComponent<Image>().enabled && promotion.Bagde.enabled && promotion.CrossButton.activeSelf);
    }

    [Fact]
    public void PromotedGamesAreTheOtherGamesOfTheGroup()
    {
        // Expects the farm game's two group mates, racing before puzzle, as store URLs.
        Assert.Equal(new[] { store + "com.example.racing", store + "com.example.puzzle" }, Promote().CrossPromotionApps.Select(app => app.url));
    }

    [Fact]
    public void IconsTakeTurnsEveryFiveSeconds()
    {
        var image = Promote().GetComponent<Image>();
        Assert.Equal("IconAnim", image.GetComponent<Animation>().playing);
        // Fifty frames of 0.1 seconds make five seconds. Throughout them the icon's texture must
        // stay 64 wide, and once they pass the next icon, 48 wide, must show.
        for (int frame = 0; frame < 50; frame++)
        {
            Assert.Equal(64, image.sprite.texture.width);
            MonoBehaviour.RunFrame(0.1f);
        }
        Assert.Equal(48, image.sprite.texture.width);
    }

    [Fact]
    public void ClickOpensTheStorePageOfTheGameOnShow()
    {
        var promotion = Promote();
        // Turning the object off and on sends OnDisable and then OnEnable, and the deactivation
        // drops this behaviour's pending coroutines.
        promotion.gameObject.SetActive(false);
        promotion.gameObject.SetActive(true);
        for (int frame = 0; frame < 10; frame++) MonoBehaviour.RunFrame(0.1f);
        promotion.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(store + "com.example.puzzle", Application.lastOpenedURL);
        // Splitting on "OpenURL" gives two parts only when exactly one URL was opened, so the
        // click opened one page.
        Assert.Equal(2, log.ToString().Split("OpenURL").Length);
    }

    [Theory]
    [InlineData("com.example.unknown", 0, "PackageName Missmatch")]
    [InlineData("com.example.golf", 0, "Group2")]
    [InlineData("com.example.farm", 1, "Connection refused")]
    public void NothingShowsWithoutAnEnabledGroup(string id, int port, string logged)
    {
        var promotion = Promote(id, port);
        Assert.Contains(logged, log.ToString());
        // With no enabled group, none of the button image, badge or cross button may be shown.
        Assert.False(promotion.GetComponent<Image>().enabled || promotion.Bagde.enabled || promotion.CrossButton.activeSelf);
    }

    [Fact]
    public void OfflinePanelIsHiddenWhileUnreachable()
    {
        var manager = new GameObject();
        var panel = manager.AddComponent<CheckIntenet>().Panel = new GameObject();
        // The panel is active first, so the unreachable frame must actively hide it.
        panel.SetActive(true);
        manager.SetActive(true);
        Application.internetReachability = NetworkReachability.NotReachable;
        MonoBehaviour.RunFrame(0.1f);
        Assert.False(panel.activeSelf);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        MonoBehaviour.RunFrame(0.1f);
        Assert.True(panel.activeSelf);
    }

    [Fact]
    public void CloseHidesTheIconForEightSeconds()
    {
        var manager = new GameObject();
        var cross = manager.AddComponent<CrossIcon>();
        cross.IConPanel = new GameObject();
        cross.CrossButton = new GameObject();
        foreach (var gameObject in new[] { manager, cross.IConPanel, cross.CrossButton }) gameObject.SetActive(true);
        cross.CrossWork();
        // 7.9 seconds after CrossWork both objects are still hidden. The next 0.2 seconds brings
        // the clock to 8.1, past the eight-second mark, so both must be shown.
        MonoBehaviour.RunFrame(7.9f);
        Assert.False(cross.IConPanel.activeSelf || cross.CrossButton.activeSelf);
        MonoBehaviour.RunFrame(0.2f);
        Assert.True(cross.IConPanel.activeSelf && cross.CrossButton.activeSelf);
    }
}
