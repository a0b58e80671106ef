// Stand-in for Transitions (the animation library): a transition and its ease-in-ease-out timing.
namespace Transitions
{
    public interface ITransitionType
    {
    }

    public class TransitionType_EaseInEaseOut : ITransitionType
    {
        public TransitionType_EaseInEaseOut(int iTransitionTime)
        {
        }
    }

    public class Transition
    {
        public Transition(ITransitionType transitionMethod)
        {
        }
    }
}
