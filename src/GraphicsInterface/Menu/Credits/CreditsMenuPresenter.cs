/*
 * Credits screen whose back button hides this menu for as long as the component lives.
 */
using GraphicsInterface.Menu.Base;
using UniRx;

namespace GraphicsInterface.Menu.Credits
{
    public class CreditsMenuPresenter : GUIMenuPresenterBase
    {
        public CustomControls.DravevoButton backButton;

        public override void Init()
        {
            backButton.Initialize();
            backButton.OnClickAsObservable().Subscribe(_ => Hide()).AddTo(this);
        }
    }
}
