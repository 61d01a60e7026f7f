/*
 * Gives a menu's name and shows, hides or reports its visibility.
 */
namespace GraphicsInterface.Menu.Base
{
    public interface IGUIMenu
    {
        string MenuName { get; }
        void Show();
        void Hide();
        bool IsShown();
    }
}
