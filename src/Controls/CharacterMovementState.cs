/*
 * Names the three movement states a character can be in.
 */
namespace Assets.Scripts.Controls
{
    public enum CharacterMovementState
    {
        Ground, Air, Stairs
    }
}
