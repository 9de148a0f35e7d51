/*
 * Runs the title and credits screens and holds the game state that other components poll before
 * acting. Update moves a cursor over three menu entries and acts on Fire1. OnGUI draws the screen
 * for the current state and asks AudioManager for the menu music on every GUI pass. The flag set
 * used by all interaction spots is a static field, so it is reached through the type rather than
 * an instance.
 */
using System;
using UnityEngine;
using Assets.Scripts.Interaction;
using Assets.Scripts.Controls;
using Assets.Scripts.Audio;

namespace Assets.Scripts
{
    public class GameApplication : MonoBehaviour
    {
        public static Flags flags = new Flags();
        
        private AudioManager _audioManager;
        
        public GameState state;
        public Texture titleScreen;
        public Texture creditsScreen;
        public Texture cursor;

        int cursorPos;
        private int cursorPadding = 50;
        
        void Start() {
        	Debug.Log("Let's go!");
            _audioManager = GameObject.Find("System").GetComponent<AudioManager>();
        } //End: Start
            
        private void Update()
        {
            if (Input.GetButtonDown("Fire1") && state == GameState.Menu) {
                // Entries are 0 play, 1 credits, 2 quit.
                switch (cursorPos) {
                    case 0:
                        state = GameState.Playing;
                        break;
                    case 1:
                        state = GameState.Credits;
                        break;
                    case 2:
                        Application.Quit();
                        break;
                }
            } else if (Input.GetButtonDown("Fire1") && state == GameState.Credits) {
                state = GameState.Menu;
            }
            
            // GetButtonDown gives one step per press and the axis sign picks the direction: down
            // raises the index, which is clamped to 0..2.
            if (Input.GetButtonDown("Vertical") && Input.GetAxis("Vertical") < 0 && state == GameState.Menu) {
                cursorPos++;
                if (cursorPos > 2) {
                    cursorPos = 2;
                }
            } else if (Input.GetButtonDown("Vertical") && Input.GetAxis("Vertical") > 0 && state == GameState.Menu) {
                cursorPos--;
                if (cursorPos < 0) {
                    cursorPos = 0;
                }
            }
        }
        
        void OnGUI()
        { 
            // Without a title texture nothing is drawn in any state, and the error is logged on
            // every GUI pass.
            if (!titleScreen)
            {
                Debug.LogError("Assign a Texture in the inspector.");
                return;
            }
            
            if (state == GameState.Menu) {
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), titleScreen, ScaleMode.StretchToFill, true, 10.0F);
                // The cursor sits 108 pixels below screen centre and drops cursorPadding (50) per
                // entry, so entry 2 is at centre + 208.
                GUI.DrawTexture(new Rect(Screen.width / 2 - 60, Screen.height / 2 + 108 + cursorPos * cursorPadding, 25, 25), cursor, ScaleMode.StretchToFill, true, 10.0F);
                // Repeated calls are cheap, since playBGM returns early while the same track is
                // already playing.
                _audioManager.playBGM("ggj2014_version1");
            } else if (state == GameState.Credits) {
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), creditsScreen, ScaleMode.StretchToFill, true, 10.0F);
                _audioManager.playBGM("ggj2014_version1");
            }
        } // End: OnGUI
    }
}
