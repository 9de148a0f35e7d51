/*
 * Models objects from a map's object layers and turns each one into a Unity 2D collider. Array
 * reads a JSON array and picks the subclass by the keys each entry has: polygon, polyline,
 * ellipse, or rectangle for anything else. The base class stores name, properties, type,
 * visibility, size and position, and gives position with y negated, so map coordinates that grow
 * downward turn into upward-growing ones. Each subclass builds its collider in local units, and
 * LevelBuilder then moves and scales the GameObject from position and size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WyrmTale;
using Assets.Scripts.Utility;

namespace Assets.Scripts.World
{

    public abstract class MapObject
    {
        /// <summary>
        /// Zero coordinates are stored as 1, so an object at map (0, 40) reports position (1, -40).
        /// </summary>
        public MapObject( string name, PropertyList properties, string type, bool visible, int width, int height, int x, int y )
        {
            _name = name;

            _properties = properties;
            _type = type;
            _visible = visible;

            _width = width;
            _height = height;
            // temporary fix for levels without y offset
            _x = x == 0 ? 1 : x;
            _y = y == 0 ? 1 : y;
        }

        public abstract Collider2D createCollider( GameObject go );

        /// <summary>
        /// Still in pixels, with y negated: map (64, 96) gives (64, -96).
        /// </summary>
        public Vector2 position
        {
            get { return new Vector2( _x, -_y ); }
        }

        public Vector2 size
        {
            get { return new Vector2( _width, _height ); }
        }

        public bool isVisible
        {
            get { return _visible; }
        }

        public PropertyList properties
        {
            get { return _properties; }
        }

        public string type
        {
            get { return _type; }
        }

        public string name
        {
            get { return _name; }
        }

        string _name;
        PropertyList _properties;
        string _type;
        bool _visible;
        int _width;
        int _height;
        int _x;
        int _y;

        /// <summary>
        /// Polygon and polyline points have their y negated, so (16, 8) becomes (16, -8), and get
        /// width and height 1, so LevelBuilder's scale only converts pixels to units. Ellipses and
        /// rectangles read width and height from the JSON.
        /// </summary>
        public static MapObject[] Array( JSON[] array )
        {
            List<MapObject> objects = new List<MapObject>();

            for ( int i = 0; i < array.Length; i++ )
            {
                JSON jo = array[i];

                if ( jo.fields.ContainsKey( "polygon" ) )
                {
                    List<Vector2> points = new List<Vector2>();
                    foreach ( JSON jp in jo.ToArray<JSON>("polygon") )
                    { 
                        points.Add( new Vector2( jp.ToInt("x"), -jp.ToInt("y") ) );
                    }
                    objects.Add( new PolygonMapObject( jo.ToString("name"), (PropertyList)jo.ToJSON("properties"), jo.ToString("type"), jo.ToBoolean("visible"), 1, 1, jo.ToInt("x"), jo.ToInt("y"), points.ToArray() ) );
                }
                else if ( jo.fields.ContainsKey( "polyline" ) )
                {
                    List<Vector2> points = new List<Vector2>();
                    foreach ( JSON jp in jo.ToArray<JSON>("polyline") )
                    { 
                        points.Add( new Vector2( jp.ToInt("x"), -jp.ToInt("y") ) );
                    }
                    objects.Add( new PolylineMapObject( jo.ToString("name"), (PropertyList)jo.ToJSON("properties"), jo.ToString("type"), jo.ToBoolean("visible"), 1, 1, jo.ToInt("x"), jo.ToInt("y"), points.ToArray() ) );
                }
                else if ( jo.fields.ContainsKey( "ellipse" ) )
                {
                    objects.Add( new EllipseMapObject( jo.ToString("name"), (PropertyList)jo.ToJSON("properties"), jo.ToString("type"), jo.ToBoolean("visible"), jo.ToInt("width"), jo.ToInt("height"), jo.ToInt("x"), jo.ToInt("y") ) );
                }
                else
                { 
                    objects.Add( new RectangleMapObject( jo.ToString("name"), (PropertyList)jo.ToJSON("properties"), jo.ToString("type"), jo.ToBoolean("visible"), jo.ToInt("width"), jo.ToInt("height"), jo.ToInt("x"), jo.ToInt("y") ) );
                }
            }

            return objects.ToArray();
        }
        
    }
    public class RectangleMapObject : MapObject
    {
        public RectangleMapObject( string name, PropertyList properties, string type, bool visible, int width, int height, int x, int y )
            : base( name, properties, type, visible, width, height, x, y )
        {

        }
        
        /// <summary>
        /// A unit box centred on the GameObject; LevelBuilder's scale turns it into the map
        /// rectangle, so scale (1, 2) gives a box one by two world units.
        /// </summary>
        public override Collider2D createCollider( GameObject go )
        {
            BoxCollider2D col = go.AddComponent<BoxCollider2D>();
            col.center = Vector2.zero;
            col.size = Vector2.one;
            return col;
        }
    }

    public class EllipseMapObject : MapObject
    {
        public EllipseMapObject( string name, PropertyList properties, string type, bool visible, int width, int height, int x, int y )
            : base( name, properties, type, visible, width, height, x, y )
        {

        }
        
        public override Collider2D createCollider( GameObject go )
        {
            // A circle collider scales by the larger axis only, so the ellipse is a polygon of points
            // on radius 0.5; scaling gives it the map width and height.
            PolygonCollider2D col = go.AddComponent<PolygonCollider2D>();
            // Sixteen points 22.5 degrees apart; point 4 is at (0, 0.5) before scaling.
            Vector2[] points = new Vector2[16];
            for ( int i = 0; i < points.Length; i++ )
            {
                float angle = i * 2 * Mathf.PI / points.Length;
                points[i] = new Vector2( Mathf.Cos( angle ), Mathf.Sin( angle ) ) * 0.5f;
            }
            col.points = points;
            return col;
        }
    }

    public class PolygonMapObject : MapObject
    {
        /// <summary>
        /// Map-pixel points whose y was already negated by Array.
        /// </summary>
        Vector2[] _points;

        public PolygonMapObject( string name, PropertyList properties, string type, bool visible, int width, int height, int x, int y, Vector2[] points )
            : base( name, properties, type, visible, width, height, x, y )
        {
            _points = points;
        }

        public override Collider2D createCollider( GameObject go )
        {
            // Uses the stored points directly, as a closed outline.
            PolygonCollider2D col = go.AddComponent<PolygonCollider2D>();
            col.points = _points;
            return col;
        }
    }

    public class PolylineMapObject : MapObject
    {
        Vector2[] _points;

        public PolylineMapObject( string name, PropertyList properties, string type, bool visible, int width, int height, int x, int y, Vector2[] points )
            : base( name, properties, type, visible, width, height, x, y )
        {
            _points = points;
        }

        public override Collider2D createCollider( GameObject go )
        {
			// An edge collider keeps the points as an open line, so it collides only along its
			// segments and has no inside.
			EdgeCollider2D col = go.AddComponent<EdgeCollider2D>();
            col.points = _points;
            return col;
        }
    }
}
