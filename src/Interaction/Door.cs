/*
 * When activated, sends the controlled character to the level named by Target.
 */
using UnityEngine;

namespace Assets.Scripts.Interaction
{
    public class Door : InteractionSpot
    {
        public string Target;
        
        protected override void Trigger() {
            _inputManager.Player.level = Target;
        }
        
    } // End: Door
}
