/*
 * Stand-in for the game engine's (UnityEngine) object model: Object, GameObject, Component,
 * Behaviour, MonoBehaviour and Transform. Objects keep plain state; the lifecycle, coroutines,
 * Invoke and Destroy are run by Engine.cs as ../shared/engine.md describes. Transforms turn about
 * z only, and world values follow the parent chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;
        internal bool destroyPending;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        public static Object Instantiate(Object original) { return Engine.Instantiate(original); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;
        internal bool isLive;
        internal bool dontDestroyOnLoad;
        private bool active = true;
        private readonly Transform trans;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            trans = new Transform();
            trans.owner = this;
            components.Add(trans);
            Engine.Register(this);
        }

        public Transform transform { get { return trans; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); } }

        internal void SetActiveRaw(bool value) { active = value; }

        public void SetActive(bool value)
        {
            if (active == value) return;
            Engine.ChangeActive(this, () => active = value);
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T[] GetComponentsInChildren<T>()
        {
            return trans.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }

        public T AddComponent<T>() where T : Component, new() { return (T)Engine.AddComponent(this, typeof(T)); }

        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value); }

        public static GameObject Find(string name) { return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.SceneObjects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, routine); }
        public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }
        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Transform : Component
    {
        private Transform parentTrans;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localEuler;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTrans; }
            set
            {
                Vector3 worldPos = position, worldScale = lossyScale;
                float worldZ = eulerAngles.z;
                Engine.ChangeActive(gameObject, () =>
                {
                    if (parentTrans != null) parentTrans.children.Remove(this);
                    parentTrans = value;
                    if (value != null) value.children.Add(this);
                });
                position = worldPos;
                eulerAngles = new Vector3(0, 0, worldZ);
                Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
        }

        internal void SetParentRaw(Transform value)
        {
            parentTrans = value;
            value.children.Add(this);
        }

        public Transform root { get { return parentTrans == null ? this : parentTrans.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Transform FindChild(string name) { return children.FirstOrDefault(c => c.name == name); }

        public Vector3 localEulerAngles { get { return localEuler; } set { localEuler = new Vector3(value.x, value.y, Normalize(value.z)); } }

        public Vector3 eulerAngles
        {
            get { return new Vector3(localEuler.x, localEuler.y, Normalize(ParentZ() + localEuler.z)); }
            set { localEulerAngles = new Vector3(value.x, value.y, value.z - ParentZ()); }
        }

        public Quaternion rotation { get { return Quaternion.Euler(0, 0, eulerAngles.z); } set { eulerAngles = value.eulerAngles; } }

        public Vector3 lossyScale { get { return parentTrans == null ? localScale : Vector3.Scale(parentTrans.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parentTrans == null ? localPosition : parentTrans.TransformPoint(localPosition); }
            set { localPosition = parentTrans == null ? value : parentTrans.InverseTransformPoint(value); }
        }

        public Vector3 right { get { float a = eulerAngles.z * Mathf.PI / 180; return new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0); } }

        public void Rotate(float xAngle, float yAngle, float zAngle) { localEulerAngles = localEuler + new Vector3(xAngle, yAngle, zAngle); }

        internal Vector3 TransformPoint(Vector3 p)
        {
            return position + Turn(Vector3.Scale(lossyScale, p), eulerAngles.z);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Turn(p - position, -eulerAngles.z), s = lossyScale;
            return new Vector3(Divide(v.x, s.x), Divide(v.y, s.y), Divide(v.z, s.z));
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in children.ToList())
                foreach (Transform t in child.SelfAndDescendants())
                    yield return t;
        }

        internal static Vector3 Turn(Vector3 v, float degrees)
        {
            float a = degrees * Mathf.PI / 180, c = Mathf.Cos(a), s = Mathf.Sin(a);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        private float ParentZ() { return parentTrans == null ? 0 : parentTrans.eulerAngles.z; }
        private static float Divide(float a, float b) { return b == 0 ? 0 : a / b; }
        private static float Normalize(float degrees) { degrees %= 360f; return degrees < 0 ? degrees + 360f : degrees; }
    }
}
