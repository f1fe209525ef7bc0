/*
 * The host program: does the engine's part (loads MainMenuScene, runs frames) and turns typed
 * commands into what a player's finger and the physics engine would report. README.md lists the
 * commands.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Host
{
    /// <summary>
    /// The cars the ground command touches when no car is named, and the ones Screen reports on. In
    /// both places a name with no object in the scene is skipped.
    /// </summary>
    static readonly string[] carNames = { "PlayerCar", "Car1", "Car2", "Car3", "Car4" };

    public static void Start()
    {
        // Register runs first because LoadScene and the cars' and terrain's resource loads look up
        // builders by the names it registers.
        Scenes.Register();
        EngineHost.LoadScene("MainMenuScene");
        EngineHost.Frame();
    }

    public static void Main()
    {
        Start();
        string line;
        // The loop ends at end of input, at a "quit" line, or when the game itself asks EngineHost
        // to quit.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            string output = Execute(line);
            if (output.Length > 0) Console.Write(output);
        }
    }

    /// <summary>Runs one typed command and gives back what it prints.</summary>
    public static string Execute(string line)
    {
        // Text after '#' is dropped and runs of spaces collapse. For example, "drag CellsBg -200 #
        // swipe" gives the three tokens drag, CellsBg and -200.
        string[] args = line.Split('#')[0].Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (args.Length == 0) return string.Empty;
        try
        {
            switch (args[0])
            {
                // A click is a drag of zero pixels. The press lands on the frame inside Tap, and
                // the release is delivered by the Frame call at the end of Execute.
                case "click": Tap(Find(args[1]), 0); break;
                case "drag": Tap(Find(args[1]), float.Parse(args[2], CultureInfo.InvariantCulture)); break;
                case "press":
                    // Press and release call the pointer handlers on the object directly with an
                    // empty PointerEventData, so the mouse position plays no part.
                    foreach (IPointerEnterHandler h in Find(args[1]).GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(new PointerEventData());
                    break;
                case "release":
                    foreach (IPointerExitHandler h in Find(args[1]).GetComponents<IPointerExitHandler>()) h.OnPointerExit(new PointerEventData());
                    break;
                case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[1])); break;
                // Wait returns early, so only the frames run by RunSeconds pass and the usual
                // trailing Frame is not added.
                case "wait": EngineHost.RunSeconds(float.Parse(args[1], CultureInfo.InvariantCulture)); return string.Empty;
                // "ground on" sets every present car touching the terrain, while "ground off Car2"
                // changes only that car.
                case "ground": Ground(args[1] == "on", args.Length > 2 ? new[] { args[2] } : carNames); break;
                case "trigger":
                    // "trigger A B" hands A's components the body collider of car B, as if B's
                    // body had entered A's 2D trigger. For example, "trigger FinishLine Car1".
                    Find(args[1]).SendMessage("OnTriggerEnter2D", Find(args[2] + "/Body/Colliders/BodyCollider").GetComponent<Collider2D>());
                    break;
                case "hide": Find(args[1]).SendMessage("OnBecameInvisible", null); break;
                case "show": Find(args[1]).SendMessage("OnBecameVisible", null); break;
                case "pause": EngineHost.Broadcast("OnApplicationPause", args[1] == "on"); break;
                case "set": Set(Find(args[1]), args[2]); break;
                case "screen": return Screen();
                default: return "unknown command: " + args[0] + "\n";
            }
        }
        catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
        {
            return e.Message + "\n";
        }
        EngineHost.Frame();
        // A scene loads at the end of a frame; one more lets its scripts start.
        if (Time.timeSinceLevelLoad == 0) EngineHost.Frame();
        return string.Empty;
    }

    // An active object by name, or by a path such as Car2/Body where names repeat.
    static GameObject Find(string path)
    {
        // Only the first name goes through GameObject.Find, which sees active objects only. Later
        // names go down the hierarchy with FindChild, which can return an inactive child, so the
        // activeInHierarchy check below rejects it.
        string[] names = path.Split('/');
        GameObject go = GameObject.Find(names[0]);
        for (int i = 1; go != null && i < names.Length; i++)
        {
            Transform child = go.transform.FindChild(names[i]);
            go = child == null ? null : child.gameObject;
        }
        if (go == null || !go.activeInHierarchy) throw new ArgumentException("no active object " + path);
        return go;
    }

    // Mouse down on the object's screen point, moved dx pixels over five frames, up on the last.
    static void Tap(GameObject go, float dx)
    {
        Camera cam = Camera.main;
        // The nearest camera among the object and its ancestors wins. HUD buttons under UICamera
        // are therefore projected through it rather than through the main camera, which follows
        // the car.
        for (Transform t = go.transform; t != null; t = t.parent)
            if (t.GetComponent<Camera>() != null) cam = t.GetComponent<Camera>();
        Vector3 point = cam.WorldToScreenPoint(go.transform.position);
        EngineHost.SetMouse(point, true);
        EngineHost.Frame();
        // With dx = -200, steps 1 to 4 hold the mouse down at -40, -80, -120 and -160 pixels, and
        // the release at -200 is left for Execute's closing frame. With dx = 0 the loop is
        // skipped.
        for (int step = 1; dx != 0 && step < 5; step++)
        {
            EngineHost.SetMouse(point + new Vector3(dx * step / 5, 0, 0), true);
            EngineHost.Frame();
        }
        EngineHost.SetMouse(point + new Vector3(dx, 0, 0), false);
    }

    /// <summary>
    /// This needs an object tagged Terrain, which exists only once the race has built it. Cars that
    /// are absent from the scene, including a named one, are skipped without an error.
    /// </summary>
    static void Ground(bool touching, IEnumerable<string> cars)
    {
        GameObject terrain = GameObject.FindGameObjectWithTag("Terrain");
        if (terrain == null) throw new ArgumentException("no terrain yet");
        foreach (string car in cars.Where(c => GameObject.Find(c) != null))
            foreach (string tyre in new[] { "FrontTyre", "BackTyre" })
                EngineHost.Collide(Find(car + "/" + tyre), terrain, touching);
    }

    /// <summary>
    /// A toggle group takes an integer index. Anything else is parsed as a float and written to
    /// every progress bar and scrollbar on the object, and an object with neither ignores the
    /// value.
    /// </summary>
    static void Set(GameObject go, string value)
    {
        tk2dUIToggleButtonGroup group = go.GetComponent<tk2dUIToggleButtonGroup>();
        if (group != null) { group.SelectedIndex = int.Parse(value); return; }
        float number = float.Parse(value, CultureInfo.InvariantCulture);
        foreach (tk2dUIProgressBar bar in go.GetComponents<tk2dUIProgressBar>()) bar.Value = number;
        foreach (tk2dUIScrollbar bar in go.GetComponents<tk2dUIScrollbar>()) bar.Value = number;
    }

    static string Screen()
    {
        List<GameObject> shown = EngineHost.SceneObjects.Where(g => g.activeInHierarchy).ToList();
        StringBuilder text = new StringBuilder("scene: " + Application.loadedLevelName + "\n");
        text.Append("panels: " + string.Join(", ", shown.Where(g => g.name.EndsWith("Panel") || g.name.EndsWith("Popup")).Select(g => g.name)) + "\n");
        text.Append("buttons: " + string.Join(", ", shown.Where(IsButton).Select(g => g.name)) + "\n");
        foreach (GameObject go in shown)
        {
            tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
            // A text whose direct parent is a stage cell is left out, because the cell gets its
            // own summary line below.
            if (mesh != null && mesh.text.Length > 0 && go.transform.parent.GetComponent<StageCellHandler>() == null) text.Append("  " + Label(go) + ": " + mesh.text + "\n");
            StageCellHandler cell = go.GetComponent<StageCellHandler>();
            if (cell != null)
                text.Append(string.Format(CultureInfo.InvariantCulture, "  {0}: {1} at x {2:0.0}\n", go.name,
                    cell.DarkSprite.activeSelf ? "locked" : cell.StarsGameObj.Count(s => s.activeSelf) + " stars", go.transform.position.x));
        }
        foreach (string car in carNames.Where(c => GameObject.Find(c) != null))
        {
            Transform body = GameObject.Find(car).transform.FindChild("Body");
            Rigidbody2D rb = body.GetComponent<Rigidbody2D>();
            text.Append(string.Format(CultureInfo.InvariantCulture, "  {0}: x {1:0.0}, speed {2:0.0}, angle {3:0}\n", car, body.position.x, rb.velocity.x, body.eulerAngles.z));
        }
        GameObject fill = GameObject.Find("FillNos");
        // The bar reads as one minus the clip rectangle's y, so a ClipRect.y of 0.25 prints 0.75.
        if (fill != null) text.Append(string.Format(CultureInfo.InvariantCulture, "  nitro bar: {0:0.00}\n", 1 - fill.GetComponent<tk2dClippedSprite>().ClipRect.y));
        // Only stars whose parent name ends in Popup are listed, such as Star1 to Star5 of
        // GameOverPopup. Stage-cell stars sit under StageCell and are excluded.
        IEnumerable<string> stars = shown.Where(g => g.name.StartsWith("Star") && g.transform.parent.name.EndsWith("Popup")).Select(g => g.name);
        if (stars.Any()) text.Append("  stars: " + string.Join(", ", stars) + "\n");
        // This lists copies of the crash particle, whose names start "CarCrashParticle(", and any
        // particle system that is emitting. A child is labelled by its grandparent, so NosFire
        // under Car1/Body prints as Car1/NosFire.
        IEnumerable<string> effects = shown.Where(g => g.name.StartsWith("CarCrashParticle(") || (g.GetComponent<ParticleSystem>() != null && g.GetComponent<ParticleSystem>().emissionRate > 0))
            .Select(g => g.transform.parent == null ? g.name : g.transform.parent.parent.name + "/" + g.name);
        if (effects.Any()) text.Append("  effects: " + string.Join(", ", effects) + "\n");
        foreach (string label in EngineHost.GuiLabels) text.Append("  gui: " + label + "\n");
        text.Append(string.Format(CultureInfo.InvariantCulture, "volume {0:0.00}, time scale {1}\n", AudioListener.volume, Time.timeScale));
        return text.ToString();
    }

    static bool IsButton(GameObject go)
    {
        DalrorenTouchEventHandler touch = go.GetComponent<DalrorenTouchEventHandler>();
        // Pedals with a TouchHandler count as buttons. A DalrorenTouchEventHandler counts unless
        // it is scroll-only or sits on a stage cell, since those have their own lines.
        return go.GetComponent<TouchHandler>() != null || (touch != null && touch.eventListenType != DalrorenTouchEventHandler.EventListenType.Scrollable && go.GetComponent<StageCellHandler>() == null);
    }

    // A text is named by the cell or button it sits on, where it has one.
    static string Label(GameObject go)
    {
        // The search climbs all ancestors. CoinsRequiredText under CoinsRequiredParent under Car_2
        // is therefore labelled Car_2/CoinsRequiredText.
        for (Transform t = go.transform.parent; t != null; t = t.parent)
            if (t.GetComponent<DalrorenTouchEventHandler>() != null) return t.name + "/" + go.name;
        return go.name;
    }
}
