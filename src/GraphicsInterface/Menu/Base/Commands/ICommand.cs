/*
 * Checks whether a button's action may run, then runs it.
 */
namespace GraphicsInterface.Menu.Base.Commands {
	public interface ICommand {
		bool CanExecute( UnityEngine.GameObject button );
		void Execute( UnityEngine.GameObject button );
	}
}
