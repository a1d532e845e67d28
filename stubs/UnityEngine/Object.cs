// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform):
// plain C# so the game's scripts run outside Unity. Host.cs drives it; only what src/ and example/ call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        public HideFlags hideFlags;
        internal bool dying, destroyed;   // Destroy called / done at the end of the frame

        // A component's name is its GameObject's.
        public string name
        {
            get => this is Component c ? c.go.name : objectName;
            set { if (this is Component c) c.go.name = value; else objectName = value; }
        }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static GameObject Instantiate(GameObject original) => Host.Clone(original, null, null);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Host.Clone(original, null, (position, rotation));
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent) => Host.Clone(original, parent, (position, rotation));
        public static void Destroy(Object obj) => Host.Destroy(obj);
        public static T[] FindObjectsOfType<T>() where T : Object => Host.Scene<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelf = true, asset;
        public int layer;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.objects.Add(this);
        }

        public GameObject gameObject => this;
        internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
                Host.FlushAwake();
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b)
                Host.toAwake.Add(b);
        }

        public T AddComponent<T>() where T : Component
        {
            var c = System.Activator.CreateInstance<T>();
            Attach(c);
            Host.FlushAwake();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        // Searches itself, then its active children, depth first.
        public T GetComponentInChildren<T>() => InChildren<T>().FirstOrDefault();
        internal IEnumerable<T> InChildren<T>()
        {
            // Own components are taken even when this object is inactive, whereas Unity returns a
            // component only from an active GameObject.
            var own = components.OfType<T>();
            return own.Concat(transform.children.Where(c => c.gameObject.activeSelf).SelectMany(c => c.gameObject.InChildren<T>()));
        }

        public static GameObject Find(string name) => Host.objects.FirstOrDefault(o => o.name == name && !o.dying && o.activeInHierarchy);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.InChildren<T>().ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parent)
                if (t.GetComponent<T>() is T found)
                    return found;
            return default;
        }

        /// <summary>
        /// The options are ignored. In Unity, RequireReceiver makes a message that nobody receives
        /// an error.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Host.Send(go, methodName, value);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public static void print(object message) => Host.Log(message);
    }

    public sealed class Transform : Component, IEnumerable
    {
        Vector3 lp;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;
        Transform par;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        internal Vector3 lossyScale => par is null ? ls : Vector3.Scale(par.lossyScale, ls);

        public Vector3 position
        {
            get => par is null ? lp : par.position + par.rotation * Vector3.Scale(par.lossyScale, lp);
            set => lp = par is null ? value : Vector3.Divide(Quaternion.Inverse(par.rotation) * (value - par.position), par.lossyScale);
        }

        public Quaternion rotation
        {
            get => par is null ? lr : par.rotation * lr;
            set => lr = par is null ? value : Quaternion.Inverse(par.rotation) * value;
        }

        public Transform parent => par;
        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            par?.children.Remove(this);
            par = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                ls = p is null ? scale : Vector3.Divide(scale, p.lossyScale);
            }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * new Vector3(1, 0, 0);
        public Vector3 up => rotation * Vector3.up;

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t is not null; t = t.par)
                if (ReferenceEquals(t, p))
                    return true;
            return false;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Matches only direct children by exact name. Unity's Find also follows paths such as
        /// "a/b".
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.go.name == n);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void Rotate(float x, float y, float z) => lr = lr * Quaternion.Euler(x, y, z);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
    }
}
