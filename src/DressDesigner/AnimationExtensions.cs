using UnityEngine;
using System.Collections;

namespace DressDesigner
{
    public static class AnimationExtensions
    {
        /// <summary>
        /// Moves a card of the carousel by delta frames of its frameCount-frame clip. Going past either
        /// end wraps the time round, and the card then shows the entry childCount places further on
        /// (or back).
        /// </summary>
        public static IEnumerator PlayFrame(this Animation animation, string clip, float delta, float frameCount, ScrollItem item, int childCount)
        {
            AnimationState state = animation[clip];
            float time = state.normalizedTime + delta / frameCount;
            if (time > 1f)
            {
                time -= 1f;
                item.MyCurrentCardNum -= childCount;
            }
            else if (time < 0f)
            {
                time += 1f;
                item.MyCurrentCardNum += childCount;
            }
            state.normalizedTime = time;
            state.speed = 0f;
            animation.Play(clip);
            yield return null;
        }
    }
}
