/*
 * Plays a timed loading bar on Awake, stepping through 10, 30, 40 and 60 percent with fixed waits.
 * It starts loading the Main scene asynchronously at 60 percent, then shows 80 percent half a
 * second later. The percentages follow these fixed timings, not the real progress of the load.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class LoadMainScene : GameClass {

	public ProgressBar progressBar;
	public Text progressText;

	void Awake() {
		PlayEmpowerFade();
	}

	public void PlayEmpowerFade() {
		StartCoroutine(StartIEnumerator());
	}

	IEnumerator StartIEnumerator() {

		progressBar.UpdateProgressBar(0.10f, 1.0f);
		progressText.text = "10%";
		yield return new WaitForSeconds(0.8f);

		progressBar.UpdateProgressBar(0.30f, 1.0f);
		progressText.text = "30%";
		yield return new WaitForSeconds(0.6f);

		progressBar.UpdateProgressBar(0.40f, 1.0f);
		progressText.text = "40%";
		yield return new WaitForSeconds(1.0f);

		progressBar.UpdateProgressBar(0.60f, 1.0f);
		progressText.text = "60%";

		SceneManager.LoadSceneAsync("Main");

		yield return new WaitForSeconds(0.5f);

		progressBar.UpdateProgressBar(0.80f, 1.0f);
		progressText.text = "80%";
	}
}
