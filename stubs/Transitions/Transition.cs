// Stand-in for Transitions (the animation library): a transition and its ease-in-ease-out timing.
using System;

namespace Transitions
{
    public interface ITransitionType
    {
        /// <summary>
        /// Progress (0..1) after elapsedMs milliseconds, and whether the transition has ended.
        /// </summary>
        void onTimer(int elapsedMs, out double percentage, out bool completed);
    }

    public class TransitionType_EaseInEaseOut : ITransitionType
    {
        readonly double duration;

        public TransitionType_EaseInEaseOut(int iTransitionTime)
        {
            if (iTransitionTime <= 0)
            {
                throw new ArgumentException("Transition time must be greater than zero.");
            }
            duration = iTransitionTime;
        }

        public void onTimer(int elapsedMs, out double percentage, out bool completed)
        {
            double t = Math.Min(elapsedMs / duration, 1.0);
            // Accelerates over the first half and decelerates over the second.
            percentage = t <= 0.5 ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
            completed = t >= 1.0;
        }
    }

    public class Transition
    {
        readonly ITransitionType transitionType;

        public Transition(ITransitionType transitionMethod)
        {
            transitionType = transitionMethod;
        }
    }
}
