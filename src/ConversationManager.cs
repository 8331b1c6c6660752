using UnityEngine;
using System.Collections;

/// <summary>
/// Plays one conversation at a time through a single reused speech bubble. Each line shows for 3
/// seconds, after a 2 second start delay.
/// </summary>
public class ConversationManager : Manager
{
    public SpeechBubble conversationBubblePrefab;
    public SpeechBubble conversationBubble;

    public ConversationHolder[] conversationHolders;

    // Active conversation
    Conversation activeConversation;
    ConversationHolder activeConversationHolder;
    int conversationProgress;

    // Record the conversation numbers to avoid repetition
    int lastConversation = -99999;

    public override void LoadData(TextAsset fileToCheck, ImportManager importManager)
    {
        for (int i = 0; i < conversationHolders.Length; i++)
        {
            conversationHolders[i].LoadData(fileToCheck, importManager);
        }
    }

    public void StartRandomConversation(ConversationHolder holder)
    {
        Conversation optedConversation = null;
        if (holder != null)
        {
            // Passes the number of the conversation that last stopped.
            optedConversation = holder.GetRandomConversation(lastConversation);
        }
        StartSpecificConversation(holder, optedConversation);
    }

    public void StartSpecificConversation(ConversationHolder holder, Conversation conversation)
    {
        // Stops any running or pending conversation first, including a queued follow-up. A null
        // holder or conversation therefore just ends the current one.
        StopConversation(true);
        if (holder == null)
        {
            return;
        }
        if (conversation == null)
        {
            return;
        }
        // If it's a cutscene, open up the cutscene UI
        if (conversation.IsCutscene() == true)
        {
            // The cutscene UI opens right away, while the first line appears only after the 2
            // second delay.
            GetUIManager().OpenUIByID(UIID.UICutscene);
        }
        StartCoroutine(InitialDelayIEnumerator(holder, conversation));
    }

    // Get the active conversation
    Conversation GetActiveConversation()
    {
        return activeConversation;
    }
    // Get the active conversation's holder
    ConversationHolder GetActiveConversationHolder()
    {
        return activeConversationHolder;
    }
    // Get conversationProgress for the active conversation
    int GetConversationProgress()
    {
        return conversationProgress;
    }

    // Now get the text from the above
    // Get the active conversation's text
    string GetActiveConversationText()
    {
        return GetActiveConversation().GetConversationText(GetConversationProgress());
    }
    // Get the active conversation entity (who is talking?)
    ConversationEntity GetActiveConversationEntity()
    {
        return GetActiveConversationHolder().GetConversationEntity(GetActiveConversation().GetConversationID(GetConversationProgress()));
    }

    IEnumerator InitialDelayIEnumerator(ConversationHolder holder, Conversation conversation)
    {
        yield return new WaitForSeconds(2);
        // State is set only after the delay, so until then NoActiveConversation() still returns
        // true.
        activeConversation = conversation;
        activeConversationHolder = holder;
        conversationProgress = 0;
        StartCoroutine(CoreIEnumerator());
    }

    IEnumerator CoreIEnumerator()
    {
        UpdateSpeechBubble();
        yield return new WaitForSeconds(3);
        // If the conversation was stopped during the wait, this coroutine ends without advancing.
        if (GetActiveConversation() != null)
        {
            // Ends when progress reaches the number of entries in conversationID, one line per
            // entry.
            conversationProgress += 1;
            if (GetConversationProgress() < GetActiveConversation().conversationID.Length)
            {
                StartCoroutine(CoreIEnumerator());
            }
            else
            {
                // Passing false keeps this coroutine alive, so it can wait 5 to 14 seconds and
                // then start a normal conversation.
                StopConversation(false);
                yield return new WaitForSeconds(Random.Range(0, 10) + 5);
                GetTowerManager().PlayNormalConversation();
            }
        }
    }
    #region Game Checks
    // Character not on conversations for some time
    public bool ConversationIsTooFarAway()
    {
        // If the conversation entity is null, return function
        if (GetActiveConversationHolder() == null)
        {
            return true;
        }
        if (GetActiveConversationHolder().attachedEntity == null)
        {
            return true;
        }
        int activeFloorNumber = GetTowerManager().GetActiveFloor().GetFloorNumber();
        // Minus 1 value otherwise, it means total 2 floors because it counts from 0
        int floorDifference = activeFloorNumber - GetActiveConversationHolder().attachedEntity.GetFloorNumber();
        // More than one floor apart counts as too far. For example, active floor 5 with the
        // speaker on floor 3 gives a difference of 2.
        if (floorDifference < -1 | floorDifference > 1)
        {
            return true;
        }
        return false;
    }
    // If there are no conversations available, return function, can be used to spam conversations
    public bool NoActiveConversation()
    {
        if (GetActiveConversation() == null)
        {
            return true;
        }
        return false;
    }
    #endregion
    #region Stop Conversation
    // If there are no conversations available, return function and also stop conversation
    public void StopConversation(bool stopForGood)
    {
        // Hide all bubbles first
        if (conversationBubble != null)
        {
            conversationBubble.HideBubble();
        }

        // Track if it's a cutscene to go to a different function
        bool isCutsceneStop = false;
        // If there is still a conversation going, close it
        if (activeConversation != null)
        {
            if (activeConversation.IsCutscene() == true)
            {
                isCutsceneStop = true;
            }

            // Save the last conversation
            lastConversation = activeConversation.conversationNumber;
        }
        // Otherwise, there is no active conversation but there is a cutscene open, so CLOSE IT
        else if (GetUIManager().activeUI != null && GetUIManager().activeUI.GetUIUD() == UIID.UICutscene)
        {
            // A cutscene UI can still be open with no active conversation, for example when
            // stopped during the start delay.
            isCutsceneStop = true;
        }

        activeConversation = null;
        activeConversationHolder = null;
        conversationProgress = 0;

        // Stop the whole thing if they want
        if (stopForGood == true)
        {
            // Only a full stop cancels the line timer and any pending follow-up conversation.
            StopAllCoroutines();
        }

        if (isCutsceneStop == true)
        {
            // Close cut scene
            GetUIManager().PressReturnButton();

            // Play normal convo
            GetTowerManager().PlayNormalConversation();

            // Play tutorial initially
            PlayTutorial(TutorialID.TutorialInitial);
            PlayTutorial(TutorialID.TutorialChampionsMet);
        }
    }
    #endregion
    #region Update Speech Bubbles
    public void UpdateHeadCultistSpeechBubble()
    {
        // Only update for head cultist
        if (GetActiveConversation() != null && GetActiveConversationEntity() != null)
        {
            if (GetActiveConversationEntity().conversationID == ConversationID.HeadCultist)
            {
                UpdateSpeechBubble();
            }
        }
    }

    // Create speech bubbles for the character's conversations
    void UpdateSpeechBubble()
    {
        // If there is no speech bubble, create one and assign it to this entity
        if (conversationBubble == null)
        {
            CreateSpeechBuble();
        }
        // Always update the bubble text just in case due to being reused 
        conversationBubble.transform.SetParent(GetActiveConversationEntity().transform);

        // The bubble is reused and reparented to each speaker, so its local position is reset for
        // every line.
        conversationBubble.transform.localPosition = new Vector3(0, 0, 0);

        conversationBubble.UpdateText(GetActiveConversationText(), GetActiveConversationEntity().bubbleOnLeft);
    }

    // Create speech bubble
    void CreateSpeechBuble()
    {
        conversationBubble = Instantiate(conversationBubblePrefab);
    }
    #endregion
}
