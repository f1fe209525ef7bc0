/*
 * Base class for the test classes. Its constructor puts every test on the same starting state: it
 * resets the engine host, sets several static fields through reflection, clears recorded ad
 * requests, installs a plain store and starts the host. Tests then drive the game with text
 * commands sent to Host.Execute, find scene objects by slash-separated paths and read values from
 * their components. The assembly attribute stops tests from running in parallel, since they all
 * share this static state.
 */
using System.Linq;
using System.Reflection;
using GoogleMobileAds.iOS;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from a fresh process: no saved prefs, first start pending, the host program
// started on the main menu, the store answering unpaid.
public abstract class GameTest
{
    /// <summary>
    /// Covers static and instance fields, public and non-public, so SetStatic and Get can reach
    /// private members.
    /// </summary>
    const BindingFlags AnyField = BindingFlags.Static | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    protected GameTest()
    {
        // The engine reset and static fields come before Host.Start, so the first scene loads with
        // these values in place.
        EngineHost.Reset();
        SetStatic(typeof(Configration), "canInitiate", true);
        SetStatic(typeof(GoogleMobileAdsDemoScript), "mainMenuCount", 0);
        SetStatic(typeof(GoogleMobileAdsDemoScript), "interstitial", null);
        SetStatic(typeof(GoogleMobileAdsDemoScript), "hasRequestedIntersitial", false);
        GoogleMobileAdsDemoScript.isGameInProgress = false;
        Externs.Requests.Clear();
        Stores.Store.Instance = new Stores.Store();
        Host.Start();
    }

    /// <summary>
    /// GetField returns null for a name it cannot find, so a renamed field makes SetValue throw and
    /// fails every test during construction.
    /// </summary>
    protected static void SetStatic(System.Type type, string field, object value) { type.GetField(field, AnyField).SetValue(null, value); }
    protected static T Get<T>(object target, string field) { return (T)target.GetType().GetField(field, AnyField).GetValue(target); }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            string output = Host.Execute(command);
            // Only a reply starting with "no active object" fails the step; the message is
            // prefixed with the command to show which step it was.
            Xunit.Assert.False(output.StartsWith("no active object"), command + ": " + output);
        }
    }

    /// <summary>A scene object, active or not, by name or by a path such as Car_1/Selected.</summary>
    protected static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        // Only the first segment is matched against all scene objects, inactive ones included;
        // later segments go through children, and a missing link gives null instead of throwing.
        Transform t = EngineHost.SceneObjects.Where(g => g.name == names[0]).Select(g => g.transform).FirstOrDefault();
        foreach (string name in names.Skip(1)) t = t == null ? null : t.FindChild(name);
        return t == null ? null : t.gameObject;
    }

    protected static bool Shown(string path) { GameObject go = Find(path); return go != null && go.activeInHierarchy; }
    /// <summary>
    /// Throws if the object or its text mesh is missing.
    /// </summary>
    protected static string Text(string path) { return Find(path).GetComponent<tk2dTextMesh>().text; }

    protected static Configration Config { get { return Find("SceneRoot").GetComponent<Configration>(); } }
    protected static GamePlaySceneHandler Game { get { return Find("SceneRoot").GetComponent<GamePlaySceneHandler>(); } }
    protected static CarController Player { get { return Find("PlayerCar").GetComponent<CarController>(); } }
    protected static Rigidbody2D Body(string car) { return Find(car).transform.FindChild("Body").GetComponent<Rigidbody2D>(); }

    protected static void OpenUpgrades() { Run("click SelectTheme", "click Theme_1", "click Stage_1", "click Car_1"); }

    /// <summary>From the main menu to a running race: stage 1, car 1, tutorial closed, countdown over.</summary>
    protected static void StartRace()
    {
        OpenUpgrades();
        Run("click Play", "click OkPopupButton", "wait 4.2");
    }

    protected static GameObject Make(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }
}
