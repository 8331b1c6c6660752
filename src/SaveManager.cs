/*
 * Thin wrapper over PlayerPrefs; doubles are kept as strings because PlayerPrefs has no double
 * type.
 */
using UnityEngine;

public class SaveManager : Manager {

	public void SetSaveInt (string saveString, int saveValue)
	{
		PlayerPrefs.SetInt(saveString, saveValue);
	}
		
	public int GetSaveInt (string saveString)
	{
		return PlayerPrefs.GetInt(saveString);
	}
	
	public void SetSaveDouble (string saveString, double value)
	{
		PlayerPrefs.SetString(saveString, value.ToString());
	}
	
	public double GetSaveDouble (string saveString)
	{
		// An unset key reads as an empty string and yields 0. Otherwise the value is parsed with
		// the current culture, the same culture ToString used when it was saved.
		if(PlayerPrefs.GetString(saveString) == string.Empty) {return 0;}
		return System.Convert.ToDouble(PlayerPrefs.GetString(saveString));
	}
	
	public void SetSaveString (string saveString, string saveValue)
	{
		PlayerPrefs.SetString(saveString, saveValue);
	}
		
	public string GetSaveString (string saveString)
	{
		return PlayerPrefs.GetString(saveString);
	}
	
}
