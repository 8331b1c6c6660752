using UnityEngine;

/// <summary>
/// Sets the vertical insets of this RectTransform once, in Awake, from the main camera's aspect
/// ratio.
/// </summary>
public class UIViewPortScaler : GameClass {

    void Awake()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();

        float phoneSize = -345;
        float tabletSize = -300;

        AspectRatio ratio = GetAspectRatio(Camera.main);

        switch (ratio)
        {
            case AspectRatio.Pixel:
                phoneSize = -472;
                tabletSize = -375;
                break;
            default:
                break;
        }

        // Bottom inset = tabletSize and top inset = -phoneSize. The default is bottom -300 and top
        // 345. With the Pixel ratio it is bottom -375 and top 472.
        rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, tabletSize);
        rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -phoneSize);
    }
}
