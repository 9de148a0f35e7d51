// Stand-in for the Unity engine, not the engine: objects, components and the scene's hierarchy, with
// only the members that the game's scripts, example/ and the tests call.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Base of every object and asset; a destroyed one counts as false.
    /// </summary>
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool( Object o )
        {
            return (object)o != null && !o.destroyed;
        }

        /// <summary>
        /// Carried out at the end of the frame.
        /// </summary>
        public static void Destroy( Object o )
        {
            if ( (object)o != null )
                PlayerLoop.destroyQueue.Add( o );
        }
    }

    /// <summary>
    /// An object of the scene, in it from its creation on.
    /// </summary>
    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, which throws for a tag that is not
        /// defined.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject( string name )
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.objects.Add( this );
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); }
        }

        public AudioSource audio
        {
            get { return GetComponent<AudioSource>(); }
        }

        public bool CompareTag( string tag )
        {
            return this.tag == tag;
        }

        public void SetActive( bool value )
        {
            // Only the flag changes here; Unity also sends OnEnable or OnDisable to the object's
            // scripts.
            activeSelf = value;
        }

        /// <summary>
        /// The component is only created and attached here, unlike Unity, which calls Awake on it
        /// at once.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add( component );
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// Active objects only, this one first, then its children depth first.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            if ( !activeInHierarchy )
                return new T[0];
            return components.OfType<T>().Concat( transform.children.SelectMany( c => c.gameObject.GetComponentsInChildren<T>() ) ).ToArray();
        }

        public static GameObject Find( string name )
        {
            // The whole name is compared here, while Unity reads a '/' in the name as a path
            // through the hierarchy.
            return PlayerLoop.objects.FirstOrDefault( o => o.activeInHierarchy && o.name == name );
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Rigidbody2D rigidbody2D
        {
            get { return GetComponent<Rigidbody2D>(); }
        }

        public Collider2D collider2D
        {
            get { return GetComponent<Collider2D>(); }
        }

        public bool CompareTag( string tag )
        {
            return gameObject.CompareTag( tag );
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// A script: the frame loop sends it its messages by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    /// <summary>
    /// Position and scale, without rotation; the world values follow from the parents'.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal List<Transform> children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            // localPosition stays as it was, so the world position moves with the new parent,
            // unlike Unity, where assigning parent keeps the world position.
            set
            {
                if ( _parent != null )
                    _parent.children.Remove( this );
                _parent = value;
                if ( value != null )
                    value.children.Add( this );
            }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + Vector3.Scale( _parent.lossyScale, localPosition ); }
            set
            {
                if ( _parent == null ) {
                    localPosition = value;
                    return;
                }
                Vector3 d = value - _parent.position;
                Vector3 s = _parent.lossyScale;
                localPosition = new Vector3( d.x / s.x, d.y / s.y, d.z );
            }
        }

        internal Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale( _parent.lossyScale, localScale ); }
        }

        public Transform Find( string name )
        {
            return children.FirstOrDefault( c => c.name == name );
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }
}
