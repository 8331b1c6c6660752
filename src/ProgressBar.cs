/*
 * Sizes a bar to the ratio of current to maximum progress, and labels it either as a time or as
 * "current/max".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : GameClass {

	public RectTransform progressBar;
	public float barlength;
	public Text barText;
	public bool isTime;

	public void UpdateProgressBar (double currentProgress, double maxProgress) {
		progressBar.sizeDelta = new Vector2 (GetProgressBarWidth (currentProgress, maxProgress), progressBar.sizeDelta.y);
		if (barText != null) {
			if (isTime == true) {
				barText.text = ConvertToTime (currentProgress, true);
			} else {
				barText.text = ConvertToNiceNumber (currentProgress) + "/" + ConvertToNiceNumber (maxProgress);
			}
		}
	}

	/// <summary>
	/// The ratio is rounded to two decimals and scaled, and values of 1 or more fill the bar. For
	/// example, 1 of 3 with barlength 200 gives 0.33 × 200 = 66. A maximum of 0 gives an empty bar.
	/// </summary>
	private float GetProgressBarWidth (double currentProgress, double maxProgress) {
		if (maxProgress == 0) {
			return 0;
		} else {
			if (currentProgress / maxProgress >= 1) {
				return barlength;
			} else {
				return (float) (Math.Round(currentProgress / maxProgress, 2)) * barlength;
			}
		}
	}
}
