namespace GraphicsInterface.Menu.Base.Commands {
	/// <summary>
	/// This is a command class. It is abstract so it is not to be used directly.
	/// </summary>
	public abstract class CommandBase : ICommand {

		/// <summary>
		/// The panel passed in at construction that holds the controls this command works on.
		/// </summary>
		protected GUIMenuPresenterBase panel;

		/// <summary>
		/// CommandBase constructor.
		/// </summary>
		/// <param name="aPanel"> The panel where the controls used are resident.</param>
		public CommandBase( GUIMenuPresenterBase aPanel ) {
			panel = aPanel;
		}

		/// <summary>
		/// By default every command can run; subclasses narrow this.
		/// </summary>
		public virtual bool CanExecute( UnityEngine.GameObject button ) {

			return true;
		}

		public virtual void Execute( UnityEngine.GameObject button ) {

			
		}

	}
}
