// Stand-in for the Unity engine, not the engine: assets, read from the folder Resources beside the
// running program. Images are never decoded and sounds never played.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public Texture2D texture { get; private set; }

        public static Sprite Create( Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit )
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    /// <summary>
    /// .json and .txt files are TextAssets, .png files textures or sprites, .wav files AudioClips;
    /// an asset's name is its file name without extension.
    /// </summary>
    public static class Resources
    {
        static string _root = Path.Combine( AppContext.BaseDirectory, "Resources" );

        public static Object Load( string path )
        {
            return Load<Object>( path );
        }

        public static T Load<T>( string path ) where T : Object
        {
            return assets<T>( Path.GetDirectoryName( path ), Path.GetFileName( path ) + ".*" ).FirstOrDefault();
        }

        public static T[] LoadAll<T>( string path ) where T : Object
        {
            return assets<T>( path, "*" ).ToArray();
        }

        static IEnumerable<T> assets<T>( string folder, string pattern ) where T : Object
        {
            string dir = Path.Combine( _root, folder );
            if ( !Directory.Exists( dir ) )
                return new T[0];
            return Directory.GetFiles( dir, pattern ).OrderBy( f => f, StringComparer.Ordinal ).Select( f => asset( f, typeof( T ) ) ).OfType<T>();
        }

        static Object asset( string file, Type type )
        {
            Object asset = null;
            switch ( Path.GetExtension( file ) ) {
                case ".json":
                case ".txt":
                    asset = new TextAsset { text = File.ReadAllText( file ) };
                    break;
                case ".png":
                    asset = type == typeof( Sprite ) ? new Sprite() : new Texture2D();
                    break;
                case ".wav":
                    asset = new AudioClip();
                    break;
            }
            if ( asset != null )
                asset.name = Path.GetFileNameWithoutExtension( file );
            return asset;
        }
    }
}
