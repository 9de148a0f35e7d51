/*
 * Wraps a name-to-string map of Tiled properties; the explicit conversion from JSON stores each
 * field's value as its ToString text. get gives the fallback, or null, for an absent name, and
 * get<T> converts the text with Convert.ChangeType.
 */
using System;
using System.Collections.Generic;
using WyrmTale;

namespace Assets.Scripts.Utility
{

    /// <summary>
    /// The "properties" of a map, layer or object, name to string value.
    /// </summary>
    public class PropertyList
    {
        Dictionary<string, string> _properties;

        public PropertyList( Dictionary<string, string> properties )
        {
            _properties = properties;
        }

        public bool has( string name )
        {
            return _properties.ContainsKey( name );
        }

        /// <summary>
        /// null where the property is absent.
        /// </summary>
        public string get( string name )
        {
            return get( name, null );
        }

        public string get( string name, string fallback )
        {
            return has( name ) ? _properties[name] : fallback;
        }

        public T get<T>( string name )
        {
            // An absent name reaches ChangeType as null, which throws for a value type such as
            // int; text such as "3" becomes 3.
            return (T)Convert.ChangeType( get( name ), typeof( T ) );
        }

        public static explicit operator PropertyList( JSON value )
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            foreach ( KeyValuePair<string, object> kvp in value.fields )
            {
                properties.Add( kvp.Key, kvp.Value.ToString() );
            }
            return new PropertyList( properties );
        }
    }
}
