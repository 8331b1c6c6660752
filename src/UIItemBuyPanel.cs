using UnityEngine;

/// <summary>
/// Empty subclass of UIPanel; all behaviour comes from the base panel.
/// </summary>
public class UIItemBuyPanel : UIPanel {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
