/*
 * Plays a scripted conversation over the globe as one coroutine: the heroes take turns in a single
 * speech bubble moved between them, hero 3 attacks, the globe switches to the manager's first
 * sprite, and the reset button appears. After the script it loops forever, firing a random line
 * from the paired arrays at fixed intervals. UpdatePanel stops running coroutines first, so
 * reopening restarts the script rather than running two copies at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIApocalypseCutscene : UIPanel
{
    public Transform[] heroes;
    public SpeechBubble bubble;
    public Animator hero3;
    public Image globe;     

    public Transform resetButton;


    /// <summary>
    /// Paired by index with randomChatString, so the string array needs at least as many entries;
    /// each value picks a hero, so it must be a valid heroes index.
    /// </summary>
    public int[] randomChatCharacter;
    public string[] randomChatString;

    const float timeBetweenChat = 2.5f;

    public override void UpdatePanel()
    {
        base.UpdatePanel();

        StopAllCoroutines();
        globe.sprite = GetApocalypseManager().GetDamageSpirte();
        resetButton.gameObject.SetActive(false);
        StartCoroutine(StartCutsceneIEnumerator());
    }

    IEnumerator StartCutsceneIEnumerator()
    {
        yield return new WaitForSeconds(1);
        UpdateBubble(0, "Well this is a bit of a pickle.");
        yield return new WaitForSeconds(timeBetweenChat);
        UpdateBubble(1, "We messed up.");

        // The reset button comes early, mid-dialogue, only if the player holds any Prestige
        // currency; otherwise it appears after the script ends.
        if(GetCurrencyManager().FindCurrencyByID(CurrencyID.Prestige).GetQuantity() > 0)
        {
            resetButton.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(timeBetweenChat);
        UpdateBubble(2, "Oh, no point crying over spilled booze, m'dears.");
        yield return new WaitForSeconds(timeBetweenChat);

        bubble.HideBubble();
        yield return new WaitForSeconds(0.5f);
        hero3.SetTrigger("Attack");
        yield return new WaitForSeconds(2);
        globe.sprite = GetApocalypseManager().globes[0];
        yield return new WaitForSeconds(0.5f);

        UpdateBubble(2, "Ta-da!");
        yield return new WaitForSeconds(timeBetweenChat);
        UpdateBubble(0, "You just healed the whole world? With one spell?");
        yield return new WaitForSeconds(timeBetweenChat);

        UpdateBubble(2, "Yup. Except for that tower.");
        yield return new WaitForSeconds(timeBetweenChat);

        UpdateBubble(1, "...");
        yield return new WaitForSeconds(timeBetweenChat);

        UpdateBubble(1, "Man, this game is stupid.");
        yield return new WaitForSeconds(timeBetweenChat);

        bubble.HideBubble();
        resetButton.gameObject.SetActive(true);

        int idleChatTracker = 0;

        while(true)
        {
            yield return new WaitForSeconds(1);
            // The counter reaches 5 after five one-second waits, so the sixth wait plays a chat,
            // which stays up 2.5 seconds before hiding; then the count starts again from 0.
            if(idleChatTracker >= 5)
            {
                PlayRandomChat();
                yield return new WaitForSeconds(timeBetweenChat);
                bubble.HideBubble();
                idleChatTracker= 0;
            }
            else
            {
                idleChatTracker++;

            }
        }
    }

    public void PlayRandomChat()
    {

        int i = Random.Range(0, randomChatCharacter.Length);


        UpdateBubble(randomChatCharacter[i], randomChatString[i]);
    }

    void UpdateBubble(int heroNumber, string text)
    {
        // The single bubble is reparented under the speaking hero and its offset reset to (30,
        // -50), which places it beside that hero.
        bubble.transform.SetParent(heroes[heroNumber]);
        bubble.rectTransform.anchoredPosition = new Vector3(30,-50,0f);
        bubble.UpdateText(text, true);
    }


}
