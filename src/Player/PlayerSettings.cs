/*
 * Settings class with no members beyond a parameterless constructor.
 */
namespace Player
{
    public class PlayerSettings
    {
        public PlayerSettings()
        {
        }
    }
}
