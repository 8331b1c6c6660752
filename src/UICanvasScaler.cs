/*
 * On Awake, sets the canvas scaler's reference resolution from the main camera's aspect class:
 * 1000×1750 for Normal, 1000×2000 for Pixel, and any other class leaves it unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICanvasScaler : GameClass
{

	void Awake()
	{
		CanvasScaler cs = this.GetComponent<CanvasScaler>();

		switch( GetAspectRatio(Camera.main) )
		{
			case AspectRatio.Normal:
				cs.referenceResolution = new Vector2(1000f, 1750f);
				break;
			case AspectRatio.Pixel:
				cs.referenceResolution = new Vector2(1000f, 2000f);
				break;
				default:
				break;
		}
	}
}
