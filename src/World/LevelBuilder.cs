/*
 * Turns a parsed Level into Unity GameObjects under this object's transform. createGameObjects
 * makes one child per layer and hands tile layers to createTileLayer and object groups to
 * createObjectLayer, along with a running index that becomes the sprite sorting order. Tile layers
 * become one sprite per filled cell. Map objects become colliders, item sprites, interaction spots
 * or physics boxes by their type, while spawn objects only move a matching player. Map pixels are
 * divided by 32 to give world units. ItemMgr is found in Start, so building levels that contain
 * items must wait until Start has run.
 */
using UnityEngine;
using WyrmTale;
using System;
using System.Linq;
using Assets.Scripts.Controls;
using Assets.Scripts.Interaction;
using Assets.Scripts.Inventory;

namespace Assets.Scripts.World
{
    /// <summary>
    /// Builds the actual Gameobjects on every level, according to the tile- and object-layers
    /// </summary>
	public class LevelBuilder : MonoBehaviour
	{
        public PhysicsMaterial2D groundMaterial;
        public Sprite boxSprite;
		
        /// <summary>
        /// Item manager on the "System" object, used to skip collected items and to look up item
        /// data and sprites.
        /// </summary>
        ItemManager ItemMgr;
		
		void Start()
		{
			ItemMgr = GameObject.Find( "System" ).GetComponent<ItemManager>();
		}
		
        /// <summary>
        /// Each layer gets a container child that starts inactive when the flag "layer_" plus the
        /// layer name is set. Layers of other types keep an empty container and take no index:
        /// layers tile, image, objects get sorting orders 0, none, 1, so later layers draw over
        /// earlier ones.
        /// </summary>
        public void createGameObjects( Level lvl )
        {
            int i = 0;
            foreach ( Layer layer in lvl.layers )
            {
                GameObject go = new GameObject(layer.name);
                go.SetActive( !GameApplication.flags.get( "layer_" + layer.name ) );
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;
                // A character property attaches CharacterSpecificLayer with that name, whatever
                // the layer type.
                if ( layer.properties.has( "character" ) ) {
                    CharacterSpecificLayer charLayer = go.AddComponent<CharacterSpecificLayer>();
                    charLayer.character = layer.properties.get("character");
                }
                switch ( layer.type )
                {
                    case "tilelayer":
                        createTileLayer( layer, lvl, go.transform, i++ );
                        break;
                    case "objectgroup":
                        createObjectLayer( layer, lvl, go.transform, i++ );
                        break;
                }
            }    
        }

        /// <summary>
        /// Returns early for a missing or empty object list. Spawn objects produce no GameObject;
        /// every other object gets one under parent, placed and scaled from its map rectangle after
        /// its type-specific components are added.
        /// </summary>
        void createObjectLayer( Layer layer, Level lvl, Transform parent, int index )
        {
            if ( layer.objects == null || layer.objects.Length < 1 )
                return;

            foreach( MapObject o in layer.objects )
            {
				// Collected items are skipped before anything is built, so they stay gone when the
				// level is redrawn.
				if (o.type == "Item" && ItemMgr.isItemCollected(o.properties.get("itemId")))
					continue;
				
                if ( o.properties.has( "spawn" ) )
                {
                    // Picks only a player whose level is still empty and whose name matches the
                    // spawn value ignoring case, so a player already placed in a level is not
                    // moved by later spawns.
                    Player player = GameObject.Find( "System" ).GetComponent<InputManager>().players.FirstOrDefault( (Player p) => 
                            String.IsNullOrEmpty( p.level ) && p.gameObject.name.ToLower() == o.properties.get( "spawn" ).ToLower()
                    );
                    if ( player != null )
                    {
                        // Uses the object's top-left corner, not its centre: map (64, 96) puts the
                        // player at (2, -3).
                        player.transform.position = o.position / 32.0f;
                        player.level = lvl.name;
                    }
                }
                else
                {
                    string name = o.name;
                    // Unnamed objects are named after their shape class.
                    if ( String.IsNullOrEmpty( name ) )
                    {
                        if ( o is PolygonMapObject )
                            name = "Polygon";
                        if ( o is PolylineMapObject )
                            name = "Polyline";
                        if ( o is EllipseMapObject )
                            name = "Ellipse";
                        if ( o is RectangleMapObject )
                            name = "Rectangle";
                    }
                    GameObject go = new GameObject( name );
                    go.transform.parent = parent;
                    string tag = o.properties.get( "tag" );
                    if ( !String.IsNullOrEmpty( tag ) )
                        go.tag = tag;

                    if ( o.type == "Collider" )
                    {
                        // The collider is unit-sized in local space and gets its map size from the
                        // scale set at the end of the loop.
                        o.createCollider( go ).sharedMaterial = groundMaterial;
                        go.layer = LayerMask.NameToLayer( "Ground" );
                        if ( o.properties.has( "passable" ) )
                        {
                            go.AddComponent<PassableCollider>();
                        }
                    }
					else if ( o.type == "Item" )
					{
						go.name = "item_" + go.name;
						
						SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
						Debug.Log("Draw Item: " + o.properties.get<string>("itemId"));
						// The itemId property selects both the Item and its sprite in ItemMgr, and
						// the layer index becomes the sorting order.
						Item i = ItemMgr.items[o.properties.get<string>("itemId")];
						Debug.Log("Getting Sprite for Item " + i.itemId);
						sr.sprite = ItemMgr._itemSprites[i.itemId];
						sr.sortingLayerName = "main";
						sr.sortingOrder = index;
					}
                    else if ( o.type == "Interaction" )
                    {
                        createInteraction( o, go );
                    }
                    else if ( o.type == "Rigidbody" ) 
                    {
                        Collider2D coll = o.createCollider( go );
                        coll.sharedMaterial = groundMaterial;

                        // for some reason the physics are not in sync with the 
                        // objects position, thats why we need to adjust the collider
                        if ( coll is BoxCollider2D )
                        {
                            BoxCollider2D bc = coll as BoxCollider2D;
                            // With the unit box from RectangleMapObject, this puts the centre at
                            // (0.5, -0.5), half a box right and down.
                            bc.center = new Vector2( bc.size.x / 2, -bc.size.y / 2 );
                        }
                        
                        go.name = name;
                        go.tag = "Player";
                        go.layer = LayerMask.NameToLayer( "Ground" );
						Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
                        // dont want to rotate ... 
                        rb.fixedAngle = true;
						SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
						sr.sortingLayerName = "main";
						sr.sprite = boxSprite;
                    }
                    
                    // Centres the object on its map rectangle: x 64, y 96, width 32, height 64
                    // gives (64 + 16, -96 - 32) / 32 = (2.5, -4), and scale (1, 2) stretches the
                    // unit collider or sprite to map size. Polygons and polylines have size 1, so
                    // the scale shrinks their pixel points by 1/32.
                    go.transform.localPosition = new Vector2( o.position.x + o.size.x / 2, o.position.y - o.size.y / 2 ) / 32.0f;
                    go.transform.localScale = o.size / 32.0f;
                }
            }
        }

        /// <summary>
        /// Walks the cells column by column, but the data index is row-major: cell (3, 2) in a
        /// 40-wide layer reads data[83] and is named "00083". Cells whose id gives no tile or no
        /// sprite are skipped. Tiles sit one world unit apart, and rows further down the map get
        /// more negative y.
        /// </summary>
        void createTileLayer( Layer layer, Level lvl, Transform parent, int index )
        {
            if ( layer.data == null || layer.data.Length < 1 )
                return;

            for ( int x = 0; x < layer.width; x++ )
            {
                for ( int y = 0; y < layer.height; y++ )
                {
                    int tile = y * layer.width + x;

                    Tile t = lvl.getTile( layer.data[tile] );
                    if ( t == null ) continue;

                    Sprite s = t.sprite;
                    if ( s == null ) continue;

                    GameObject go = new GameObject( tile.ToString( "D5" ) );
                    go.transform.parent = parent;
                    go.transform.localPosition = new Vector2( x, -y );
                    SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
                    sr.sprite = s;
                    // The layer's "level" property names the sorting layer, and the index orders
                    // layers within it.
                    sr.sortingLayerName = layer.properties.get( "level", "background" );
                    sr.sortingOrder = index;
                }
            }
        }
		
		/// <summary>
		/// Does the same work as the Collider branch of createObjectLayer: ground material, Ground
		/// layer and, for passable objects, a PassableCollider.
		/// </summary>
		void createCollider(MapObject o, GameObject objectGO)
		{
			 o.createCollider( objectGO ).sharedMaterial = groundMaterial;
             objectGO.layer = LayerMask.NameToLayer( "Ground" );
             if ( o.properties.has( "passable" ) )
             {
             	objectGO.AddComponent<PassableCollider>();
             }
		}

        /// <summary>
        /// Makes a trigger on the Interaction layer with one interaction component. The first of
        /// the properties door, dialog or text that is present picks the component; with none of
        /// them, EmptyAction is used.
        /// </summary>
        void createInteraction( MapObject o, GameObject objectGO )
        {
            o.createCollider( objectGO ).isTrigger = true;
            objectGO.layer = LayerMask.NameToLayer( "Interaction" );
            InteractionSpot interact = null;
            if ( o.properties.has( "door" ) )
            {
                Door door = objectGO.AddComponent<Door>();
                door.Target = o.properties.get( "door" );
                interact = door;
            }
            else if ( o.properties.has( "dialog" ) )
            {
                Dialog dialog = objectGO.AddComponent<Dialog>();
                dialog.dialog = o.properties.get( "dialog" );
                interact = dialog;
            }
            else if ( o.properties.has( "text" ) )
            {
                Text text = objectGO.AddComponent<Text>();
                text.character = o.properties.get("character");
                text.text = o.properties.get( "text" );
                interact = text;
            } else {
                EmptyAction empty = objectGO.AddComponent<EmptyAction>();
                interact = empty; 
            }
            if ( interact != null )
            {
                interact.on = o.properties.get( "on", "button" );
                if ( o.properties.has( "conditions" ) )
                {
                    // Lists are split on commas with no trimming, so "a,b" gives "a" and "b",
                    // while "a, b" keeps the space in " b".
                    interact.conditions = o.properties.get( "conditions" ).Split( ',' );
                }
                if ( o.properties.has( "sets" ) )
                {
                    interact.sets = o.properties.get( "sets" ).Split( ',' );
                }
                if ( o.properties.has( "unsets" ) )
                {
                    interact.unsets = o.properties.get( "unsets" ).Split( ',' );
                }
                if ( o.properties.has( "trigger" ) )
                {
                    interact.trigger = o.properties.get( "trigger" );
                }
            }
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so during a redraw the old children still
        /// exist while the new ones are created.
        /// </summary>
        public void deleteGameObjects()
        {
            foreach ( Transform child in this.transform )
                Destroy( child.gameObject );
        }
	}
}
