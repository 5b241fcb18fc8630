// The start: does the Unity player's part, a scene's objects and frames.
using System.Net;
using BelraVio.CrossPromotion;
using UnityEngine;
using UnityEngine.UI;

// HttpClient requests go through the new PromotionServer as their proxy, so that local server
// answers every request the scene makes, whatever host it names.
HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + new PromotionServer().port);
// The first command-line argument sets the game's identifier. Without one, the scene runs as
// com.example.farm.
Application.identifier = args.Length > 0 ? args[0] : "com.example.farm";
Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
var button = new GameObject();
var image = button.AddComponent<Image>();
button.AddComponent<Button>();
button.AddComponent<Animation>();
var promotion = button.AddComponent<CrossPromotion>();
promotion.Bagde = new GameObject().AddComponent<Image>();
var closeButton = promotion.CrossButton = new GameObject();
var manager = new GameObject();
var panel = manager.AddComponent<CheckIntenet>().Panel = new GameObject();
var cross = manager.AddComponent<CrossIcon>();
var iconPanel = cross.IConPanel = new GameObject();
cross.CrossButton = closeButton;
closeButton.AddComponent<Button>().onClick.AddListener(cross.CrossWork);
// GameObjects start inactive in this engine. Activating each one sends Awake and OnEnable to its
// behaviours, and their Start runs on the next frame.
foreach (var gameObject in new[] { closeButton, iconPanel, panel, manager, button }) gameObject.SetActive(true);

// Each frame moves the engine clock forward by 0.1 seconds, so Run(10) is one second and Run(80)
// is about eight.
void Run(int frames) { while (frames-- > 0) MonoBehaviour.RunFrame(0.1f); }
void Report(string what, bool shown) => Console.WriteLine($"Host: {what} {(shown ? "shown" : "hidden")}");
void Click(string name, GameObject target, bool shown)
{
    Console.WriteLine(shown ? $"Host: click on the {name}" : $"Host: the {name} is hidden");
    // A click goes only to a shown target, and it calls the Button's listeners directly.
    if (shown) target.GetComponent<Button>().onClick.Invoke();
}

Run(10);
Click("promotion button", button, image.enabled);
// Five more seconds pass before the second click; the tests expect the promoted icons to take
// turns at that interval.
Run(50);
Click("promotion button", button, image.enabled);
Click("close button", closeButton, closeButton.activeSelf);
Report("icon panel", iconPanel.activeSelf);
// The tests expect a close to hide the icon panel for eight seconds, so by now it should be back.
Run(80);
Report("eight seconds later, icon panel", iconPanel.activeSelf);
// The tests expect one frame while unreachable to hide the panel, and a frame after reachability
// returns to show it again.
Application.internetReachability = NetworkReachability.NotReachable;
Run(1);
Report("unreachable, panel", panel.activeSelf);
Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
Run(50);
Report("reachable, panel", panel.activeSelf);
