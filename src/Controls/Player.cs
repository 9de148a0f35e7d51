using UnityEngine;
using System;
using Assets.Scripts.World;
using Assets.Scripts.Interaction;


namespace Assets.Scripts.Controls
{
    /// <summary>
    /// One playable character: ground and stair detection, deferred freezing when switched away,
    /// level membership and sounds.
    /// </summary>
    public class Player : MonoBehaviour
    {

        public CharacterMovementState movementState;
        public Animator animator;

        public AudioClip active1;
        public AudioClip active2;

        public AudioClip jump1;
        public AudioClip jump2;

        public AudioClip idle1;
        public AudioClip idle2;
        public AudioClip idle3;

        GameApplication _gameApp;	// So we can read and set states

		// Cached refs to edge checkers
        private Transform _groundTest;
        private Transform _headTest;
        
        private bool _deactivate;    // Deactivate after movement
        public string lastLevel;
        private string _currentLevel;
        
        private LevelBuilder _levelBuilder;
        private LevelManager _levelManager;

        public Player() {

        }

        // Shortcut for inactive check
        public bool inactive {
            // A character counts as inactive only when both kinematic and trigger, i.e. frozen out
            // of the physics world.
            get { return rigidbody2D.isKinematic && collider2D.isTrigger; }
            set
            {
                // Activation applies immediately; deactivation is deferred to Update until the
                // character stands on something.
                if (inactive && !value) {
                    // if we want to activate it, do it right away
                    collider2D.isTrigger = false;
                    rigidbody2D.isKinematic = false;
                    
                } else {
                    // be a good boy, do it at the end of the movement
                    _deactivate = value;
                }
            }
        }

        /**
         * Level controller
         */
        public string level {
            get {
                return _currentLevel;
            }
            set {
                // Setting a level remembers the previous one so the character can be placed at the
                // door leading back to it.
                lastLevel = _currentLevel;
                _currentLevel = value;
                changeLevel(value);
            }
        }

        public void Start() {
            _groundTest = transform.Find("groundTest");
            _headTest = transform.Find("headTest");
            _levelBuilder = GameObject.Find("Level").GetComponent<LevelBuilder>();
            _levelManager = GameObject.Find("System").GetComponent<LevelManager>();
            _gameApp = GameObject.Find("System").GetComponent<GameApplication>();

            animator = GetComponent<Animator>();
            
            GameObject.Find("System").GetComponent<LevelManager>().OnLevelChange += this.HandleOnLevelChange;

            // Characters start hidden and are shown when the level manager reports their level.
            gameObject.SetActive(false);
        }
        
        /**
         * Hide or display character based on the selected Level
         */
        private void HandleOnLevelChange(object sender, LevelChangeEventArgs e) {
            gameObject.SetActive(e.level.name == _currentLevel);
        }

        /**
         * Update player state, and trigger sound checks
         */
        public void Update()
        {  
            // Only update if game is actualy in playing state
            if (_gameApp.state != GameState.Playing) {           
                return;  
            }
            
        	// Expect the character to be in the air until detecting what's below
            movementState = CharacterMovementState.Air;
            rigidbody2D.gravityScale = 1;
            
            // Raytrace for ground and stairs detection
            foreach (RaycastHit2D hit in Physics2D.LinecastAll(transform.position, _groundTest.position, 1 << LayerMask.NameToLayer("Ground"))) {
                // Stairs take priority over any ground hit; the 20x gravity while descending keeps
                // the character on the steps.
                if (hit.collider.CompareTag("stairs")) {
                	movementState = CharacterMovementState.Stairs;
                    if (rigidbody2D.velocity.y < 0) {
                        rigidbody2D.gravityScale = 20;
                    }
                    break;
                } else {
                    movementState = CharacterMovementState.Ground;
                }
            }
            
            // Right after a move, once landed, freeze all collisions
            if(movementState != CharacterMovementState.Air && _deactivate)
            {
                collider2D.isTrigger = true;
                rigidbody2D.isKinematic = true;
                animator.SetFloat("Direction", 0);
                _deactivate = false;
            }
            
            // Raytrace for "passable" walls and passe trough while rising
            // May not be the most efficient way, but let's have some fun!
            foreach (RaycastHit2D hit in Physics2D.LinecastAll(transform.position, _headTest.position, 1 << LayerMask.NameToLayer("Ground"))) {
                // Platforms hit by the head check become triggers so the character can jump up
                // through them.
                PassableCollider pc = hit.collider.GetComponent<PassableCollider>();
                if (pc != null) {
                    pc.collider2D.isTrigger = true;
                }
            }
            
            // Boring audio code: randomly play an idle sound while standing on the ground
			System.Random r = new System.Random();

			if (!inactive && movementState == CharacterMovementState.Ground && !gameObject.audio.isPlaying) {
				// About a 1 in 99 chance per frame of an idle sound while the audio source is
				// silent.
				if (r.Next (1, 100) == 1)
                {

					// Next's upper bound is exclusive, so this picks 1 to 3.
					int rand = r.Next (1, 4);

					switch(rand) {
						case 1:
							gameObject.audio.clip = idle1;
							break;
						case 2:
							gameObject.audio.clip = idle2;
							break;
						case 3:
							gameObject.audio.clip = idle3;
							break;
					}
					gameObject.audio.Play();
				}
			}
        }
        
/**
* Sound code
*/
		// Plays random jump sound
        public void PlayJumpSound() {
            if(!inactive)
            {
            	System.Random r = new System.Random();
            
            	// Picks 1 or 2, since the upper bound is exclusive.
            	int rand = r.Next(1, 3);
            	switch(rand) {
                	case 1:
                    	gameObject.audio.clip = jump1;
                    	break;
                	case 2:
                    	gameObject.audio.clip = jump2;
                    	break;
            	}
            	gameObject.audio.Play();
            }
        }
        
        // Plays random activation sound when becoming an active character in game
        public void PlayActiveSound() {
            if(!inactive)
            {
            	System.Random r = new System.Random();
            
            	int rand = r.Next(1, 3);
            	switch(rand) {
                	case 1:
		                gameObject.audio.clip = active1;
		                break;
		            case 2:
		                gameObject.audio.clip = active2;
		                break;
	            }
	            gameObject.audio.Play();
	        }
        }

        public void changeLevel(string level) {
            _levelManager.changeLevel(level);
            
            // Spawns at the first door in the new level whose Target is the level just left;
            // otherwise the position is kept.
            foreach (Door d in _levelBuilder.gameObject.GetComponentsInChildren<Door>()) {
                if (d.Target == lastLevel) {
                    transform.position = d.transform.position;
                    break;
                }
            }
            
            gameObject.SetActive(true);
        }
    }
}
