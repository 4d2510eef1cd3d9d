// Stand-in for the Unity engine, not the engine: its object model (objects, components,
// transforms, behaviours) as far as the game's scripts and the host use it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        // A destroyed object compares equal to null, as the engine's objects do.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Dead(Object o) => o is null || o.destroyed;

        public static void Destroy(Object obj) => Engine.doomed.Add(obj);
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static Object[] FindObjectsOfType(Type type) =>
            Engine.Live().SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        /// <summary>
        /// Copies the prefab's hierarchy with its serialized fields, places it and wakes it.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Engine.building++;
            var copy = Engine.Copy(source, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Engine.building--;
            Engine.Wake();
            return (T)(original is GameObject ? copy : (Object)copy.GetComponent(original.GetType()));
        }
    }
#pragma warning restore CS0660, CS0661

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab, kept;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            component.Added();
            if (component is MonoBehaviour behaviour)
            {
                Engine.pending.Add(behaviour);
                Engine.Wake();
            }
            return component;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));

        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() =>
            gameObject.Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed).OfType<T>().ToArray();

        internal virtual void Added() { }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Vector3 localPosition;

        public Transform parent { get; private set; }
        // A child's position follows its parent's.
        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + localPosition;
            set => localPosition = parent is null ? value : value - parent.position;
        }
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public void Rotate(float x, float y, float z) => rotation = new Quaternion { angle = rotation.angle + z };

        public void SetParent(Transform p)
        {
            var keep = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = keep;
        }

        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Engine.Routine { owner = this, steps = routine };
            Engine.routines.Add(r);
            Engine.Step(r);
        }

        public void StopAllCoroutines() => Engine.routines.RemoveAll(r => ReferenceEquals(r.owner, this));

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Engine.time + time, rate = repeatRate });
    }
}
