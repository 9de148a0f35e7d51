// Stand-in for the Unity engine, not the engine: vectors, rects and the math helpers that the game's
// scripts call.
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2( float x, float y )
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2( 0, 0 ); } }
        public static Vector2 one { get { return new Vector2( 1, 1 ); } }
        public static Vector2 right { get { return new Vector2( 1, 0 ); } }
        public static Vector2 up { get { return new Vector2( 0, 1 ); } }

        public float magnitude
        {
            get { return (float)Math.Sqrt( x * x + y * y ); }
        }

        public Vector2 normalized
        {
            get { return magnitude > 1e-5f ? this / magnitude : zero; }
        }

        public static Vector2 operator +( Vector2 a, Vector2 b ) { return new Vector2( a.x + b.x, a.y + b.y ); }
        public static Vector2 operator -( Vector2 a, Vector2 b ) { return new Vector2( a.x - b.x, a.y - b.y ); }
        public static Vector2 operator *( Vector2 a, float f ) { return new Vector2( a.x * f, a.y * f ); }
        public static Vector2 operator /( Vector2 a, float f ) { return new Vector2( a.x / f, a.y / f ); }

        public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0 ); }
        public static implicit operator Vector2( Vector3 v ) { return new Vector2( v.x, v.y ); }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3( float x, float y, float z )
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
        public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }

        public static Vector3 Scale( Vector3 a, Vector3 b ) { return new Vector3( a.x * b.x, a.y * b.y, a.z * b.z ); }

        public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
        public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect( float x, float y, float width, float height )
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Prints "(x, y, width, height)" with at most one decimal, unlike Unity's Rect, whose text
        /// names each field as x:, y:, width: and height:.
        /// </summary>
        public override string ToString()
        {
            return string.Format( CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#}, {2:0.#}, {3:0.#})", x, y, width, height );
        }
    }

    /// <summary>
    /// Only StretchToFill exists here, while Unity's ScaleMode also has ScaleAndCrop and
    /// ScaleToFit.
    /// </summary>
    public enum ScaleMode
    {
        StretchToFill
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Cos( float f ) { return (float)Math.Cos( f ); }
        public static float Sin( float f ) { return (float)Math.Sin( f ); }
        public static int FloorToInt( float f ) { return (int)Math.Floor( f ); }
        public static float Round( float f ) { return (float)Math.Round( f ); }
    }
}
