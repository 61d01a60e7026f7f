/*
 * Makes the tabs act as one group. Clicking any tab's header activates that tab and deactivates
 * every other entry in tabItems. The click subscriptions are released when this component is
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;

namespace GraphicsInterface.CustomControls {
	public class TabController : MonoBehaviour {
	
		public TabItem[]		tabItems;
	
		// Use this for initialization
		void Start () {

			foreach(TabItem currentItem in tabItems) {
				currentItem.headerButton.OnClickAsObservable().Subscribe(_ => {
					currentItem.Activate();

					IEnumerable<TabItem> otherItems = tabItems.Where(item => item != currentItem);

					foreach(TabItem otherItem in otherItems) {
						otherItem.Deactivate();
					}

				}).AddTo(this);
			}
		}
		
	}
}
