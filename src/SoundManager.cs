/*
 * Plays background music on this object's AudioSource and one-shot effects on other sources. The
 * music and sound switches are save ints where 0 means on, so an unset key leaves both on.
 * ChangeMusic starts a coroutine that sets quiet for half a second while Update lowers the volume
 * each frame. It then swaps and plays the clip and sets loud for half a second, raising the volume
 * only if music is on. RefreshMusic sets a fixed volume and updates the options panel.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : Manager {

	private AudioSource mainAudioSource;
	public AudioSource mainSoundAudioSource;
	public AudioClip backgroundMusic;
	
	// Combat audio enclips added 04/24/17
	public AudioClip combatMusic;
	
	
	
	// Additional sound effects added 04/25/17
	public AudioClip buttonSound;
	public AudioClip coinSound;
	public AudioClip chestOpenSound;
	// Additional soun effects ended 04/25/17
	
	
	
	
	
	// Just for Music
	private bool quiet;
	private bool loud;
	
	public void PlayCombatMusic ()
	{
		ChangeMusic(combatMusic);
	}
	
	public void PlayCoinSound (AudioSource audioSource)
	{
		PlaySoundSpecific(audioSource, coinSound);
	}
	
	public void PlayButtonSound ()
	{
		PlaySoundSpecific(mainSoundAudioSource, buttonSound);
	}
	
	public void PlayChestOpenound ()
	{
		PlaySoundSpecific(mainSoundAudioSource, chestOpenSound);
	}
	
	void Awake ()
	{
		// Music uses the AudioSource on this GameObject; effects go to mainSoundAudioSource or a
		// source the caller passes in.
		mainAudioSource = this.GetComponent<AudioSource>();
	}
	
	
	
	
	
	
	public override void InitializeManager ()
	{
		// With the clip cleared, the next ChangeMusic call always takes the null branch and starts
		// the music.
		backgroundMusic = null;
		RefreshSound();
		RefreshMusic();
	}
	
	IEnumerator ChangeMusicIEnumerator ()
	{
		quiet = true;
		loud = false;
		// The volume drops by deltaTime each frame, so after 0.5 s a volume of 0.6 is down to
		// about 0.1.
		yield return new WaitForSeconds(0.5f);
		mainAudioSource.clip = backgroundMusic;
		mainAudioSource.Play();
		quiet = false;
		loud = true;
		yield return new WaitForSeconds(0.5f);
		// With both flags off, Update leaves the volume wherever the fade stopped.
		loud = false;
	}
		
	public void ChangeMusic (AudioClip newMusic)
	{
		if(newMusic != null)
		{
			// The same clip is never restarted; a null clip is ignored.
			if(backgroundMusic == null)
			{
				backgroundMusic = newMusic;
				StartCoroutine(ChangeMusicIEnumerator());
			}
			else if(newMusic != backgroundMusic)
			{
				backgroundMusic = newMusic;
				StartCoroutine(ChangeMusicIEnumerator ());
			}
		}
	}
	
	void Update ()
	{
		if(quiet)
		{
			if(mainAudioSource.volume > 0)
			{
				mainAudioSource.volume -= Time.deltaTime;
			}
		}
		else if(loud)
		{
			// When music is off the fade-in is skipped, so a muted source stays silent.
			if(IsMusicOn())
			{
				if(mainAudioSource.volume < 1)
				{
					mainAudioSource.volume += Time.deltaTime;
				}
			}
		}
	}
	
	
	
	
	public void PlaySoundSpecific (AudioSource newAudioSource, AudioClip musicToPlay)
	{
		if(musicToPlay == null)
		{
			return;
		}
		// A null or disabled source, or a paused AudioListener, plays nothing.
		if(IsSoundOn() && newAudioSource != null && newAudioSource.enabled && !AudioListener.pause) 
		{
			newAudioSource.PlayOneShot(musicToPlay);
			if(IsSoundOn())
			{
				newAudioSource.volume = 1;
			}
			else
			{
				newAudioSource.volume = 0;
			}
		}
	}
	
	
	void OnApplicationPause(bool pauseStatus)
	{
		// On resume, the saved settings are applied again to the volume and the options panel.
		if(!pauseStatus)
		{
			// This will fix the sound issue.
			RefreshSound();
			RefreshMusic();
		}
	}
		
		
		
		
		
	// MUSIC
	public void ToggleMusic ()
	{
		if(IsMusicOn())
		{
			TurnMusicOff();
		}
		else
		{
			TurnMusicOn();
		}
	}
	
	public bool IsMusicOn ()
	{
		// PlayerPrefs.GetInt returns 0 for an unset key, so music defaults to on.
		if(GetSaveManager().GetSaveInt("music") == 0) {return true;}
		return false;
	}
	
	public void TurnMusicOn ()
	{
		GetSaveManager().SetSaveInt("music", 0);
		RefreshMusic();
	}
	
	public void TurnMusicOff ()
	{
		GetSaveManager().SetSaveInt("music", 1);
		RefreshMusic();
	}
	
	public void RefreshMusic ()
	{
		if(IsMusicOn())
		{
			// This fixed level is the one RefreshMusic applies; the fade-in in Update can lift the
			// volume higher.
			mainAudioSource.volume = 0.6f;
		}
		else
		{
			mainAudioSource.volume = 0.0f;
		}
		GetUIManager().FindUI(UIID.UIOptions).UpdatePanel();
	}
		
	// SOUND
	public void ToggleSound ()
	{
		if(IsSoundOn())
			{
				TurnSoundOff();
			}
			else
			{
				TurnSoundOn();
			}
	}
		
	public bool IsSoundOn ()
	{
		if(GetSaveManager().GetSaveInt("sound") == 0) {return true;}
		return false;
	}
		
	public void TurnSoundOn ()
	{
		GetSaveManager().SetSaveInt("sound", 0);
		RefreshSound();
	}
		
	public void TurnSoundOff ()
	{
		GetSaveManager().SetSaveInt("sound", 1);
		RefreshSound();
	}
		
	public void RefreshSound ()
	{
		// Only the panel is refreshed; the sound setting is read again in PlaySoundSpecific each
		// time a sound plays.
		GetUIManager().FindUI(UIID.UIOptions).UpdatePanel();
	}
	
}
