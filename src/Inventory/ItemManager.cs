/*
 * At start, loads the item definitions from a JSON resource into a table keyed by item name, and
 * the item sprite sheet into a table keyed by sprite index. Collecting an item marks it in the
 * table and destroys the scene object named "item_" followed by the item name.
 */
using UnityEngine;
using System.Collections.Generic;
using WyrmTale;

namespace Assets.Scripts.Inventory
{
    public class ItemManager : MonoBehaviour
    { 
        public Dictionary<int, Sprite> _itemSprites;
        
        public Dictionary<string, Item> items;
        private void Start()
        {
            initItemSprites();
            
            TextAsset f = Resources.Load("Items/items") as TextAsset;
            
            JSON assetJSON = new JSON();
            assetJSON.serialized = f.text;
            
            items = new Dictionary<string, Item>();
            foreach (JSON node in assetJSON.ToArray<JSON>("items") ) {
                Item i = (Item)node;
                Debug.Log("Adding item " + i.name);
                // Keys are names, so two items with the same name make Add throw.
                items.Add(i.name, i);
            }
        }
        
        // Load all sprites from resources
        private void initItemSprites() {
            _itemSprites = new Dictionary<int, Sprite>();
            
            Sprite[] s = Resources.LoadAll<Sprite>("Items/items_spritesheet");
            
            // Sprites are keyed by their position in the loaded array, starting at 0.
            for (int i = 0; i < s.Length; i++) {
                _itemSprites.Add(i, s[i]);
            }
            
            Debug.Log("All Item Sprites loaded!");
        }
        
        public bool isItemCollected(string name) {
            // Is item collected ?
            if (items.ContainsKey(name) && items[name].collected) {
                return true;
            }
            return false;
        }
        
        public void collectItem(string name) {
            if (!items.ContainsKey(name)) {
                // Unknown names are ignored, leaving the table and the scene unchanged.
                return;
            }
            
            // Mark item collected!
            items[name].collected = true;
            
            // Remove the object from screen
            Destroy(GameObject.Find("item_"+name));
        }
    }
}
