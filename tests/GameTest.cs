using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Controls;
using Assets.Scripts.Interaction;
using Xunit;

// The engine stand-in's scene is static.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Builds example/'s scene on an empty one with fresh flags; the tests drive it with typed lines
/// and read the stand-in's screen and speakers from the console.
/// </summary>
public abstract class GameTest
{
    protected StringWriter console = new StringWriter();

    protected GameTest()
    {
        Console.SetOut( console );
        PlayerLoop.Clear();
        GameApplication.flags = new Flags();
        Program.BuildScene();
    }

    protected static string Run( string line )
    {
        return Program.Run( line );
    }

    protected static T System<T>() where T : Component
    {
        return GameObject.Find( "System" ).GetComponent<T>();
    }

    protected static Player Character( string name )
    {
        return System<InputManager>().players.First( p => p.name == name );
    }

    protected static Player Active
    {
        get { return System<InputManager>().Player; }
    }

    /// <summary>
    /// Enters the start level from the menu and lets the characters land.
    /// </summary>
    protected static void Play()
    {
        Run( "Fire1" );
        Run( "x60" );
    }

    /// <summary>
    /// Walks the active character until it passes x, then lets it come to a stop.
    /// </summary>
    protected static void WalkTo( float x )
    {
        bool right = Active.transform.position.x < x;
        for ( int i = 0; i < 1000 && Active.transform.position.x < x == right; i++ )
            Run( right ? "Horizontal=1" : "Horizontal=-1" );
        Run( "x40" );
    }

    protected int Count( string text )
    {
        return console.ToString().Split( text ).Length - 1;
    }
}
