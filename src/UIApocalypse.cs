/*
 * Drives the apocalypse screen: it switches between start, running, completed and cutscene panels,
 * spins spoke images for the active idles, and plays tower and globe explosions scaled by tracked
 * damage. Each Show method first calls HidePanels, which clears the countdown, hides the back
 * button and turns off the four sub-panels, so each starts from a blank state. UpdatePanel picks
 * the completed panel and broken tower when the manager reports completion; otherwise it rebuilds
 * the spokes and opens the start panel with the fixed tower. Saved damage and souls text is
 * written in both cases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIApocalypse : UIClass
{
    public Text countdownText;
    public UIPanel startPanel;
    public UIPanel apocalypsePanel;
    public UIPanel apocalypseComplete;
    public UIPanel world;
    public UIPanel cutscene;

    public Text basedamageMultiplierText;
    public Text tapdamageMultiplierText;
    public Text totaldamageMultiplierText;
    public Text allDamageDoneText;
    public Text savedDamageDone;
    public Text savedTotalSouls;

    public UIIdleSpokePanel[] allSpokes;
    /// <summary>
    /// Holds the first N entries of allSpokes, where N is the number of active idles; rebuilt by
    /// CreateActiveSpokes and read each frame by the rotation coroutine.
    /// </summary>
    public List<UIIdleSpokePanel> activeSpokes = new List<UIIdleSpokePanel>();


    // Image stuffs
    public Sprite brokenTower;
    public Sprite fixedTower;

    public Image tower;
    public Image globe;
    public Animator[] explosionAnimators;


    public Animator towerAnimator;
    public Animator towerExplosion;

    public void PulseTower()
    {
        towerAnimator.SetTrigger("Pulse");
    }

    public void StartSpokeRotation()
    {
        // The list is rebuilt before the coroutine starts because the coroutine stops as soon as
        // the list is empty.
        CreateActiveSpokes();
        StartCoroutine(SpokeRotationIEnumerator());
    }

    public void PlayExplosion()
    {

        // Random.Range on ints excludes the upper bound, so every animator index can be chosen.
        int i = Random.Range (0,explosionAnimators.Length);
        int damageProgress = GetApocalypseManager ().GetDamageTracker ();
        // r ranges from damageProgress/2 up to damageProgress + 24, so more tracked damage pushes
        // toward bigger explosions; with damageProgress 0 it always stays below 30 and plays small.
        int r = Random.Range(0,damageProgress/2  + 25);
        r += damageProgress/2;

        // With damageProgress 100, r falls in 50..124: values below 75 play medium and the rest
        // play big; small can no longer occur.
        if (r < 30) {
            explosionAnimators [i].SetTrigger ("ExplodeSmall");
        } else if (r < 75) {
			explosionAnimators [i].SetTrigger ("ExplodeMedium");
		} else {
			explosionAnimators [i].SetTrigger ("ExplodeBig");
		}

        // The globe sprite is refreshed after every explosion so it follows the manager's current
        // damage state.
        globe.sprite = GetApocalypseManager().GetDamageSpirte();
    }

    IEnumerator SpokeRotationIEnumerator()
    {
        // Each frame turns every active spoke by -20 degrees per second about z; the loop ends
        // only once activeSpokes is emptied.
        while(activeSpokes.Count > 0)
        {
            for(int i = 0; i < activeSpokes.Count; i++)
            {
                activeSpokes[i].transform.Rotate(-Vector3.forward *Time.deltaTime *20);
            }
            yield return new WaitForEndOfFrame();
        }
        yield break;
    }

    void CreateActiveSpokes()
    {
        activeSpokes.Clear();

        // The idle list is regenerated on each loop test, and allSpokes needs at least that many
        // entries or indexing throws.
        for(int i = 0; i < GetApocalypseManager().GenerateListOfActiveIdles().Count; i++)
        {
            activeSpokes.Add(allSpokes[i]);
        }
    }

    void ShowActiveSpokes()
    {
        //Hide all first
        for(int i = 0; i < allSpokes.Length; i++)
        {
            allSpokes[i].gameObject.SetActive(false);
        }

        // Turn on the ones that matter
        for (int i = 0; i < activeSpokes.Count; i++)
        {
            activeSpokes[i].gameObject.SetActive(true);
        }

        // Refreshes all spokes, hidden ones included.
        UpdateSpokes();
    }

    public void UpdateSpokes()
    {
        for (int i = 0; i < allSpokes.Length; i++)
        {
            allSpokes[i].UpdateSpoke();
        }
    }

    public void BlowUpTower()
    {
        towerExplosion.SetTrigger("ExplodeBig");
    }

    public override void UpdatePanel()
    {
        if (GetApocalypseManager().IsApocalypseComplete())
        {
            ShowApocalypseCompletePanel();
            tower.sprite = brokenTower;     
        }
        else
        {
            // The spokes are rebuilt first so ShowActiveSpokes enables only the ones in the new
            // list.
            CreateActiveSpokes();
            ShowActiveSpokes();
            ShowStartPanel();
            tower.sprite = fixedTower;
        }

        savedDamageDone.text = ConvertToNiceNumber(GetApocalypseManager().GetTotalDamageDone());
        // Souls are computed from the same total damage shown on the line above.
        savedTotalSouls.text = ConvertToNiceNumber(GetApocalypseManager().GetTotalSouls(GetApocalypseManager().GetTotalDamageDone()));
    }

    public void ShowCountDownText(string newText)
    {
        world.gameObject.SetActive(true);
        // HidePanels clears the countdown text, so the new text has to be set after it; the four
        // sub-panels stay hidden while world shows.
        HidePanels();
        countdownText.text = newText;
    }

    public void ShowApocalypseCompletePanel()
    {
        HidePanels();
        apocalypseComplete.gameObject.SetActive(true);
        UpdateValues();
    }

    public void ShowApocalypsePanel()
    {
        HidePanels();
        apocalypsePanel.gameObject.SetActive(true);
        UpdateValues();
    }

    public void ShowStartPanel()
    {
        HidePanels();
        // HidePanels switched the back button off; of the Show methods only the start panel turns
        // it back on.
        GetUIManager().uiBackButton.gameObject.SetActive(true);
        startPanel.gameObject.SetActive(true);
        startPanel.UpdatePanel();
        world.gameObject.SetActive(false);
    }

    public void ShowCutscene()
    {
        HidePanels();
        cutscene.gameObject.SetActive(true);
        cutscene.UpdatePanel();
        world.gameObject.SetActive(false);
    }

    void HidePanels()
    {
        countdownText.text = string.Empty;
        GetUIManager().uiBackButton.gameObject.SetActive(false);
        startPanel.gameObject.SetActive(false);
        apocalypsePanel.gameObject.SetActive(false);
        apocalypseComplete.gameObject.SetActive(false);
        cutscene.gameObject.SetActive(false);
    }


    public void UpdateValues()
    {
        // Multipliers become percentages by ×100; the tap value is printed with one decimal while
        // the other two go through ConvertToNiceNumber.
        basedamageMultiplierText.text = ConvertToNiceNumber(GetApocalypseManager().GetTimeDamageMultiplier() * 100f) + "%";
        tapdamageMultiplierText.text = (GetApocalypseManager().GetTapMultiplier() * 100f).ToString("N1") + "%";
        totaldamageMultiplierText.text = ConvertToNiceNumber(GetApocalypseManager().GetTotalDamageModifier() * 100f) + "%";
        allDamageDoneText.text = ConvertToNiceNumber(GetApocalypseManager().GetTotalDamageDone());
        UpdateSpokes();
    }
}
