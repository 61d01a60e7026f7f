/*
 * Holds the chosen level in a static field shared for the whole session.
 */
using GraphicsInterface.Menu.LevelSelection;

namespace GameManager
{
    public class SessionSettings
    {
        public static LevelPrefabPresenter level;
    }
}
