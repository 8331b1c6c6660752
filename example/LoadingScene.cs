using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "Loading" scene: a progress bar and its text, filled by LoadMainScene, which then loads "Main".
/// </summary>
public static class LoadingScene
{
    public static void Build()
    {
        GameObject root = new GameObject("Loading", typeof(RectTransform));
        root.SetActive(false);
        LoadMainScene loader = MainScene.Add<LoadMainScene>("Loader", root.transform);
        loader.progressBar = MainScene.Add<ProgressBar>("ProgressBar", loader.transform);
        loader.progressBar.progressBar = MainScene.Obj("Bar", loader.progressBar.transform).GetComponent<RectTransform>();
        loader.progressBar.barlength = 500;
        loader.progressText = MainScene.Add<Text>("ProgressText", loader.transform);
        root.SetActive(true);
    }
}
