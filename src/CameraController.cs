/*
 * Moves the camera each frame, after other updates, to follow whichever character InputManager
 * currently controls. The target may move freely within a radius before the camera is dragged
 * along, and the view is then clamped inside the current level's bounds. Level space runs right
 * from x = 0 to width and down from y = 0 to -height. Start must run first to cache the camera and
 * the managers found on the "System" object.
 */
using UnityEngine;
using Assets.Scripts.World;
using Assets.Scripts.Controls;

namespace Assets.Scripts
{
    public class CameraController : MonoBehaviour
    {
        public Transform Player;
        public float CameraDrag;
    
        private Camera _cam;
        private LevelManager _lvlManager;
        private InputManager _inputManager;

        
        public CameraController()
        {
            
        }

        public void Start() {
            _cam = GetComponent<Camera>();
            // The view is the screen height in hundredths of a unit: a 720-pixel screen gives size
            // 3.6, so 7.2 units span 720 pixels, i.e. 100 pixels per world unit.
            _cam.orthographicSize = Screen.height/100.0f/2.0f;
            _lvlManager = GameObject.Find("System").GetComponent<LevelManager>();
            _inputManager = GameObject.Find("System").GetComponent<InputManager>();
            
            if (_lvlManager == null) {
                Debug.LogWarning("Level Manager not found!");
            }
        }
        
        public void LateUpdate() {
            // Re-read every frame so that a character switch in InputManager is picked up at once.
            Player = _inputManager.Player.transform;
            Vector2 pos = getCameraPosition();
            transform.position = new Vector3(pos.x, pos.y, -10.0f);
        }
        
        private Vector2 getCameraPosition() {
            // Calculate a dragged cam position using target and cam position
            Vector2 deltaP = transform.position - Player.position;
            Vector2 cameraPos = transform.position;
            
            // Example: with CameraDrag 2 and the player 3 units to the right, deltaP is (-3, 0)
            // and the camera is placed 2 units left of the player along the same line.
            if (deltaP.magnitude > CameraDrag) {
                cameraPos = (Vector2)Player.position + deltaP.normalized * CameraDrag;
            }
            
            Level currentLevel = _lvlManager.getCurrentLevel();
            if (currentLevel != null) {
                float top, bottom, left, right;
                top = cameraPos.y + _cam.orthographicSize;
                left = cameraPos.x - _cam.orthographicSize*_cam.aspect;
                bottom = cameraPos.y - _cam.orthographicSize;
                right = cameraPos.x + _cam.orthographicSize*_cam.aspect;
                
                if (left < 0) {
                    cameraPos.x = _cam.orthographicSize*_cam.aspect;
                }
                else if (right > _lvlManager.getCurrentLevel().width) {
                    cameraPos.x = _lvlManager.getCurrentLevel().width - _cam.orthographicSize*_cam.aspect;
                }
                
                // Y grows upward while the level extends below zero, so the top edge is held at 0
                // and the bottom edge at -height.
                if (top > 0) {
                    cameraPos.y = -_cam.orthographicSize;
                }
                else if (bottom < -_lvlManager.getCurrentLevel().height) {
                    cameraPos.y = -_lvlManager.getCurrentLevel().height + _cam.orthographicSize;
                }
            }
            
            return cameraPos;
        }
    }
}
