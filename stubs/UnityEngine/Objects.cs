// Stand-in for the engine's (UnityEngine's) object model: objects that compare equal to null once
// destroyed, game objects with components and an active state, transforms with parents, scripts
// whose messages (Awake, Update, OnClick, ...) are found by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // The object goes at the end of the frame.
        public static void Destroy(Object obj) => Engine.pendingDestroy.Add(obj);

        public static Object Instantiate(Object original) => Engine.Clone((GameObject)original);

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
            var array = Array.CreateInstance(type, found.Length);
            Array.Copy(found, array, found.Length);
            return (Object[])array;
        }

        internal object Copy() => MemberwiseClone();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public Camera camera => GetComponent<Camera>();
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();
        public Animation animation => GetComponent<Animation>();
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => isEnabled;
            // Turning a script off sends no OnDisable here, unlike Unity.
            set
            {
                bool turnedOn = value && !isEnabled;
                isEnabled = value;
                if( turnedOn && awoken && gameObject.activeInHierarchy && !Engine.loading )
                    Send("OnEnable");
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // Finds a message by name whatever its visibility, in the script's class or a base class.
        internal bool Send(string message, params object[] args)
        {
            var key = (GetType(), message);
            if( !messages.TryGetValue(key, out MethodInfo method) )
            {
                for( Type t = GetType(); method == null && t != typeof(Behaviour); t = t.BaseType )
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                messages[key] = method;
            }
            if( method == null )
                return false;
            var parameters = method.GetParameters();
            method.Invoke(this, parameters.Length == 0 ? null : new[] { args.Length > 0 ? args[0] : parameters[0].DefaultValue });
            return true;
        }

        internal void Wake()
        {
            if( !awoken )
            {
                awoken = true;
                Send("Awake");
            }
            if( isEnabled && gameObject.activeInHierarchy )
                Send("OnEnable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;

        public Transform transform { get; }
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public Camera camera => GetComponent<Camera>();

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if( component is Behaviour behaviour && activeInHierarchy && !Engine.loading )
                behaviour.Wake();
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        // The object and its active descendants.
        public T[] GetComponentsInChildren<T>() where T : Component =>
            Engine.Subtree(this).Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        /// <summary>
        /// Deactivating sends no OnDisable to the scripts below, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if( !was && activeInHierarchy && !Engine.loading )
                foreach( var o in Engine.Subtree(this).Where(o => o.activeInHierarchy).ToList() )
                    foreach( var behaviour in o.components.OfType<Behaviour>().ToList() )
                        if( o.activeInHierarchy )
                            behaviour.Wake();
        }

        /// <summary>
        /// A message that no script takes is dropped silently here, whereas Unity's default
        /// requires a receiver and logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach( var behaviour in components.OfType<MonoBehaviour>().ToList() )
                if( value == null ) behaviour.Send(methodName); else behaviour.Send(methodName, value);
        }

        // Active objects only; "a/b" is a path, and a leading "/" starts it at a root.
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string[] path = name.TrimStart('/').Split('/');
            foreach( var o in Engine.objects )
            {
                if( o.name != path[0] || !o.activeInHierarchy || (fromRoot && o.transform.parent != null) )
                    continue;
                Transform t = o.transform;
                for( int i = 1; i < path.Length && t != null; i++ )
                    t = t.Find(path[i]);
                if( t != null && t.gameObject.activeInHierarchy )
                    return t.gameObject;
            }
            return null;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        // A new parent keeps the world pose.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parent == null ? p : parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 p = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
            return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
        }

        // A child by name or by a path of names, inactive ones too.
        public Transform Find(string name)
        {
            Transform t = this;
            foreach( string part in name.Split('/') )
                if( (t = t?.children.FirstOrDefault(c => c.name == part)) == null )
                    return null;
            return t;
        }

        public Transform FindChild(string name) => Find(name);
    }
}
