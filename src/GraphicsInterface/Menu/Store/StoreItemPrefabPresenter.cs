using GraphicsInterface.CustomControls;
using UnityEngine;
using UnityEngine.UI;

namespace GraphicsInterface.Menu.Store
{
    /// <summary>
    /// Holds one shop item's name and price labels, its buy button and, for boosters, the count of
    /// owned ones.
    /// </summary>
    public class StoreItemPrefabPresenter : MonoBehaviour
    {
        public Text nameText;
        public Text priceText;
        public DravevoButton buyButton;
        public ImageCounter imageCounter;
    }
}
