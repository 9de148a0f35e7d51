using UnityEngine;
using Assets.Scripts.Controls;

namespace Assets.Scripts.World
{
    /// <summary>
    /// Shows its layer only while the named character is the active one.
    /// </summary>
    public class CharacterSpecificLayer : MonoBehaviour
    {
        public string character;

        private InputManager _inputManager;

        void Start()
        {
            _inputManager = GameObject.Find( "System" ).GetComponent<InputManager>();
            show( _inputManager.Player.name );
            _inputManager.OnCharacterSwitched += HandleOnCharacterSwitched;
        }

        void HandleOnCharacterSwitched( object sender, CharacterSwitchedEventArgs e )
        {
            show( e.character );
        }

        // Names are compared without case, as the spawns are.
        void show( string name )
        {
            gameObject.SetActive( name.ToLower() == character.ToLower() );
        }

        // Every level change destroys the layer, so it stops listening here.
        void OnDestroy()
        {
            _inputManager.OnCharacterSwitched -= HandleOnCharacterSwitched;
        }
    }
}
