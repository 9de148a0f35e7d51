/*
 * Covers the edge cases of the rules the jobs rest on: map data read into shapes, properties and
 * tiles, and the refusals of level changes, flags, character switching, spots and dialogs played
 * on the fresh scene. Read turns JSON text into the JSON object that the game's readers convert or
 * cast from.
 */
using UnityEngine;
using WyrmTale;
using Assets.Scripts;
using Assets.Scripts.Interaction;
using Assets.Scripts.UI;
using Assets.Scripts.Utility;
using Assets.Scripts.World;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, where they can break.
/// </summary>
public class RuleTests : GameTest
{
    static JSON Read( string text )
    {
        JSON json = new JSON();
        json.serialized = text;
        return json;
    }

    [Fact]
    public void MapObjectShapeIsChosenByKey()
    {
        MapObject[] objects = MapObject.Array( Read( @"{""objects"": [
            {""x"": 32, ""y"": 64, ""polygon"": [{""x"": 0, ""y"": 0}, {""x"": 32, ""y"": 64}]},
            {""x"": 32, ""y"": 64, ""polyline"": [{""x"": 0, ""y"": 0}], ""ellipse"": true},
            {""x"": 32, ""y"": 64, ""width"": 32, ""height"": 32, ""ellipse"": true},
            {""x"": 32, ""y"": 64, ""width"": 32, ""height"": 32}]}" ).ToArray<JSON>( "objects" ) );
        // The shape comes from the keys present: polygon, then polyline before ellipse, then
        // ellipse, and otherwise a rectangle.
        Assert.IsType<PolygonMapObject>( objects[0] );
        Assert.IsType<PolylineMapObject>( objects[1] );
        Assert.IsType<EllipseMapObject>( objects[2] );
        Assert.IsType<RectangleMapObject>( objects[3] );
        Assert.Equal( Vector2.one, objects[0].size );
        PolygonCollider2D polygon = (PolygonCollider2D)objects[0].createCollider( new GameObject( "shape" ) );
        // The polygon point (32, 64) becomes (32, -64) because map y runs downward while the
        // scene's y runs upward.
        Assert.Equal( new Vector2( 32, -64 ), polygon.points[1] );
        // Unity scales a circle by its larger axis only, so an ellipse needs points on radius 0.5.
        PolygonCollider2D ellipse = (PolygonCollider2D)objects[2].createCollider( new GameObject( "ellipse" ) );
        Assert.All( ellipse.points, p => Assert.Equal( 0.5f, p.magnitude, 3 ) );
    }

    [Fact]
    public void PropertyListGivesNullOrTheFallbackWhereAbsent()
    {
        PropertyList properties = (PropertyList)Read( @"{""tag"": ""stairs""}" );
        Assert.Null( properties.get( "spawn" ) );
        Assert.Equal( "background", properties.get( "level", "background" ) );
        Assert.Equal( "stairs", properties.get( "tag", "background" ) );
    }

    [Fact]
    public void GetTileFindsTheTilesetAndTheCellOfAGid()
    {
        Level level = (Level)Read( @"{""tilesets"": [
            {""firstgid"": 1, ""image"": ""../tiles.png"", ""imagewidth"": 70, ""imageheight"": 70, ""margin"": 2, ""spacing"": 2, ""tilewidth"": 32, ""tileheight"": 32},
            {""firstgid"": 5, ""image"": ""box.png"", ""imagewidth"": 32, ""imageheight"": 32, ""tilewidth"": 32, ""tileheight"": 32}]}" );
        Assert.Null( level.getTile( 0 ) );
        // Gids run 1–4 in tiles (2 by 2 cells) and 5 in box, so 0 and 6 find no tile.
        Assert.Null( level.getTile( 6 ) );
        Sprite fourth = level.getTile( 4 ).sprite;
        Assert.Equal( "tiles", fourth.texture.name );
        // Gid 4 is cell 3: column 1, row 1, so x = 2 + 34 = 36 and the top is 36; measured from
        // the bottom, that is 70 − 36 − 32 = 2.
        Assert.Equal( new Rect( 36, 2, 32, 32 ), fourth.rect );
        Assert.Equal( new Vector2( 0, 1 ), fourth.pivot );
        // Gid 1 is at x 2, top 2, so the bottom is 70 − 2 − 32 = 36.
        Assert.Equal( new Rect( 2, 36, 32, 32 ), level.getTile( 1 ).sprite.rect );
        Assert.Equal( "box", level.getTile( 5 ).sprite.texture.name );
    }

    [Fact]
    public void ChangeLevelRefusesTheCurrentAndAMissingLevel()
    {
        Play();
        LevelManager levels = System<LevelManager>();
        int changes = 0;
        levels.OnLevelChange += ( sender, e ) => changes++;
        // Neither the current level nor an unknown one changes anything or raises OnLevelChange.
        Assert.False( levels.changeLevel( "Levels/Start" ) );
        Assert.False( levels.changeLevel( "Levels/Nowhere" ) );
        Assert.Equal( "Levels/Start", levels.getCurrentLevel().name );
        Assert.Equal( 0, changes );
    }

    [Fact]
    public void FlagsRaiseTheirEventOnlyOnAChange()
    {
        Flags flags = new Flags();
        List<string> changed = new List<string>();
        flags.OnFlagChanged += ( sender, e ) => changed.Add( e.flag );
        flags.set( "a" );
        flags.set( "a" );
        flags.unset( "b" );
        flags.unset( "a" );
        // Setting a flag that is already set, or unsetting one that was never set, raises nothing.
        Assert.Equal( new[] { "a", "a" }, changed );
    }

    [Fact]
    public void NextCharacterSkipsOnesWithoutALevelAndIsRefusedInTheAir()
    {
        Play();
        Run( "NextCharacter" );
        Run( "x10" );
        // Cleo has no level, so the second switch goes from Bob back to Anna.
        Run( "NextCharacter" );
        Assert.Equal( "Anna", Active.name );
        Run( "Jump" );
        Run( "x5" );
        // A switch while in the air is refused.
        Run( "NextCharacter" );
        Assert.Equal( "Anna", Active.name );
    }

    [Fact]
    public void SpotRefusedByItsConditionOrTriggerChangesNoFlag()
    {
        Play();
        WalkTo( 3.5f );
        Run( "Fire1" );
        // Before the intro dialog, the lever's condition refuses it.
        Assert.False( GameApplication.flags.get( "layer_wall" ) );

        GameApplication.flags.set( "dialog_intro" );
        Run( "NextCharacter" );
        WalkTo( 3.5f );
        // Even with dialog_intro set by hand, Bob is refused by the lever's trigger.
        Run( "Fire1" );
        Assert.False( GameApplication.flags.get( "layer_wall" ) );
    }

    [Fact]
    public void DialogPlaysOncePerNameAndIsDisabledWhereMissing()
    {
        Play();
        WalkTo( 7 );
        Run( "Fire1" );
        Run( "x250" );
        // The same dialog name does not play a second time.
        Run( "Fire1" );
        Assert.Null( Character( "Anna" ).GetComponentInChildren<Label>().text );

        Dialog dialog = GameObject.Find( "intro" ).GetComponent<Dialog>();
        dialog.dialog = "missing";
        Run( "Fire1" );
        // A name with no dialog file turns the Dialog off.
        Assert.False( dialog.enabled );
    }
}
