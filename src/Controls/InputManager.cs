/*
 * Routes player input to the one character that is active. Each frame while the game is playing,
 * it either switches characters or applies forces to the active character's rigid body, according
 * to the movement state that Player works out from its ground probes. The other entries of the
 * players array stay marked inactive. Switching skips characters without a level, moves the level
 * manager to the new character's level, raises OnCharacterSwitched and plays the activation sound.
 */
using System;
using UnityEngine;
using Assets.Scripts.World;
using Assets.Scripts.Audio;

namespace Assets.Scripts.Controls
{
    public class InputManager : MonoBehaviour
    {

        public float MaxSpeed;
        public float MaxStairSpeed;
        public float MaxJumpSpeed;
        public float Force;
        public float JumpForce;
        public Sprite actionSprite;
        public Player[] players;
        /// <summary>
        /// Cleared by dialogs while text is shown; while false, the character still falls and
        /// animates but takes no movement or switch input.
        /// </summary>
        public bool inputEnabled = true;

        private int _currentPlayerIndex;
        private LevelManager _lvlManager;
        private GameApplication _gameApp;

        public event EventHandler<CharacterSwitchedEventArgs> OnCharacterSwitched;

        public Player Player { get; private set; }

        public InputMode currentInputMode { get; private set; }

        private void Start()
        {
            _gameApp = GameObject.Find("System").GetComponent<GameApplication>();
            
            foreach (var p in players) {
                p.inactive = true;
            }
            
            // The first entry starts as the controlled character, so an empty array throws here.
            Player = players[0];
            Player.inactive = false;
            _lvlManager = GameObject.Find("System").GetComponent<LevelManager>();
        }

        /**
         * returns the sprite for the current input schema
         */
        public Sprite getButtonSprite(string name) {
            // The name is not consulted; every input gets the same sprite.
            return actionSprite;
        }

        // Update is called once per frame
        void Update()
        {   
            if (_gameApp.state != GameState.Playing) {  return; }
            if (Player == null) { return; }
             
            // Switching is blocked in mid-air, and the early return skips this frame's movement.
            if (inputEnabled && Player.movementState != CharacterMovementState.Air && Input.GetButtonDown("NextCharacter")) {
            	NextCharacter();
            	return;
            }
            
            if (Player.movementState == CharacterMovementState.Air) {
                Player.animator.SetBool("Jump", true);
            } else {
        	    Player.animator.SetBool("Jump", false);
        	}
            
            // if is still in transition, do not allow movement
            if (!inputEnabled) {
                Player.animator.SetFloat("Direction", 0.0f);
                return;
            }
            
            switch(Player.movementState) { 
	            case CharacterMovementState.Ground:
	            	GroundMovement();
	            	break;
	            case CharacterMovementState.Stairs:
	            	StairMovement();
	            	break;
	        }
        }
        
        private void GroundMovement() {
            // Force is applied first and horizontal velocity is clamped after, so acceleration
            // stays gradual but speed never exceeds MaxSpeed either way; vertical velocity is not
            // limited here.
            Player.rigidbody2D.AddForce(Vector2.right * Force * Input.GetAxis("Horizontal"));
            if (Input.GetButtonDown("Jump")) {
                Jump();
            }
            Vector2 v = Player.rigidbody2D.velocity;
            if (v.x > MaxSpeed) {
                v.x = MaxSpeed;
            }
            else if (v.x < -MaxSpeed) {
                v.x = -MaxSpeed;
            }
            Player.rigidbody2D.velocity = v;
            
            if (Input.GetAxis("Horizontal") > 0) {
                Player.animator.SetFloat("Direction", 1.0f);
            }
            else if (Input.GetAxis("Horizontal") < 0) {
                Player.animator.SetFloat("Direction", -1.0f);
            }
            else {
                Player.animator.SetFloat("Direction", 0.0f);
            }
        }
        
        private void StairMovement() {
        	Player.rigidbody2D.AddForce(Vector2.right * Force * Input.GetAxis("Horizontal"));
        	if (Player.rigidbody2D.velocity.y > 0) {
        	    // While rising on stairs, an extra upward push of half the horizontal input helps
        	    // the climb; the whole velocity vector, not only x, is then capped at
        	    // MaxStairSpeed.
        	    Player.rigidbody2D.AddForce(Vector2.up * Force * Math.Abs(Input.GetAxis("Horizontal")*0.5f));
            }
            if (Input.GetButtonDown("Jump")) {
                Jump();
            }
            if (Player.rigidbody2D.velocity.magnitude > MaxStairSpeed) {
                Player.rigidbody2D.velocity = Player.rigidbody2D.velocity.normalized * MaxStairSpeed;
            }
            
            if (Input.GetAxis("Horizontal") > 0) {
                Player.animator.SetFloat("Direction", 1.0f);
            }
            else if (Input.GetAxis("Horizontal") < 0) {
                Player.animator.SetFloat("Direction", -1.0f);
            }
            else {
                Player.animator.SetFloat("Direction", 0.0f);
            }
        }
        
        private void NextCharacter() {
            // Through Player.inactive this only requests deactivation, which Player carries out
            // once the character has landed.
            Player.inactive = true;
            int oldIndex = _currentPlayerIndex;
            
            // Steps forward through the array, wrapping to 0, until a character with a level is
            // found or the index is back at its start. Example: three players, old index 2, player
            // 0 without a level: it tries 0, then stops at 1. If none qualifies, it ends on the
            // old character.
            do {
                _currentPlayerIndex++;
                if (_currentPlayerIndex > players.Length-1) {
                    _currentPlayerIndex = 0;
                }
                Player = players[_currentPlayerIndex];
                
            // Case, have entered through a door = level set
            } while (_currentPlayerIndex != oldIndex && 
                    (String.IsNullOrEmpty(Player.level)));
            
            _lvlManager.changeLevel(Player.level);
        	// Reactivated before the sound call, since PlayActiveSound does nothing for an
        	// inactive character.
        	Player.inactive = false;
        	if (OnCharacterSwitched != null)
            {
                OnCharacterSwitched(this,
                    new CharacterSwitchedEventArgs(Player.name));
            }
            Player.PlayActiveSound();
        }

        private void Jump() {
    	    Player.rigidbody2D.AddForce(Vector2.up * JumpForce);
        	Player.PlayJumpSound();
    	}

    }

    public class CharacterSwitchedEventArgs : EventArgs
    {
        public string character;
        public CharacterSwitchedEventArgs(string c)
        {
            character = c;
        }
    }
}
