using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// Draws its text, where it has one, just above its object on the screen.
    /// </summary>
    public class Label : MonoBehaviour
    {
        public string text;

        void OnGUI()
        {
            if ( string.IsNullOrEmpty( text ) )
                return;

            Vector3 p = Camera.main.WorldToScreenPoint( transform.position );
            // GUI's y runs downward from the top of the screen.
            GUI.Label( new Rect( p.x, Screen.height - p.y - 20, 200, 20 ), text );
        }
    }
}
