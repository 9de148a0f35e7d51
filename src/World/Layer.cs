/*
 * Holds one map layer, built from a JSON object by the explicit conversion, which reads name,
 * type, properties, size, tile data and objects and passes the object array to MapObject.Array.
 * Array converts each element of a JSON array in turn, so the layers keep their order from the
 * file.
 */
using System.Collections.Generic;
using WyrmTale;
using Assets.Scripts.Utility;

namespace Assets.Scripts.World
{

    /// <summary>
    /// One layer of a map: a tile layer holds the gids of its tiles row by row, an object layer its
    /// objects.
    /// </summary>
    public class Layer
    {
        public string name;
        public string type;
        public PropertyList properties;
        public int width;
        public int height;
        /// <summary>
        /// Row by row means the cell at column x and row y is data[y * width + x]; in a layer 10
        /// wide, cell (3, 2) is data[23].
        /// </summary>
        public int[] data;
        public MapObject[] objects;

        public Layer( string name, string type, PropertyList properties, int width, int height, int[] data, MapObject[] objects )
        {
            this.name = name;
            this.type = type;
            this.properties = properties;
            this.width = width;
            this.height = height;
            this.data = data;
            this.objects = objects;
        }

        public static Layer[] Array( JSON[] array )
        {
            List<Layer> layers = new List<Layer>();
            for ( int i = 0; i < array.Length; i++ )
            {
                layers.Add( (Layer)array[i] );
            }
            return layers.ToArray();
        }

        public static explicit operator Layer( JSON value )
        {
            return new Layer(
                value.ToString("name"),
                value.ToString("type"),
                (PropertyList)value.ToJSON("properties"),
                value.ToInt("width"),
                value.ToInt("height"),
                value.ToArray<int>("data"),
                MapObject.Array( value.ToArray<JSON>("objects") )
            );
        }
    }
}
