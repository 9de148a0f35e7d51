// Replacement for the third-party Unity script WyrmTale.JSON, written from the game's calls to it,
// with only those members; the parsing is System.Text.Json's.
using System.Text.Json;

namespace WyrmTale
{
    /// <summary>
    /// One JSON object: its members by name, read by type; a missing member reads as empty.
    /// </summary>
    public class JSON
    {
        public Dictionary<string, object> fields = new Dictionary<string, object>();

        public string serialized
        {
            set { read( JsonDocument.Parse( value ).RootElement ); }
        }

        public JSON ToJSON()
        {
            return this;
        }

        public JSON ToJSON( string name )
        {
            JSON json = new JSON();
            if ( kind( name ) == JsonValueKind.Object )
                json.read( (JsonElement)fields[name] );
            return json;
        }

        /// <summary>
        /// The elements as JSON for T = JSON, else converted to T.
        /// </summary>
        public T[] ToArray<T>( string name )
        {
            if ( kind( name ) != JsonValueKind.Array )
                return new T[0];
            return ( (JsonElement)fields[name] ).EnumerateArray().Select( e => {
                if ( typeof( T ) != typeof( JSON ) )
                    return e.Deserialize<T>();
                JSON json = new JSON();
                json.read( e );
                return (T)(object)json;
            } ).ToArray();
        }

        public string ToString( string name )
        {
            return fields.ContainsKey( name ) ? fields[name].ToString() : null;
        }

        public int ToInt( string name )
        {
            return kind( name ) == JsonValueKind.Number ? (int)Math.Round( ( (JsonElement)fields[name] ).GetDouble() ) : 0;
        }

        public bool ToBoolean( string name )
        {
            return kind( name ) == JsonValueKind.True;
        }

        void read( JsonElement element )
        {
            fields = element.EnumerateObject().ToDictionary( p => p.Name, p => (object)p.Value );
        }

        JsonValueKind kind( string name )
        {
            return fields.ContainsKey( name ) ? ( (JsonElement)fields[name] ).ValueKind : JsonValueKind.Undefined;
        }
    }
}
