/*
 * Names the top-level game states; LevelManager builds nothing until the state is Playing.
 */
namespace Assets.Scripts
{
    public enum GameState
    {
        Menu, Playing, Credits
    }
}
