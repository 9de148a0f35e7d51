/*
 * Holds one tileset's metadata as read from level JSON, with one field per JSON key. Array
 * converts a whole JSON array through the explicit cast.
 */
using System.Collections.Generic;
using WyrmTale;

namespace Assets.Scripts.World
{

    public class Tileset
    {
        public int firstgid;
        public string image;
        public int imageheight;
        public int imagewidth;
        public int margin;
        public string name;
        public int spacing;
        public int tilewidth;
        public int tileheight;

        public Tileset( int firstgid, string image, int imageheight, int imagewidth, int margin, string name, int spacing, int tilewidth, int tileheight )
        {
            this.firstgid = firstgid;
            this.image = image;
            this.imageheight = imageheight;
            this.imagewidth = imagewidth;
            this.margin = margin;
            this.name = name;
            this.spacing = spacing;
            this.tilewidth = tilewidth;
            this.tileheight = tileheight;
        }

        /// <summary>
        /// Keeps the input order, so the result lines up index for index with the JSON array; an
        /// empty array gives an empty result.
        /// </summary>
        public static Tileset[] Array( JSON[] array )
        {
            List<Tileset> tilesets = new List<Tileset>();
            for ( int i = 0; i < array.Length; i++ )
            {
                tilesets.Add( (Tileset)array[i] );
            }
            return tilesets.ToArray();
        }

        /// <summary>
        /// Reads each field from the JSON key of the same name and passes the values by position,
        /// so a new field needs a matching change to both this cast and the constructor.
        /// </summary>
        public static explicit operator Tileset( JSON value )
        {
            return new Tileset(
                value.ToInt("firstgid"),
                value.ToString("image"),
                value.ToInt("imageheight"),
                value.ToInt("imagewidth"),
                value.ToInt("margin"),
                value.ToString("name"),
                value.ToInt("spacing"),
                value.ToInt("tilewidth"),
                value.ToInt("tileheight")
            );
        }
    }
}
