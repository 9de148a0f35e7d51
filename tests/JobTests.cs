using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Audio;
using Assets.Scripts.Controls;
using Assets.Scripts.Interaction;
using Assets.Scripts.Inventory;
using Assets.Scripts.UI;
using Assets.Scripts.World;
using Xunit;

/// <summary>
/// One test a job, played from example/'s scene.
/// </summary>
public class JobTests : GameTest
{
    [Fact]
    public void TitleMenuMovesTheCursorShowsTheCreditsAndQuits()
    {
        // An empty line runs the loop once so that the menu's OnGUI pass draws the title and the
        // cursor.
        Run( "" );
        Assert.Contains( "[screen] title (0, 0, 800, 600), cursor (340, 408, 25, 25)", console.ToString() );
        // One step down and Fire1 choose the second entry, Credits; a second Fire1 returns to the
        // menu.
        Run( "Vertical=-1" );
        Run( "Fire1" );
        Assert.Equal( GameState.Credits, System<GameApplication>().state );
        Assert.Contains( "[screen] credits (0, 0, 800, 600)", console.ToString() );
        Run( "Fire1" );
        Assert.Equal( GameState.Menu, System<GameApplication>().state );
        Run( "Vertical=-1" );
        Run( "Vertical=-1" );
        // After two more steps down, the cursor sits 100 px below its start at y 508, on the entry
        // that quits.
        Assert.Contains( "cursor (340, 508, 25, 25)", console.ToString() );
        Run( "Fire1" );
        Assert.True( Application.isQuitting );
        // The menu music is written once, even though the menu is entered twice.
        Assert.Equal( 1, Count( "[audio] Main Camera: ggj2014_version1" ) );
    }

    [Fact]
    public void StartLevelIsBuiltUnderLevelAndClearedAgain()
    {
        Play();
        Assert.Equal( GameState.Playing, System<GameApplication>().state );
        Assert.Equal( "Levels/Start", System<LevelManager>().getCurrentLevel().name );
        Transform level = GameObject.Find( "Level" ).transform;
        SpriteRenderer[] tiles = level.Find( "ground" ).gameObject.GetComponentsInChildren<SpriteRenderer>();
        // The start level's ground layer yields 20 tile sprites, cut from the tiles texture.
        Assert.Equal( 20, tiles.Length );
        Assert.Equal( "tiles", tiles[0].sprite.texture.name );
        Assert.Equal( LayerMask.NameToLayer( "Ground" ), GameObject.Find( "floor" ).layer );
        Assert.False( GameObject.Find( "box" ).GetComponent<Rigidbody2D>().isKinematic );
        Assert.NotNull( GameObject.Find( "item_key" ).GetComponent<SpriteRenderer>().sprite );
        Assert.True( GameObject.Find( "door" ).GetComponent<Door>().collider2D.isTrigger );
        // Anna is placed at x 1 and Bob shares her level, while Cleo has none, which is what lets
        // switching skip her.
        Assert.Equal( 1, Character( "Anna" ).transform.position.x, 2 );
        Assert.Equal( "Levels/Start", Character( "Bob" ).level );
        Assert.Null( Character( "Cleo" ).level );
        Assert.Equal( "start", GameObject.Find( "Main Camera" ).audio.clip.name );

        System<LevelManager>().clearCurrentLevel();
        // A Run sits between clearing and the check, since the Level's children are checked only
        // after the loop has run.
        Run( "" );
        Assert.Empty( level.Cast<Transform>() );
    }

    [Fact]
    public void WalkingJumpingStairsAndIdleSounds()
    {
        Play();
        // A long wait with no input should bring on the idle sound.
        Run( "x2000" );
        Assert.Contains( "[audio] Anna: idle", console.ToString() );

        Run( "Horizontal=1 x40" );
        // Speed after holding right is at least 2 and never above MaxSpeed; Direction 1 means
        // facing right.
        Assert.InRange( Active.rigidbody2D.velocity.x, 2, System<InputManager>().MaxSpeed );
        Assert.Equal( 1, Active.animator.GetFloat( "Direction" ) );
        Run( "Jump" );
        Run( "x5" );
        Assert.Equal( CharacterMovementState.Air, Active.movementState );
        Assert.True( Active.animator.GetBool( "Jump" ) );
        Assert.Contains( "[audio] Anna: jump", console.ToString() );
        Run( "x60" );
        // This many steps without input is enough to land back on the ground.
        Assert.Equal( CharacterMovementState.Ground, Active.movementState );

        WalkTo( 15.5f );
        Run( "Horizontal=1 x5" );
        Assert.Equal( CharacterMovementState.Stairs, Active.movementState );
        // The 1e-4 margin allows float rounding when the speed is compared with the stair cap.
        Assert.True( Active.rigidbody2D.velocity.magnitude <= System<InputManager>().MaxStairSpeed + 1e-4f );
    }

    [Fact]
    public void NextCharacterSwitchesUnfreezesAndLoadsItsLevel()
    {
        Play();
        string switched = null;
        System<InputManager>().OnCharacterSwitched += ( sender, e ) => switched = e.character;
        Run( "NextCharacter" );
        Assert.Equal( "Bob", switched );
        Assert.False( Character( "Bob" ).inactive );
        Assert.Contains( "[audio] Bob: active", console.ToString() );
        Run( "x10" );
        // The previous character goes inactive only after some steps have run, not on the switch
        // itself.
        Assert.True( Character( "Anna" ).inactive );

        // Bob uses the door into Tower. Two switches then bring the turn back to Anna, which
        // reloads Start and hides Bob, who was left in Tower.
        WalkTo( 17.2f );
        Run( "Fire1" );
        Run( "x30" );
        Run( "NextCharacter" );
        Run( "NextCharacter" );
        Assert.Equal( "Anna", Active.name );
        Assert.Equal( "Levels/Start", System<LevelManager>().getCurrentLevel().name );
        Assert.True( Character( "Anna" ).gameObject.activeSelf );
        Assert.False( Character( "Bob" ).gameObject.activeSelf );
    }

    [Fact]
    public void CameraFollowsWithinItsDragAndStaysInTheLevel()
    {
        Play();
        Transform camera = GameObject.Find( "Main Camera" ).transform;
        // After landing, the camera stands at (4, -5).
        Assert.Equal( 4, camera.position.x, 3 );
        Assert.Equal( -5, camera.position.y, 3 );
        WalkTo( 10 );
        Run( "Horizontal=1 x10" );
        // While walking right, the character leads the camera by more than 0.01 and at most 1, and
        // the camera's height stays at -5.
        Assert.InRange( Active.transform.position.x - camera.position.x, 0.01f, 1 );
        Assert.Equal( -5, camera.position.y, 3 );
        WalkTo( 19 );
        // At x 19 the camera holds at 16 instead of following, so the view stays inside the level.
        Assert.Equal( 16, camera.position.x, 3 );
    }

    [Fact]
    public void PixelCameraScalesToWholePixelsAndSnaps()
    {
        // The screen must be set before Play so that the camera's size is worked out from 1920 by
        // 1080.
        Screen.width = 1920;
        Screen.height = 1080;
        GameObject go = new GameObject( "Pixel Camera" );
        Camera camera = go.AddComponent<Camera>();
        go.AddComponent<PixelCamera>().followTarget = Character( "Anna" ).gameObject;
        Play();
        Run( "Horizontal=1 x7" );
        // 1080 / 2 / scale 3, in whole pixels, at 32 pixels per unit.
        Assert.Equal( 5.625f, camera.orthographicSize );
        float x = Character( "Anna" ).transform.position.x;
        Assert.NotEqual( x, camera.transform.position.x );
        // Scale 3 at 32 pixels per unit gives 96 screen pixels per unit, so the camera snaps to
        // multiples of 1/96 instead of matching Anna's exact x.
        Assert.Equal( Mathf.Round( x * 96 ) / 96, camera.transform.position.x );
    }

    [Fact]
    public void DoorTakesTheCharacterToTheTargetLevel()
    {
        Play();
        WalkTo( 17.2f );
        Run( "Fire1" );
        Assert.Equal( "Levels/Tower", System<LevelManager>().getCurrentLevel().name );
        // Anna moves with the door, Bob stays hidden in Start, and Cleo shows because she is in
        // Tower.
        Assert.Equal( "Levels/Tower", Character( "Anna" ).level );
        Assert.False( Character( "Bob" ).gameObject.activeSelf );
        Assert.True( Character( "Cleo" ).gameObject.activeSelf );
        Door back = GameObject.Find( "Level" ).GetComponentsInChildren<Door>().Last();
        Assert.Equal( "Levels/Start", back.Target );
        // The arriving character is placed at the x of the door that leads back.
        Assert.Equal( back.transform.position.x, Character( "Anna" ).transform.position.x );
    }

    [Fact]
    public void DialogShowsEachLineForTwoSecondsWithMovementLocked()
    {
        Play();
        WalkTo( 7 );
        Run( "Fire1" );
        Label anna = Character( "Anna" ).GetComponentInChildren<Label>();
        Label bob = Character( "Bob" ).GetComponentInChildren<Label>();
        Assert.Equal( "Where are we?", anna.text );
        float x = Active.transform.position.x;
        Run( "Horizontal=1 x50" );
        // Holding right while a line shows leaves the character where it stood.
        Assert.Equal( x, Active.transform.position.x, 3 );
        Assert.Contains( "\"Where are we?\"", console.ToString() );
        Run( "x60" );
        // Anna's line is gone and Bob's follows; once the last line ends, input is enabled again.
        Assert.Null( anna.text );
        Assert.Equal( "No idea.", bob.text );
        Run( "x100" );
        Assert.Null( bob.text );
        Assert.True( System<InputManager>().inputEnabled );

        // Lines of no character, or of one hidden in another level, are skipped, and the end
        // still frees movement.
        File.WriteAllText( Path.Combine( AppContext.BaseDirectory, "Resources", "Dialogs", "stranger.json" ), @"{""dialog"": [{""Nobody"": ""Who?""}, {""Bob"": ""Hello?""}]}" );
        // The file goes under Resources beside the program, where Resources.Load finds it by its
        // file name without .json. Giving the Dialog a new name lets it play again.
        GameObject.Find( "intro" ).GetComponent<Dialog>().dialog = "stranger";
        Character( "Bob" ).gameObject.SetActive( false );
        Run( "Fire1" );
        Run( "x5" );
        Assert.True( System<InputManager>().inputEnabled );
    }

    [Fact]
    public void TextShowsOverItsCharacterForThreeSeconds()
    {
        Play();
        WalkTo( 13.8f );
        Label bob = Character( "Bob" ).GetComponentInChildren<Label>();
        Assert.Equal( "Hi Anna!", bob.text );
        Run( "x100" );
        // The text is still shown after 100 steps and gone after 60 more.
        Assert.Equal( "Hi Anna!", bob.text );
        Run( "x60" );
        Assert.Null( bob.text );
    }

    [Fact]
    public void SpotsPromptFireOnTheirRulesAndSetAndUnsetFlags()
    {
        Play();
        WalkTo( 3.5f );
        SpriteRenderer prompt = GameObject.Find( "lever" ).transform.Find( "buttonSprite" ).GetComponent<SpriteRenderer>();
        Assert.True( prompt.enabled );
        // Near the lever, its prompt shows InputManager's action sprite; it hides again once the
        // character walks away.
        Assert.Same( System<InputManager>().actionSprite, prompt.sprite );
        WalkTo( 7 );
        Assert.False( prompt.enabled );
        Run( "Fire1" );
        // The intro dialog runs first at x 7, and the lever then sets layer_wall.
        Run( "x250" );
        WalkTo( 3.5f );
        Run( "Fire1" );
        Assert.True( GameApplication.flags.get( "layer_wall" ) );

        WalkTo( 17.2f );
        Run( "Fire1" );
        WalkTo( 1.5f );
        // A spot in Tower, reached at x 1.5, unsets the flag.
        Assert.False( GameApplication.flags.get( "layer_wall" ) );
    }

    [Fact]
    public void LayerFlagHidesItsLayerOnRedraw()
    {
        Play();
        Assert.NotNull( GameObject.Find( "wall" ) );
        GameApplication.flags.set( "layer_wall" );
        // The flag's effect shows only after a run of the loop redraws the level.
        Run( "" );
        Assert.Null( GameObject.Find( "wall" ) );
        GameApplication.flags.unset( "layer_wall" );
        Run( "" );
        Assert.NotNull( GameObject.Find( "wall" ) );
    }

    [Fact]
    public void PassablePlatformLetsThroughFromBelowAndWhenDroppingDown()
    {
        Play();
        Collider2D platform = GameObject.Find( "platform" ).GetComponent<Collider2D>();
        WalkTo( 4 );
        Run( "Jump" );
        Run( "x6" );
        // Rising from below through the platform makes it a trigger; landing on top makes it solid
        // again at y -4.4.
        Assert.True( platform.isTrigger );
        Run( "x60" );
        Assert.False( platform.isTrigger );
        Assert.Equal( -4.4f, Active.transform.position.y, 3 );
        Run( "Vertical=-1" );
        // Pressing down on the platform lets the character drop through at once, to y -6.4, two
        // units lower.
        Assert.True( platform.isTrigger );
        Run( "x60" );
        Assert.False( platform.isTrigger );
        Assert.Equal( -6.4f, Active.transform.position.y, 3 );
    }

    [Fact]
    public void ItemsAreDrawnCollectedAndStayGone()
    {
        Play();
        ItemManager items = System<ItemManager>();
        // The key is drawn with the first of ItemManager's item sprites.
        Assert.Same( items._itemSprites[0], GameObject.Find( "item_key" ).GetComponent<SpriteRenderer>().sprite );
        Assert.False( items.isItemCollected( "key" ) );
        items.collectItem( "key" );
        Run( "" );
        Assert.True( items.isItemCollected( "key" ) );
        Assert.Null( GameObject.Find( "item_key" ) );
        System<LevelManager>().drawCurrentLevel();
        Run( "" );
        // Redrawing the level does not bring back a collected item.
        Assert.Null( GameObject.Find( "item_key" ) );
    }

    [Fact]
    public void AudioPlaysMusicOnceAndSoundsByName()
    {
        // One run starts the menu music.
        Run( "" );
        AudioManager audio = System<AudioManager>();
        Assert.True( audio.isBgmPlaying() );
        audio.playBGM( "ggj2014_version1" );
        audio.playBGM( "tower" );
        // Asking for the music already playing does not write it again, while a different name
        // switches the clip.
        Assert.Equal( 1, Count( "[audio] Main Camera: ggj2014_version1" ) );
        Assert.Equal( "tower", GameObject.Find( "Main Camera" ).audio.clip.name );
        GameObject anna = Character( "Anna" ).gameObject;
        audio.playSound( anna, "jump" );
        audio.playSound( anna, "nothing" );
        // An unknown sound name leaves the last clip in place.
        Assert.Equal( "jump", anna.audio.clip.name );
    }

    [Fact]
    public void CharacterLayerShowsOnlyForItsCharacter()
    {
        Play();
        Assert.NotNull( GameObject.Find( "anna_only" ) );
        Run( "NextCharacter" );
        // The anna_only layer shows only while Anna is the active character.
        Assert.Null( GameObject.Find( "anna_only" ) );
        Run( "x10" );
        Run( "NextCharacter" );
        Assert.NotNull( GameObject.Find( "anna_only" ) );
    }
}
