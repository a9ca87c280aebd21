// Stand-in for the text effects plug-in (TextFx): a UI text whose animations are only recorded.
using UnityEngine.UI;

namespace TextFx
{
    public class TextFxAnimationManager
    {
        public bool Playing { get; private set; }
        public int CurrentAnimation { get; private set; }

        public void PlayAnimation(float delayOffset = 0f, int startingAnimation = 0)
        {
            Playing = true;
            CurrentAnimation = startingAnimation;
        }
    }

    public class TextFxUGUI : Text
    {
        public TextFxAnimationManager AnimationManager { get; } = new TextFxAnimationManager();
    }
}
