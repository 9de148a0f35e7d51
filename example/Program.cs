/*
 * Builds the scene once, then reads standard input line by line; Run turns each line into held
 * inputs and a frame count, runs that many frames through PlayerLoop, and prints one report line.
 * After the frames, the report finds the object holding the managers again by the name "System",
 * so BuildScene must run before the first Run. Each character gets a body, a collider, sounds and
 * three child marker objects, and the players go to the InputManager in the order Anna, Bob, Cleo.
 */
using System.Globalization;
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Audio;
using Assets.Scripts.Controls;
using Assets.Scripts.Inventory;
using Assets.Scripts.UI;
using Assets.Scripts.World;

/// <summary>
/// Does what Unity does for the game's scene: creates its objects, then runs frames from typed
/// input, a line naming what is held, such as "Horizontal=1 Jump x20".
/// </summary>
public static class Program
{
    public static void Main()
    {
        BuildScene();
        string line;
        // The loop ends once a script has called Application.Quit or input runs out, when ReadLine
        // gives null; a quit during a line's frames still prints that line's report.
        while ( !Application.isQuitting && ( line = Console.ReadLine() ) != null )
            Console.WriteLine( Run( line ) );
    }

    /// <summary>
    /// The scene's objects, with the names that the scripts look them up by.
    /// </summary>
    public static void BuildScene()
    {
        GameObject system = new GameObject( "System" );
        GameApplication app = system.AddComponent<GameApplication>();
        app.titleScreen = Resources.Load<Texture2D>( "title" );
        app.creditsScreen = Resources.Load<Texture2D>( "credits" );
        app.cursor = Resources.Load<Texture2D>( "cursor" );
        InputManager input = system.AddComponent<InputManager>();
        input.MaxSpeed = 3;
        input.MaxStairSpeed = 1.5f;
        input.Force = 50;
        input.JumpForce = 350;
        input.actionSprite = Resources.Load<Sprite>( "action" );
        system.AddComponent<LevelManager>().StartLevel = "Levels/Start";
        system.AddComponent<AudioManager>();
        system.AddComponent<ItemManager>();

        LevelBuilder builder = new GameObject( "Level" ).AddComponent<LevelBuilder>();
        builder.groundMaterial = new PhysicsMaterial2D();
        builder.boxSprite = Resources.Load<Sprite>( "box" );

        GameObject camera = new GameObject( "Main Camera" );
        // Camera.main finds the camera by this tag, and Label draws through it.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
        camera.AddComponent<CameraController>().CameraDrag = 1;

        input.players = new[] { character( "Anna" ), character( "Bob" ), character( "Cleo" ) };
    }

    /// <summary>
    /// The box reaches 0.6 above and below the object's centre, so groundTest at -0.7 sits 0.1
    /// under its bottom edge, headTest at 0.6 lies on its top edge, and label sits 0.2 above the
    /// top.
    /// </summary>
    static Player character( string name )
    {
        GameObject go = new GameObject( name );
        go.tag = "Player";
        go.AddComponent<Rigidbody2D>().fixedAngle = true;
        go.AddComponent<BoxCollider2D>().size = new Vector2( 0.8f, 1.2f );
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        Player player = go.AddComponent<Player>();
        player.jump1 = player.jump2 = Resources.Load<AudioClip>( "Audio/sound/jump" );
        player.active1 = player.active2 = Resources.Load<AudioClip>( "Audio/sound/active" );
        player.idle1 = player.idle2 = player.idle3 = Resources.Load<AudioClip>( "Audio/sound/idle" );
        child( go, "groundTest", -0.7f );
        child( go, "headTest", 0.6f );
        child( go, "label", 0.8f ).AddComponent<Label>();
        return player;
    }

    static GameObject child( GameObject parent, string name, float y )
    {
        GameObject go = new GameObject( name );
        // The parent is set first and then the local offset, so the offset counts from the parent.
        go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3( 0, y, 0 );
        return go;
    }

    /// <summary>
    /// Runs the frames of one typed line and tells where the game stands after them.
    /// </summary>
    public static string Run( string line )
    {
        // For "Horizontal=1 Jump x20", Horizontal gets 1, Jump gets 1 because it has no '=', and
        // x20 sets 20 frames; a repeated name keeps its last value, and an empty line runs one
        // frame with nothing held. Values parse in the invariant culture, so "0.5" reads the same
        // under any locale.
        Dictionary<string, float> held = new Dictionary<string, float>();
        int count = 1;
        foreach ( string word in line.Split( ' ', StringSplitOptions.RemoveEmptyEntries ) ) {
            string[] pair = word.Split( '=' );
            if ( word[0] == 'x' && int.TryParse( word.Substring( 1 ), out int n ) )
                count = n;
            else
                held[pair[0]] = pair.Length > 1 ? float.Parse( pair[1], CultureInfo.InvariantCulture ) : 1;
        }
        // Only the first frame reports its buttons as just pressed, so GetButtonDown fires once
        // per line, however many frames it runs.
        for ( int i = 0; i < count && !Application.isQuitting; i++ )
            PlayerLoop.RunFrame( held, i == 0 );

        GameObject system = GameObject.Find( "System" );
        Level level = system.GetComponent<LevelManager>().getCurrentLevel();
        Player player = system.GetComponent<InputManager>().Player;
        return string.Format( CultureInfo.InvariantCulture, "frame {0} {1} {2} {3} ({4:0.00}, {5:0.00}) {6}", Time.frameCount,
            system.GetComponent<GameApplication>().state, level != null ? level.name : "-", player.name,
            player.transform.position.x, player.transform.position.y, player.movementState );
    }
}
