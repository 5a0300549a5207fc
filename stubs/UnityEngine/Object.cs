// Stand-in for the Unity engine: objects, components and the messages they get. No renderer and no
// collision detection; the host part (Host.cs) drives the frames.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CS0660, CS0661 // == treats a destroyed object as null; Equals stays by reference
namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        internal Object Copy() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) => Host.doomed.Add(obj);

        /// <summary>
        /// Inactive objects are found here too; Unity's FindObjectOfType skips them.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object =>
            Host.objects.Where(g => g.InScene && !g.destroyed).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        /// <summary>Clones the original's whole hierarchy; references inside it point at the clones.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject root = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            root.Collect(map);
            foreach (Object clone in map.Values) Host.Remap(clone, map);
            var copy = (GameObject)map[root];
            copy.prefab = false;
            copy.transform.parent = null;
            copy.transform.position = position;
            List<MonoBehaviour> behaviours = map.Values.OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours) b.awoken = b.started = false;
            Host.objects.AddRange(map.Values.OfType<GameObject>());
            foreach (MonoBehaviour b in behaviours) Host.Awake(b);
            return (T)map[original];
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool prefab;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => !prefab && (transform.parent is null || transform.parent.gameObject.InScene);

        /// <summary>
        /// Only the flag is set here; Unity also calls OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake runs here, while Unity runs Awake at once when a MonoBehaviour is added to
            // an active object.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) Host.Send(b, methodName, value);
        }

        internal void Collect(Dictionary<Object, Object> map)
        {
            map[this] = Copy();
            foreach (Component c in components) map[c] = c.Copy();
            foreach (Transform child in transform.children) child.gameObject.Collect(map);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>Awake, Start, Update, OnTrigger*2D and OnDestroy are found by name, as Unity does.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public void StartCoroutine(IEnumerator routine) => Host.Run(this, routine);
    }

    /// <summary>World position = parent's position + localPosition; no rotation.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; internal set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }

        public void SetParent(Transform p)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = world;
        }

        public void Translate(Vector3 translation) => position += translation;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
