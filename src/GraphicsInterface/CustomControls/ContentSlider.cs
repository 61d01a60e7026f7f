/*
 * Cycles banner items by firing animator triggers. BeginSlide fades in the first item and, when
 * slidingTime is positive, repeats a timer of that many milliseconds that fades the current item
 * out and the next one in, wrapping to the first after the last.
 */
using System;
using UniRx;
using UnityEngine;

namespace GraphicsInterface.CustomControls
{
    public class ContentSlider : MonoBehaviour
    {
        public SliderItemPresenter[] sliderItems;
        public float slidingTime;
        private int currentItemIndex = 0;

        private void Slide()
        {
            var currentItem = sliderItems[currentItemIndex];
            var nextItem = sliderItems.Next(currentItem);
            SlideNext(currentItem, nextItem);
        }

        private void SlideNext(SliderItemPresenter currentItem, SliderItemPresenter nextItem)
        {
            // Next returns null after the last item, so this wraps back to the first.
            if (nextItem == null)
                nextItem = sliderItems[0];

            // With three items the index runs 0, 1, 2, 0, keeping it in step with the item that
            // Next picked.
            currentItemIndex = sliderItems.Length > currentItemIndex + 1 ? currentItemIndex + 1 : 0;

            currentItem.bannerAnimator.SetTrigger("FadeOutTop");
            nextItem.bannerAnimator.SetTrigger("FadeInTop");
        }

        public void BeginSlide()
        {
            sliderItems[0].bannerAnimator.SetTrigger("FadeInTop");

            if (slidingTime > 0)
            {
                Observable.Timer(TimeSpan.FromMilliseconds(slidingTime))
                .RepeatUntilDestroy(this)
                .Subscribe(_ => Slide())
                .AddTo(this);
            }
        }
    }
}
