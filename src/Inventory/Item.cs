/*
 * Holds one inventory entry, and builds one from a JSON node with itemId, name and collected
 * fields through an explicit cast.
 */
using WyrmTale;

namespace Assets.Scripts.Inventory
{
    public class Item
    {
        public int itemId;
        public string name;
        public bool collected;
        
        public Item(int itemId, string name, bool collected) {
            this.itemId = itemId;
            this.name = name;
            this.collected = collected;
        }

        // Cast JSON
        public static explicit operator Item(JSON value)
        {
            return new Item(value.ToInt("itemId"), value.ToString("name"), value.ToBoolean("collected"));
        }

    }
}
