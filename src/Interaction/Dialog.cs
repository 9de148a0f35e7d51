/*
 * Plays a scripted conversation once. When triggered, it loads a JSON resource named by the dialog
 * field, queues its nodes, and records a flag so that later triggers do nothing. Update then shows
 * one node at a time in the speaking character's label for two seconds, freezing player input
 * until the queue is empty. Each node's first field names the speaker, and its value is the line.
 */
using System.Linq;
using WyrmTale;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.UI;
using Assets.Scripts.Controls;

namespace Assets.Scripts.Interaction
{
	public class Dialog : InteractionSpot
	{
		public string dialog;
		
		private Queue<JSON> nodes;
		private bool _running;
		private Label _currentLabel;
		private float _duration;

		public Dialog ()
		{
		}
        
        # region InteractionSpotCallback
        protected override void Trigger() {
            
            // The flag is keyed by dialog name, so two spots using the same dialog share a single
            // playing.
            if (GameApplication.flags.get("dialog_"+dialog)) {
                return;
            }
            
            Debug.Log(dialog);
            nodes = new Queue<JSON>();
            TextAsset asset = Resources.Load<TextAsset>("Dialogs/" + dialog);
            if (asset == null) {
                // A missing resource disables this component, which also stops its Update from
                // running.
                enabled = false;
                return;
            }
            Debug.Log(dialog);
            JSON assetJSON = new JSON();
            assetJSON.serialized = asset.text;
            
            foreach (JSON node in assetJSON.ToArray<JSON>("dialog")) {
                nodes.Enqueue (node);
            }
            
            GameApplication.flags.set("dialog_"+dialog);
        }
        #endregion
        
        private void Update()
        {
            // Three phases per frame: start the next node when idle, clear the label once the
            // timer runs out, otherwise count the timer down.
            if (!_running && nodes != null && nodes.Count > 0) {
                _inputManager.inputEnabled = false; 
                JSON node = nodes.Dequeue();
                string character = node.fields.Keys.First();
                string text = node.ToString(character);
                // Speaker names match regardless of case, and only characters whose object is
                // active count.
                Player player = _inputManager.players.FirstOrDefault((Player p) => { return p.gameObject.activeSelf && p.name.ToLower() == character.ToLower(); });
                // The line of an unknown speaker, or of one hidden in another level, is skipped:
                // the next node is checked next frame, and input is freed if it was the last.
                if (player == null) {
                    if (nodes.Count <= 0) { _inputManager.inputEnabled = true; }
                    return;
                }
                _currentLabel = player.GetComponentInChildren<Label>();
                _currentLabel.text = text;
                _running = true;
                _duration = 2.0f;
            } else if (_running && _duration <= 0.0f) {
                _currentLabel.text = null;
                _running = false;
                // Input comes back only after the last line's timer, not between lines.
                if (nodes != null && nodes.Count <= 0) {
                    _inputManager.inputEnabled = true;
                }
            } else if (_running) {
                _duration -= Time.deltaTime; 
            }
        }
	}
}
