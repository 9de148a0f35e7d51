using System.IO;
using System.Linq;
using UnityEngine;
using WyrmTale;
using Assets.Scripts.Utility;

namespace Assets.Scripts.World
{

    /// <summary>
    /// One map as read from its file; width and height are in tiles.
    /// </summary>
    public class Level
    {
        public string name;
        public int width;
        public int height;
        public Layer[] layers;
        public PropertyList properties;
        public Tileset[] tilesets;

        public Level( int width, int height, Layer[] layers, PropertyList properties, Tileset[] tilesets )
        {
            this.width = width;
            this.height = height;
            this.layers = layers;
            this.properties = properties;
            this.tilesets = tilesets;
        }

        /// <summary>
        /// The tile of a gid, cut from the image of the tileset with the highest firstgid not above
        /// it; null for 0 or a gid that no tileset holds.
        /// </summary>
        public Tile getTile( int gid )
        {
            Tileset ts = tilesets.Where( t => t.firstgid <= gid ).OrderBy( t => t.firstgid ).LastOrDefault();
            if ( gid == 0 || ts == null )
                return null;

            int columns = ( ts.imagewidth - 2 * ts.margin + ts.spacing ) / ( ts.tilewidth + ts.spacing );
            int rows = ( ts.imageheight - 2 * ts.margin + ts.spacing ) / ( ts.tileheight + ts.spacing );
            int index = gid - ts.firstgid;
            if ( index >= columns * rows )
                return null;

            // Tiled counts rows from the top of the image, texture rects from the bottom.
            int column = index % columns;
            int row = index / columns;
            Rect rect = new Rect(
                ts.margin + column * ( ts.tilewidth + ts.spacing ),
                ts.imageheight - ts.margin - row * ( ts.tileheight + ts.spacing ) - ts.tileheight,
                ts.tilewidth,
                ts.tileheight );

            // Tiled writes the image path relative to the map; Resources holds it by its file name.
            Texture2D texture = Resources.Load<Texture2D>( Path.GetFileNameWithoutExtension( ts.image ) );
            // Pivot at the top-left corner and one tile per unit, so the tile placed at (x, -y)
            // covers the cell of that row and column.
            Sprite sprite = Sprite.Create( texture, rect, new Vector2( 0, 1 ), ts.tilewidth );
            return new Tile( new Vector2( ts.tilewidth, ts.tileheight ), sprite );
        }

        public static explicit operator Level( JSON value )
        {
            return new Level(
                value.ToInt("width"),
                value.ToInt("height"),
                Layer.Array( value.ToArray<JSON>("layers") ),
                (PropertyList)value.ToJSON("properties"),
                Tileset.Array( value.ToArray<JSON>("tilesets") )
            );
        }
    }
}
