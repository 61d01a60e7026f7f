/*
 * Each time the object is enabled, it makes the Canvas on it use its own sortingOrder instead of
 * the order inherited from its parent canvas.
 */
using UnityEngine;

namespace GraphicsInterface.CustomControls
{
    [RequireComponent(typeof(Canvas))]
    public class LayerController : MonoBehaviour
    {
        public int sortingOrder = -1;
        private Canvas _canvas;
        private Canvas Canvas
        {
            get
            {
                return _canvas ?? (_canvas = GetComponent<Canvas>());
            }
        }
        private void OnEnable()
        {
            Canvas.overrideSorting = true;
            Canvas.sortingOrder = sortingOrder;
        }
    }
}
