// Stand-in of Unity's objects, not Unity: Object, GameObject, the components and their transforms,
// with only the members that the game's scripts call. A child's position is its parent's plus an
// offset, and its angles add to its parent's; a rotation simply holds euler angles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Engine.time + t));

        // The clone is made active, so a prefab may wait inactive in the scene.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Clone(null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // Unity's Instantiate gives the clone the original's activeSelf, so an inactive
            // original yields an inactive clone. Here the flag is cleared and SetActive(true)
            // runs, so a clone with no parent always ends active.
            copy.activeSelf = false;
            copy.SetActive(true);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Add(components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
            foreach (Type t in components.Where(t => !typeof(Transform).IsAssignableFrom(t))) Add(t);
            Engine.objects.Add(this);
        }

        void Add(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
        }

        internal GameObject Clone(Transform parent)
        {
            var copy = (GameObject)MemberwiseClone();
            copy.components = components.Select(c => c.CopyTo(copy)).ToList();
            copy.transform.children = new List<Transform>();
            copy.transform.parent = parent;
            Engine.objects.Add(copy);
            foreach (Transform child in transform.children) child.gameObject.Clone(copy.transform);
            return copy;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!Engine.loading && was != activeInHierarchy) Engine.Activated(this, value);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() where T : class => GetComponent<T>() ?? transform.children
            .Where(c => c.gameObject.activeInHierarchy).Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        public bool CompareTag(string tag) => this.tag == tag;
        /// <summary>
        /// Unity's GameObject.Find also accepts a path with '/' separators, but this stub only
        /// compares the whole name.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() where T : class => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public void StartCoroutine(string methodName) => Engine.StartRoutine(this, methodName, new object[0]);
        public void StartCoroutine(string methodName, object value) => Engine.StartRoutine(this, methodName, new[] { value });
        public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName);
        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => r.owner == this);
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        Vector3 offset;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position, e = eulerAngles;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = p;
                eulerAngles = e;
            }
        }

        public Vector3 position
        {
            get => parentTransform ? parentTransform.position + offset : offset;
            set => offset = parentTransform ? value - parentTransform.position : value;
        }

        /// <summary>
        /// Unity returns eulerAngles and localEulerAngles wrapped into 0 to 360. This stub returns
        /// plain sums and differences, so a small upward pitch reads as a negative x here rather
        /// than a value near 360.
        /// </summary>
        public Vector3 eulerAngles
        {
            get => parentTransform ? parentTransform.eulerAngles + localEulerAngles : localEulerAngles;
            set => localEulerAngles = parentTransform ? value - parentTransform.eulerAngles : value;
        }

        public Quaternion rotation { get => new Quaternion { eulerAngles = eulerAngles }; set => eulerAngles = value.eulerAngles; }

        public Vector3 forward
        {
            get
            {
                double pitch = eulerAngles.x * Math.PI / 180, yaw = eulerAngles.y * Math.PI / 180;
                return new Vector3((float)(Math.Sin(yaw) * Math.Cos(pitch)), (float)-Math.Sin(pitch), (float)(Math.Cos(yaw) * Math.Cos(pitch)));
            }
        }

        public Vector3 right
        {
            get
            {
                // Unity's right also turns with roll about z, but this stub uses only the yaw, so
                // the two agree only while z is 0.
                double yaw = eulerAngles.y * Math.PI / 180;
                return new Vector3((float)Math.Cos(yaw), 0, (float)-Math.Sin(yaw));
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetSiblingIndex(int index)
        {
            if (!parentTransform) return;
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(Math.Min(index, parentTransform.children.Count), this);
        }

        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            double flat = Math.Sqrt(d.x * d.x + d.z * d.z);
            eulerAngles = new Vector3((float)(-Math.Atan2(d.y, flat) * 180 / Math.PI), (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI), 0);
        }
    }

    public class RectTransform : Transform { }
}
