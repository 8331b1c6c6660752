/*
 * Shows tutorial text in a speech bubble: UpdateConversation pulls the active tutorial entity's
 * current text from the tutorial manager, and HideConversation fires the animator's Hide trigger.
 */
using UnityEngine;

public class UITutorial : UIClass
{
    public SpeechBubble bubble;

    public Animator animator;

    public void HideConversation()
    {
        animator.SetTrigger("Hide");
    }

    public void UpdateConversation()
    {
        if (GetTutorialManager().GetActiveTutorialEntity() != null)
        {
            UpdateBubble(GetTutorialManager().GetActiveTutorialEntity().GetCurrentTutorialText());
        }
       
    }

    void UpdateBubble(string text)
    {

        bubble.UpdateText(text, false);

    }
}
