// Stand-in for the Unity engine, not the engine: the frame loop that the host (example/ and the
// tests) calls, with input, time, screen and console as the scripts read them.
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What Unity's player loop does for the scene: one call runs one frame.
    /// </summary>
    public static class PlayerLoop
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        static Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Runs a frame with the given names held, axes with their value and buttons with 1;
        /// pressed says that the held buttons went down in this frame.
        /// </summary>
        public static void RunFrame( IDictionary<string, float> held, bool pressed )
        {
            Input.held = held;
            Input.pressed = pressed;
            foreach ( MonoBehaviour script in scripts() ) {
                if ( !script.started )
                    script.started = send( script, "Start" );
            }
            Physics2D.step();
            send( "Update" );
            send( "LateUpdate" );
            send( "OnGUI" );
            GUI.present();
            foreach ( Object o in destroyQueue.ToList() )
                destroy( o );
            destroyQueue.Clear();
            Time.frameCount++;
        }

        /// <summary>
        /// Empties the scene, so that the next one starts from nothing.
        /// </summary>
        public static void Clear()
        {
            objects.Clear();
            destroyQueue.Clear();
            Physics2D.touching.Clear();
            GUI.last = null;
            Time.frameCount = 0;
            Screen.width = 800;
            Screen.height = 600;
            Application.isQuitting = false;
        }

        static List<MonoBehaviour> scripts()
        {
            return objects.ToList().SelectMany( o => o.components.OfType<MonoBehaviour>() ).ToList();
        }

        static void send( string message )
        {
            foreach ( MonoBehaviour script in scripts() ) {
                if ( script.started )
                    send( script, message );
            }
        }

        internal static void send( GameObject go, string message, object arg )
        {
            foreach ( MonoBehaviour script in go.components.OfType<MonoBehaviour>().ToList() )
                send( script, message, arg );
        }

        /// <summary>
        /// Only enabled scripts of active objects get messages; false where the script got none.
        /// </summary>
        static bool send( MonoBehaviour script, string message, params object[] args )
        {
            if ( !script || !script.enabled || !script.gameObject.activeInHierarchy )
                return false;
            invoke( script, message, args );
            return true;
        }

        static void invoke( MonoBehaviour script, string message, params object[] args )
        {
            (Type, string) key = ( script.GetType(), message );
            if ( !_methods.ContainsKey( key ) ) {
                // Private methods of a base class are found only on the class that declares them.
                MethodInfo method = null;
                for ( Type t = script.GetType(); method == null && t != typeof( MonoBehaviour ); t = t.BaseType )
                    method = t.GetMethod( message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
                _methods[key] = method;
            }
            try {
                _methods[key]?.Invoke( script, args );
            } catch ( TargetInvocationException e ) {
                Debug.LogError( e.InnerException );
            }
        }

        /// <summary>
        /// Children go too; scripts that have started get OnDestroy, active or not, as in Unity.
        /// </summary>
        static void destroy( Object o )
        {
            if ( o.destroyed )
                return;
            GameObject go = o as GameObject;
            if ( go == null ) {
                Component c = (Component)o;
                if ( c is MonoBehaviour && ( (MonoBehaviour)c ).started )
                    invoke( (MonoBehaviour)c, "OnDestroy" );
                c.gameObject.components.Remove( c );
                c.destroyed = true;
                return;
            }
            foreach ( Transform child in go.transform )
                destroy( child.gameObject );
            foreach ( MonoBehaviour script in go.components.OfType<MonoBehaviour>().Where( s => s.started ) )
                invoke( script, "OnDestroy" );
            go.transform.parent = null;
            objects.Remove( go );
            go.destroyed = true;
            foreach ( Component c in go.components )
                c.destroyed = true;
        }
    }

    /// <summary>
    /// What the host says is held in this frame.
    /// </summary>
    public static class Input
    {
        internal static IDictionary<string, float> held = new Dictionary<string, float>();
        internal static bool pressed;

        public static float GetAxis( string name )
        {
            float value;
            return held.TryGetValue( name, out value ) ? value : 0;
        }

        public static bool GetButtonDown( string name )
        {
            return pressed && held.ContainsKey( name );
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return 0.02f; }
        }

        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width = 800;
        public static int height = 600;
    }

    public static class Application
    {
        /// <summary>
        /// Set by Quit; the host ends its loop on it.
        /// </summary>
        public static bool isQuitting { get; internal set; }

        public static void Quit()
        {
            isQuitting = true;
        }
    }

    public static class Debug
    {
        public static void Log( object message )
        {
            Console.WriteLine( message );
        }

        public static void LogWarning( object message )
        {
            Console.WriteLine( "Warning: " + message );
        }

        public static void LogError( object message )
        {
            Console.WriteLine( "Error: " + message );
        }
    }
}
