using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spins Circle in Update to a probability-weighted sector, then pays the reward one second after
/// it stops.
/// </summary>
public class FortuneWheelManager : Manager
{
    [Header("Game Objects for some elements")]
    public GameObject Circle;         // Object which going to rotate

    private bool _isStarted = false;  // Is started flag

    [Header("Params for each sector")]
    public FortuneWheelSector[] Sectors;
    // hidden params
    private float _finalAngle;         // finish angle, calculated from sector rewards
    private float _startAngle = 0;     // currect angle
    private float _currentLerpRotationTime;  // control var for rotation
    private bool _isFreeTurnAvailable;
    private FortuneWheelSector _finalSector;

    public AnimationCurve[] animationCurves;
    int animationCurveNumber;
    public override bool ShowPromotionalButton()
    {
        if (GetCurrencyManager().FindCurrencyByID(CurrencyID.GambleToken).GetQuantity() >= 1)
        {
            return true;
        }
        return false;
    }

    // Custom variables
    float maxLerpRotationTime = 4f;
    public Requirement requirement;

    // Initialize
    public override void InitializeManager()
    {
        RebuildSlots();
        wheelUI = (UIWheelOfFortune)GetUIManager().FindUI(UIID.UIWheelOfFortune);
    }

    public void RebuildSlots()
    {
        foreach (var sector in Sectors)
        {
            sector.currencyDisplay.UpdateCurrency(sector.SlotReward.currencyID, sector.SlotReward.currencyAmount);
        }
    }

    // This is the main logic of turning the wheel and chance of what
    void TurnWheel()
    {
        if (_isStarted)
        {
            return;
        }

        // The spin cost is paid here. Nothing is paid while a spin is already running.
        if (!requirement.PurchaseOrUnlock())
        {
            return;
        }

        // Disable all UI buttons
        foreach (var sector in Sectors)
        {
            sector.currencyDisplay.currencyButton.SetInteractability(false);
        }

        GetAchievementManager().IncreaseAchievementValue(EntityID.AchievementWheelSpinned, 1);

        // Play spin sound
        wheelUI.PressSpinButton();

        _currentLerpRotationTime = 0f;

        int[] sectorsAngles = new int[Sectors.Length];
        for (int i = 1; i <= Sectors.Length; i++)
        {
            // Sector i ends at 360 / count * (i + 1) degrees, using integer division. For example,
            // 8 sectors give 45, 90 ... 360.
            sectorsAngles[i - 1] = 360 / Sectors.Length * i;
        }

        // The integer overload excludes the maximum, so the roll runs from 1 to the probability
        // sum inclusive.
        double randomNumber = UnityEngine.Random.Range(1, Sectors.Sum((sector) =>
        {
            return sector.SlotReward.Probability;
        }) + 1);

        int currentSum = 0;
        int randomRot = sectorsAngles[0];

        _finalSector = Sectors[0];

        for (int i = 0; i < Sectors.Length; i++)
        {
            currentSum += Sectors[i].SlotReward.Probability;
            if (randomNumber <= currentSum)
            {
                randomRot = sectorsAngles[i];
                _finalSector = Sectors[i];
                break;
            }
        }

        int fullCircles = 5;
        // Five full turns plus the sector angle. For example, the third of eight sectors gives
        // 1800 + 135 = 1935.
        _finalAngle = fullCircles * 360 + randomRot;  // rotation angle calculation

        animationCurveNumber = UnityEngine.Random.Range(0, animationCurves.Length);

        // Change spin amount
        maxLerpRotationTime = UnityEngine.Random.Range(5, 10);

        _isStarted = true;
    }

    // Start turning
    public void TurnWheelButtonClick()
    {
        TurnWheel();
    }

    UIWheelOfFortune wheelUI;

    // Update method, called once per frame
    void Update()
    {
        // Nothing to do if not started
        if (!_isStarted)
            return;

        _currentLerpRotationTime += Time.deltaTime;
        if (_currentLerpRotationTime > maxLerpRotationTime || Circle.transform.eulerAngles.z == _finalAngle)
        {
            _currentLerpRotationTime = maxLerpRotationTime;
            _isStarted = false;

            // The next spin starts from where this one stopped, so 1935 becomes 135.
            _startAngle = _finalAngle % 360;

            StartCoroutine(GiveReward());
        }
        // Smooth rotation
        else
        {
            // The curve maps elapsed time fraction to rotation fraction between the start and
            // final angles.
            var angle = (_finalAngle - _startAngle) * (animationCurves[animationCurveNumber].Evaluate(_currentLerpRotationTime / maxLerpRotationTime));
            Circle.transform.eulerAngles = new Vector3(0, 0, angle + _startAngle);
        }
    }

    IEnumerator GiveReward()
    {
        // Kept before the delay, as a new spin may pick another sector meanwhile.
        FortuneWheelSector finalSector = _finalSector;
        yield return new WaitForSeconds(1);

        // Renable all UI buttons
        foreach (var sector in Sectors)
        {
            sector.currencyDisplay.currencyButton.SetInteractability(true);
        }

        // Give reward
        finalSector.SlotReward.PurchaseOrUnlockSuccessful();

        // We can check rewards after spending turns
        RebuildSlots();
    }
}
