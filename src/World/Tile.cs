/*
 * Holds a tile's size and sprite; LevelBuilder skips tiles whose sprite is null.
 */
using UnityEngine;

namespace Assets.Scripts.World
{

    public class Tile
    {
        public Tile( Vector2 size, Sprite sprite )
        {
            this.size = size;
            this.sprite = sprite;
        }
        
        public Vector2 size { get; private set; }
        public Sprite sprite { get; private set; }
    }
}
