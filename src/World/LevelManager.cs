/*
 * Loads level JSON from Resources, keeps it as the current level, and has the LevelBuilder on
 * "Level" rebuild its GameObjects. Start finds the builder and the System components and
 * subscribes to flag changes. Update does nothing until the game state is Playing, then loads
 * StartLevel, draws it and starts its background music once. changeLevel swaps to another level
 * and raises OnLevelChange. A change to any flag starting with "layer_" redraws the current level,
 * so layer visibility follows the flags.
 */
using System;
using UnityEngine;
using WyrmTale;
using Assets.Scripts.Audio;
using Assets.Scripts.Controls;
using Assets.Scripts.Interaction;
using Assets.Scripts.Utility;

namespace Assets.Scripts.World {

    public class LevelChangeEventArgs : EventArgs
    {
        public LevelChangeEventArgs( Level l ) { level = l; }
        public Level level;
    }

    /// <summary>
    /// responsible for loading and drawing the levels
    /// </summary>
    public class LevelManager : MonoBehaviour
    {
        public string StartLevel;
        public event EventHandler<LevelChangeEventArgs> OnLevelChange;

        private Level _currentLevel;
        private LevelBuilder _levelBuilder;
        private InputManager _inputManager;
        private AudioManager _audioManager;
        private GameApplication _gameApp;

        private bool _initialized;

        private void Start()
        {
            _levelBuilder = GameObject.Find( "Level" ).GetComponent<LevelBuilder>();
            if ( _levelBuilder == null )
                Debug.LogError( "LevelBuilder not found" );

            _inputManager = GameObject.Find( "System" ).GetComponent<InputManager>();
             _audioManager = GameObject.Find( "System" ).GetComponent<AudioManager>();
            
            _gameApp = GameObject.Find( "System" ).GetComponent<GameApplication>();

            GameApplication.flags.OnFlagChanged += HandleOnFlagChanged;
        }

        /// <summary>
        /// A redraw rebuilds every layer, so createGameObjects reads the layer flags again; flags
        /// without that prefix are ignored.
        /// </summary>
        void HandleOnFlagChanged (object sender, FlagChangedEventArgs e)
        {
            if(e.flag.StartsWith("layer_"))
            {
                // re-draw level
                drawCurrentLevel();
            }
        }

        private void Update()
        {
            if ( _gameApp.state != GameState.Playing )
                return;

            if ( !_initialized )
                initialize();
        }

        /// <summary>
        /// Returns false without touching the current level when no TextAsset exists at that
        /// Resources path. Otherwise the parsed level replaces the current one and is named by the
        /// path, which changeLevel compares against.
        /// </summary>
        public bool loadLevel( string levelName )
        {
            TextAsset asset = Resources.Load( levelName ) as TextAsset;
            if ( asset == null )
                return false;

            JSON json = new JSON();
            json.serialized = asset.text;
            _currentLevel = (Level)json.ToJSON();
            _currentLevel.name = levelName;

            return true;
        }

        public void drawCurrentLevel()
        {
            if ( _currentLevel == null )
                return;
            
            // Clearing first keeps each redraw from stacking a second copy of the level.
            _levelBuilder.deleteGameObjects();
            _levelBuilder.createGameObjects( _currentLevel );
        }
		
		public void clearCurrentLevel()
		{
			LevelBuilder lb = GameObject.Find( "Level" ).GetComponent<LevelBuilder>();
            lb.deleteGameObjects();
		}

        public bool changeLevel( string target )
        {
            // Needs a level already loaded, which initialize provides; asking for the current
            // level's name returns false without reloading.
            string oldLevel = _currentLevel.name;

            if ( oldLevel == target )
                return false;

            if ( !loadLevel( target ) )
                return false;

            drawCurrentLevel();

            // Listeners are told only after the new level has been drawn.
            if(OnLevelChange != null)
                OnLevelChange(this, new LevelChangeEventArgs( _currentLevel ));
            
            return true;
            
        }
        
        public Level getCurrentLevel()
        {
            return _currentLevel;
        }

        private void initialize()
        {
            loadLevel( StartLevel );
            drawCurrentLevel();
            _audioManager.playBGM( _currentLevel.properties.get( "bgm" ) );
            // dont do this every frame ;)
            _initialized = true;
        }
    }
}
