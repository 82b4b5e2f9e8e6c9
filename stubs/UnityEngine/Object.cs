// Stand-in for the Unity engine, not Unity itself: objects, components, transforms, the frame
// loop and scenes, only as far as the game's scripts and the start in example/ call them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable CS0660, CS0661

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed;
            bool bNull = b is null || b._destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Only a GameObject can be the original here, where Unity also clones a component; every
        /// instance field, private ones included, is copied and remapped into the clone, where
        /// Unity copies serialized fields only.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject;
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            clone.transform.SetParent(parent, false);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            foreach (var pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                    {
                        foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                        }
                    }
                }
            }
            return clone as T;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy._activeSelf = source._activeSelf;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source._components.Skip(1))
            {
                map[component] = copy.Add((Component)RuntimeHelpers.GetUninitializedObject(component.GetType()));
            }
            foreach (Transform child in source.transform._children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object[] array)
            {
                var copy = (Object[])array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy[i] = (Object)Remap(copy[i], map);
                }
                return copy;
            }
            return value != null && map.TryGetValue(value, out object mapped) ? mapped : value;
        }

        public static void Destroy(Object obj)
        {
            // Only GameObjects are accepted; a component throws InvalidCastException, where Unity
            // removes just that component.
            Engine._toDestroy.Add((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject)._keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.Active().SelectMany(g => g._components.OfType<T>()).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _keep;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            Engine._objects.Add(this);
            Add(new Transform());
        }

        public Transform transform => (Transform)_components[0];

        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Sends no OnEnable or OnDisable, unlike Unity.
            _activeSelf = value;
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return _components.OfType<T>().ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                found.AddRange(_components.OfType<T>());
            }
            foreach (Transform child in transform._children)
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        internal Component Add(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Engine._behaviours.Add(behaviour);
            }
            return component;
        }

        public static GameObject Find(string name)
        {
            // Names match exactly; Unity also reads a name with slashes as a path.
            return Engine.Active().FirstOrDefault(g => g.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An undefined tag gives null here, where Unity throws.
            return Engine.Active().FirstOrDefault(g => g.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.Active().Where(g => g.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _started;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject.transform;

        public string tag => _gameObject.tag;

        public override string name
        {
            get => _gameObject.name;
            set => _gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return _gameObject.CompareTag(tag);
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => _parent;

        public int childCount => _children.Count;

        public Vector3 position
        {
            // The parent's scale is ignored, unlike Unity, where localScale also scales the
            // child's offset.
            get => _parent is null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent is null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 right => rotation * Vector3.right;

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        public Transform Find(string name)
        {
            // No slash paths, unlike Unity's Transform.Find.
            return _children.FirstOrDefault(c => c.name == name);
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 oldPosition = position;
            Quaternion oldRotation = rotation;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays)
            {
                position = oldPosition;
                rotation = oldRotation;
            }
        }

        public void LookAt(Vector3 worldPosition)
        {
            if (worldPosition - position != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(worldPosition - position);
            }
        }
    }

    /// <summary>
    /// The host's side of the stand-in: the scene builders, the frame loop and the quit flag.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> _toDestroy = new List<GameObject>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int? _pendingScene;
        internal static int _scene;
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static bool quit;

        public static void Reset()
        {
            foreach (GameObject g in _objects.ToArray())
            {
                Kill(g);
            }
            _toDestroy.Clear();
            scenes.Clear();
            _pendingScene = null;
            quit = false;
            Time.timeScale = 1f;
            Time.unscaledTime = 0f;
            Screen.fullScreen = false;
            Random._random = new System.Random(1);
            Input.Reset();
            Physics._pairs.Clear();
        }

        public static void Load(int buildIndex)
        {
            foreach (GameObject g in _objects.ToArray())
            {
                if (g.transform.parent is null && !g._keep)
                {
                    Kill(g);
                }
            }
            _scene = buildIndex;
            scenes[buildIndex]();
        }

        public static void Frame()
        {
            Time.unscaledTime += Time.unscaledDeltaTime;
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            // Only Start and Update are sent here, never Awake, which Unity sends on creation;
            // physics steps after Update by the scaled frame time, where Unity runs it earlier on
            // a fixed step.
            foreach (MonoBehaviour b in _behaviours.ToArray())
            {
                if (!b._started && Alive(b))
                {
                    b._started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in _behaviours.ToArray())
            {
                if (b._started && Alive(b))
                {
                    Send(b, "Update");
                }
            }
            Physics.Step(Time.deltaTime);
            foreach (GameObject g in _toDestroy.ToArray())
            {
                Kill(g);
            }
            _toDestroy.Clear();
            if (_pendingScene is int index)
            {
                _pendingScene = null;
                Load(index);
            }
            Input.EndFrame();
        }

        internal static IEnumerable<GameObject> Active()
        {
            return _objects.Where(g => g.activeInHierarchy);
        }

        private static bool Alive(Component c)
        {
            return !c._destroyed && c.gameObject.activeInHierarchy;
        }

        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!_methods.TryGetValue((type, message), out MethodInfo method))
            {
                _methods[(type, message)] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        private static void Kill(GameObject g)
        {
            if (g._destroyed)
            {
                return;
            }
            foreach (Transform child in g.transform._children.ToArray())
            {
                Kill(child.gameObject);
            }
            g.transform.SetParent(null, false);
            // No OnDestroy is sent, unlike Unity.
            g._destroyed = true;
            foreach (Component c in g._components)
            {
                c._destroyed = true;
            }
            _objects.Remove(g);
            _behaviours.RemoveAll(b => b._destroyed);
        }
    }
}
