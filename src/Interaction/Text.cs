/*
 * Shows a fixed line over one named character for three seconds when the spot fires, and clears
 * the label when the timer ends or the spot is destroyed.
 */
using System.Linq;
using UnityEngine;
using Assets.Scripts.World;
using Assets.Scripts.UI;
using Assets.Scripts.Controls;

namespace Assets.Scripts.Interaction
{
	public class Text : InteractionSpot
	{   
        public string text;
        public string character;

        private Player _character;
        private float duration;
        private bool _running;

        public Text() {

        }

        protected override void Trigger() {
            duration = 3.0f;
            _running = true;
            
            // Unlike Dialog, the name must match exactly, including case, and characters whose
            // object is inactive are found too.
            _character = _inputManager.players.FirstOrDefault( (Player player) => { return player.name == character; });
            if (_character != null) {
                _character.GetComponentInChildren<Label>().text = text;
            }
        }

        private void Update() {
            if (_running) {
                // Firing again restarts the three-second timer.
                if (duration <= 0.0f) {
                    _running = false;
                    if (_character != null) {
                        _character.GetComponentInChildren<Label>().text = null;
                    }
                } else {
                    duration -= Time.deltaTime;
                }
            }
        }
        
        private void OnDestroy() {
            if (_character != null) {
                _character.GetComponentInChildren<Label>().text = null;
            }
        }
        
	}
}
