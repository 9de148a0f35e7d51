/*
 * Names the two input devices a player can use: keyboard or gamepad.
 */
namespace Assets.Scripts.Controls
{
    public enum InputMode
    {
        Keyboard, Gamepad
    }
}
