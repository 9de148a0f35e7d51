// Stand-in for the Unity engine, not the engine: plain 2D physics on axis-aligned bounds, with only
// the members that the game's scripts, example/ and the tests call.
namespace UnityEngine
{
    public class PhysicsMaterial2D : Object
    {
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float gravityScale = 1;
        public bool fixedAngle;

        internal bool grounded;

        /// <summary>
        /// Mass 1: the velocity grows by force times the frame time.
        /// </summary>
        public void AddForce( Vector2 force )
        {
            velocity = velocity + force * Time.deltaTime;
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;

        /// <summary>
        /// The points that span the shape, in the object's own unscaled space.
        /// </summary>
        internal abstract IEnumerable<Vector2> shape { get; }

        internal bool moving
        {
            get { return rigidbody2D != null && !rigidbody2D.isKinematic; }
        }

        /// <summary>
        /// The shape scaled by the object's world scale, around its world position.
        /// </summary>
        internal (Vector2 min, Vector2 max) bounds
        {
            get
            {
                Vector3 p = transform.position;
                Vector3 s = transform.lossyScale;
                List<Vector2> points = shape.Select( v => new Vector2( p.x + v.x * s.x, p.y + v.y * s.y ) ).ToList();
                return ( new Vector2( points.Min( v => v.x ), points.Min( v => v.y ) ), new Vector2( points.Max( v => v.x ), points.Max( v => v.y ) ) );
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 center;
        public Vector2 size = Vector2.one;

        internal override IEnumerable<Vector2> shape
        {
            get { return new[] { center - size / 2, center + size / 2 }; }
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points;

        internal override IEnumerable<Vector2> shape
        {
            get { return points; }
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points;

        internal override IEnumerable<Vector2> shape
        {
            get { return points; }
        }
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public struct LayerMask
    {
        public static int NameToLayer( string name )
        {
            switch ( name ) {
                case "Default": return 0;
                case "Ground": return 8;
                case "Interaction": return 9;
            }
            return -1;
        }
    }

    public static class Physics2D
    {
        const float gravity = 9.81f;
        // Share of the horizontal speed that resting on a collider takes each step.
        const float friction = 0.2f;
        const float epsilon = 1e-3f;

        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>
        /// Each collider of an active object on a layer of the mask whose bounds the segment
        /// crosses.
        /// </summary>
        public static RaycastHit2D[] LinecastAll( Vector2 start, Vector2 end, int layerMask )
        {
            return colliders().Where( c => ( layerMask & 1 << c.gameObject.layer ) != 0 && crosses( start, end, c.bounds ) )
                .Select( c => new RaycastHit2D { collider = c } ).ToArray();
        }

        static List<Collider2D> colliders()
        {
            return PlayerLoop.objects.Where( o => o.activeInHierarchy ).SelectMany( o => o.components.OfType<Collider2D>() ).Where( c => c.enabled ).ToList();
        }

        static bool crosses( Vector2 start, Vector2 end, (Vector2 min, Vector2 max) b )
        {
            float from = 0, to = 1;
            float[] s = { start.x, start.y }, d = { end.x - start.x, end.y - start.y };
            float[] min = { b.min.x, b.min.y }, max = { b.max.x, b.max.y };
            for ( int i = 0; i < 2; i++ ) {
                if ( Math.Abs( d[i] ) < 1e-6f ) {
                    if ( s[i] < min[i] || s[i] > max[i] )
                        return false;
                    continue;
                }
                float t1 = ( min[i] - s[i] ) / d[i], t2 = ( max[i] - s[i] ) / d[i];
                from = Math.Max( from, Math.Min( t1, t2 ) );
                to = Math.Min( to, Math.Max( t1, t2 ) );
            }
            return from <= to;
        }

        /// <summary>
        /// Moves the bodies, then sends the contacts of this step.
        /// </summary>
        internal static void step()
        {
            List<Collider2D> all = colliders();
            foreach ( Rigidbody2D body in PlayerLoop.objects.Where( o => o.activeInHierarchy ).Select( o => o.GetComponent<Rigidbody2D>() ).ToList() ) {
                if ( body != null && !body.isKinematic )
                    move( body, all );
            }
            contacts( all );
        }

        /// <summary>
        /// Gravity, friction while resting, then the move; a body whose centre falls onto a solid
        /// collider without a body, which it was above before the move, is set on top of it.
        /// </summary>
        static void move( Rigidbody2D body, List<Collider2D> all )
        {
            body.velocity.y -= gravity * body.gravityScale * Time.deltaTime;
            if ( body.grounded )
                body.velocity.x *= 1 - friction;
            Collider2D own = body.collider2D;
            float before = own != null ? own.bounds.min.y : 0;
            body.transform.position = body.transform.position + (Vector3)( body.velocity * Time.deltaTime );
            body.grounded = false;
            if ( own == null || body.velocity.y > 0 )
                return;

            (Vector2 min, Vector2 max) b = own.bounds;
            float center = ( b.min.x + b.max.x ) / 2;
            float top = float.MinValue;
            foreach ( Collider2D c in all ) {
                (Vector2 min, Vector2 max) g = c.bounds;
                if ( !c.isTrigger && c.rigidbody2D == null && g.min.x <= center && center <= g.max.x &&
                        g.max.y <= before + epsilon && g.max.y >= b.min.y )
                    top = Math.Max( top, g.max.y );
            }
            if ( top > float.MinValue ) {
                body.transform.position = body.transform.position + new Vector3( 0, top - b.min.y, 0 );
                body.velocity.y = 0;
                body.grounded = true;
            }
        }

        /// <summary>
        /// Each pair of overlapping or touching colliders, one of them on a moving body: trigger
        /// messages where either is a trigger, else OnCollisionStay2D.
        /// </summary>
        static void contacts( List<Collider2D> all )
        {
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for ( int i = 0; i < all.Count; i++ ) {
                for ( int j = i + 1; j < all.Count; j++ ) {
                    Collider2D a = all[i], b = all[j];
                    if ( a.gameObject == b.gameObject || !( a.moving || b.moving ) || !overlap( a.bounds, b.bounds ) )
                        continue;
                    if ( a.isTrigger || b.isTrigger ) {
                        now.Add( ( a, b ) );
                        if ( !touching.Contains( ( a, b ) ) )
                            sendBoth( a, b, "OnTriggerEnter2D" );
                        sendBoth( a, b, "OnTriggerStay2D" );
                    } else {
                        PlayerLoop.send( a.gameObject, "OnCollisionStay2D", new Collision2D { gameObject = b.gameObject } );
                        PlayerLoop.send( b.gameObject, "OnCollisionStay2D", new Collision2D { gameObject = a.gameObject } );
                    }
                }
            }
            foreach ( (Collider2D a, Collider2D b) in touching ) {
                if ( !now.Contains( ( a, b ) ) && a && b )
                    sendBoth( a, b, "OnTriggerExit2D" );
            }
            touching = now;
        }

        static bool overlap( (Vector2 min, Vector2 max) a, (Vector2 min, Vector2 max) b )
        {
            return a.min.x <= b.max.x + epsilon && b.min.x <= a.max.x + epsilon && a.min.y <= b.max.y + epsilon && b.min.y <= a.max.y + epsilon;
        }

        static void sendBoth( Collider2D a, Collider2D b, string message )
        {
            PlayerLoop.send( a.gameObject, message, b );
            PlayerLoop.send( b.gameObject, message, a );
        }
    }
}
