/*
 * Gives cached access to the Image on the same object, fetching it on the first read.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GraphicsInterface.CustomControls
{
    [RequireComponent(typeof(Image))]
	public class CountableImageItemTemplate: MonoBehaviour 
	{
        private Image _cachedImage;

        public Image Image
        {
            get { return _cachedImage ?? (_cachedImage = GetComponent<Image>()); }
        }
	}
}
