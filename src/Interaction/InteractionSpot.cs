/*
 * Base for trigger areas in the level. When a collider tagged Player enters, the spot either fires
 * at once (on = "touch") or shows a button prompt and fires on Fire1 while the player stays
 * inside. Firing requires every flag in conditions to be set and, if trigger is given, the
 * entering object's name to match it. The subclass's Trigger then runs, and the sets and unsets
 * flags are applied afterwards.
 */
using UnityEngine;
using Assets.Scripts.World;
using Assets.Scripts.Controls;

namespace Assets.Scripts.Interaction
{
    public abstract class InteractionSpot : MonoBehaviour {
        public string on = "button";
        public string trigger;
        public string[] conditions;
        public string[] sets;
        public string[] unsets;
        
        protected InputManager _inputManager;
        protected LevelManager _levelManager;
        
        private SpriteRenderer _sprite;

        protected InteractionSpot() {

        }

        public void Start() {
            GameObject o = new GameObject("buttonSprite");
            o.transform.parent = transform;
            _sprite = o.AddComponent<SpriteRenderer>();
            _sprite.sortingLayerName = "UI";
            _sprite.transform.localPosition = Vector2.zero;
            // The inverse of the parent's scale keeps the prompt at its own size; a parent scaled
            // 2×4 gives 0.5×0.25.
            _sprite.transform.localScale = new Vector2(1/transform.localScale.x, 1/transform.localScale.y);
            _inputManager = GameObject.Find("System").GetComponent<InputManager>();
            _levelManager = GameObject.Find("System").GetComponent<LevelManager>();
            _sprite.sprite = _inputManager.getButtonSprite("Fire1");
            _sprite.enabled = false;
        }
        
        abstract protected void Trigger();

        public void OnTriggerStay2D(Collider2D coll) {
            if (coll.gameObject.CompareTag("Player") &&
                        Input.GetButtonDown("Fire1") &&
                        on == "button") {
                triggerEvent(coll.gameObject.name);
            } 
        }
        
        // Touch
        public void OnTriggerEnter2D(Collider2D coll) {
            if (coll.gameObject.CompareTag("Player")) {
                 if (on == "touch") {
                    triggerEvent(coll.gameObject.name);
                } else {
                    _sprite.enabled = true;
                }   
            }
        }
        
        private void triggerEvent(string name) {
            bool allowTrigger = true;
            if (conditions != null) {
                foreach (string flag in conditions) {
                    if (!GameApplication.flags.get(flag)) {
                        allowTrigger = false;
                    }
                }
            }
            
            // The name comparison ignores case, and an empty trigger accepts any player.
            if (!string.IsNullOrEmpty(trigger) && name.ToLower() != trigger.ToLower()) {
                allowTrigger = false;
            }
            
            if (!allowTrigger) {
                return;
            }
            // Flags change only after Trigger, so Trigger sees them as they were before this
            // activation.
            Trigger();
            
            if (sets != null) {
                foreach (string s in sets) {
                    GameApplication.flags.set(s);
                }
            }
            
            if (unsets != null) {
                foreach (string s in unsets) {
                    GameApplication.flags.unset(s);
                }
            }
        }
        
        public void OnTriggerExit2D(Collider2D coll) {
            if (coll.gameObject.CompareTag("Player")) {
                _sprite.enabled = false;
            }
        }
    }
}
