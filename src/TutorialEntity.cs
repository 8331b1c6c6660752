/*
 * Holds one tutorial's text pages, loaded from data, and steps through them with a page index.
 * StartTutorial resets the index, ProgressTutorialText advances it, and GetCurrentTutorialText
 * returns an empty string once the index is past the last page. The save key is built from the
 * tutorial ID.
 */
using UnityEngine;

	public class TutorialEntity : GameEntity
	{
		public TutorialID tutorialID;
		public string instructionText;

		public string[] tutorialText;

		public bool coreTutorial;
		public bool finalTutorial;

		int tutorialTextTracker;

		public override void LoadData(TextAsset textAsset, ImportManager importManager)
		{
			tutorialText = importManager.GetStringArray(textAsset, tutorialID.ToString(), "tutorialText");
			instructionText = importManager.GetString(textAsset, tutorialID.ToString(), "instructionText");
			saveString = "AchievementSave" + tutorialID.ToString();

			// A non-empty instruction text marks the tutorial as core.
			if (instructionText != string.Empty)
			{
				coreTutorial = true;
			}
			else
			{
				coreTutorial = false;
			}
		}

		public override string GetSaveString()
		{
			return saveString;
		}

		public override bool IsTutorial()
		{
			return true;
		}

		public void StartTutorial()
		{
			tutorialTextTracker = 0;
		}

		public string GetCurrentTutorialText()
		{
			if(tutorialTextTracker < tutorialText.Length)
			{
				return tutorialText[tutorialTextTracker];
			}

			return string.Empty;
		}

		public TutorialID GetTutorialID()
		{
			return tutorialID;
		}

		public bool IsTutorialTextComplete()
		{
			// Complete when the index reaches the last page: with 3 pages it is true at index 2,
			// and an empty array counts as complete at once.
			if(tutorialTextTracker >= tutorialText.Length - 1)
			{
				return true;
			}

			return false;
		}

		public void ProgressTutorialText()
		{
			tutorialTextTracker += 1;
		}

		public override bool IsUnlocked()
		{
			// Unlocked only when the quantity exceeds 2.
			if(GetQuantity() > 2)
			{
				return true;
			}

			return false;
		}

		public override double GetQuantity()
		{
			return base.GetQuantity();
		}
	}
