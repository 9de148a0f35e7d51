// Stand-in for the Unity engine, not the engine: camera, screen, sprites, animator and sound. This
// stand-in's screen and speakers write to the console; sprites are not drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        /// <summary>
        /// The camera on the active object tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return PlayerLoop.objects.Where( o => o.activeInHierarchy && o.CompareTag( "MainCamera" ) ).Select( o => o.GetComponent<Camera>() ).FirstOrDefault( c => c != null ); }
        }

        /// <summary>
        /// For an orthographic view: pixels from the bottom left of the screen.
        /// </summary>
        public Vector3 WorldToScreenPoint( Vector3 p )
        {
            Vector3 c = transform.position;
            float pixels = Screen.height / ( 2 * orthographicSize );
            return new Vector3( ( p.x - c.x ) * pixels + Screen.width / 2f, ( p.y - c.y ) * pixels + Screen.height / 2f, p.z - c.z );
        }
    }

    /// <summary>
    /// Collects the drawings of the OnGUI pass and writes them as one line when they change.
    /// </summary>
    public static class GUI
    {
        static List<string> _drawn = new List<string>();
        internal static string last;

        public static void DrawTexture( Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect )
        {
            _drawn.Add( image.name + " " + position );
        }

        public static void Label( Rect position, string text )
        {
            _drawn.Add( "\"" + text + "\" " + position );
        }

        internal static void present()
        {
            string screen = "[screen] " + string.Join( ", ", _drawn );
            if ( screen != last )
                Console.WriteLine( screen );
            last = screen;
            _drawn.Clear();
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public string sortingLayerName;
        public int sortingOrder;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        Dictionary<string, float> _floats = new Dictionary<string, float>();

        public void SetBool( string name, bool value ) { _bools[name] = value; }
        public bool GetBool( string name ) { return _bools.GetValueOrDefault( name ); }
        public void SetFloat( string name, float value ) { _floats[name] = value; }
        public float GetFloat( string name ) { return _floats.GetValueOrDefault( name ); }
    }

    /// <summary>
    /// Playing writes the clip to the console; a source plays from then on.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine( "[audio] " + name + ": " + ( clip != null ? clip.name : "" ) );
        }
    }
}
