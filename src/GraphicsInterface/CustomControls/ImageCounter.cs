/*
 * Shows a count as a row of images: filled for the current value and empty for the rest, up to a
 * maximum. Initialize must be called exactly once; it stores the maximum and the watched property,
 * then rebuilds the row immediately and on every change of that property. Each rebuild destroys
 * the old images, instantiates maxItemsLimitation new copies of the template under parent, and
 * switches the first currentItemsCount of them to the full sprite.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace GraphicsInterface.CustomControls
{
	public class ImageCounter : MonoBehaviour 
    {
        private bool _initialized;
        
        private List<CountableImageItemTemplate> imagePresenters;
        [SerializeField]
        private Transform parent;
        [SerializeField]
        private CountableImageItemTemplate ImageTemplate;
        [SerializeField]
        private Sprite ImageEmptyState;
        [SerializeField]
        private Sprite imageFullState;

        [SerializeField] private int maxItemsLimitation;
        [SerializeField]private IntReactiveProperty currentItemsCount;
	    
        public void Initialize(int maxItems, IntReactiveProperty currentItemsCountIntReactiveProperty)
        {
            // A second call throws, so the property is never subscribed to twice.
            if (_initialized)
                throw new Exception("Already initialized");

            _initialized = true;
            maxItemsLimitation = maxItems;
            currentItemsCount = currentItemsCountIntReactiveProperty;

            currentItemsCountIntReactiveProperty.Subscribe(_ => Refresh()).AddTo(this);
            Refresh();
        }

        private void Refresh()
        {
            if (!CheckIfValuesAreValid())
                return;
            
            if (imagePresenters != null && imagePresenters.Count > 0)
            {
                imagePresenters.ForEach(p => DestroyImmediate(p.gameObject));
                imagePresenters = null;
            }

            imagePresenters = new List<CountableImageItemTemplate>();

            for (var i = 0; i < maxItemsLimitation; i++)
            {
                var itemGameObject = Instantiate(ImageTemplate.gameObject, parent, false);
                var itemImage = itemGameObject.GetComponent<CountableImageItemTemplate>();
                itemImage.Image.sprite = ImageEmptyState;
                imagePresenters.Add(itemImage);
            }

            imagePresenters
                .Take(currentItemsCount.Value)
                .ToList()
                .ForEach(
                    p => { p.Image.sprite = imageFullState; });
        }

        private bool CheckIfValuesAreValid()
        {
            // A missing parent, a missing template or a maximum of zero or less skips the rebuild
            // silently, leaving any earlier images in place.
            if (!parent)
                return false;

            if (!ImageTemplate)
                return false;

            if (maxItemsLimitation <= 0)
                return false;

            // Checked only after the silent cases, so the throws below apply only once the parent,
            // template and maximum are all usable.
            if (!_initialized)
                throw new Exception("Initialize the ImageCounter before usage");

            // A count outside 0 to maxItemsLimitation throws instead of drawing.
            if (currentItemsCount.Value < 0)
                throw new Exception("CurrentItemsCount can't be less than zero");

            if (currentItemsCount.Value > maxItemsLimitation)
                throw new Exception("CurrentItemsCount can't be more than max limitation");

            return true;
        }
	}
}
