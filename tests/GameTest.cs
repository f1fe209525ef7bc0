using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Every test starts from a fresh process's state: no scene, no saved prefs, first start pending.
public abstract class GameTest
{
    protected GameTest()
    {
        EngineHost.Reset();
        typeof(Configration).GetField("canInitiate", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
    }

    protected static GameObject Make(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        return go;
    }
}
