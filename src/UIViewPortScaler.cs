using UnityEngine;

/// <summary>
/// Sets the vertical insets of this RectTransform once, in Awake, from the main camera's aspect
/// ratio.
/// </summary>
public class UIViewPortScaler : GameClass {

    void Awake()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();

        float topOffset = -345;
        float bottomOffset = -300;

        AspectRatio ratio = GetAspectRatio(Camera.main);

        switch (ratio)
        {
            case AspectRatio.Pixel:
                topOffset = -472;
                bottomOffset = -375;
                break;
            default:
                break;
        }

        // Bottom inset = bottomOffset and top inset = -topOffset. The default is bottom -300 and top
        // 345. With the Pixel ratio it is bottom -375 and top 472.
        rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, bottomOffset);
        rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -topOffset);
    }
}
