/*
 * Keeps the window at a 16:9 aspect ratio each frame, resizing it windowed to follow whichever of
 * width or height the user changed.
 */
using UnityEngine;

public class ARKeep : MonoBehaviour {
	private int lastWidth;
	private int lastHeight;

	// Use this for initialization
	void Start () {
		// Seeds the last size so the first Update makes no change.
		this.lastWidth = Screen.width;
		this.lastHeight = Screen.height;
        
    }

	// Update is called once per frame
	void Update () {
        int w = Screen.width;
        int h = Screen.height;

        // 维持16: 9
        // 适应宽度
        if (this.lastWidth == w && this.lastHeight == h){
            return;
        }

        if (this.lastWidth != w) {
            // A width change wins over a height change; e.g. 1280 wide gives 720 tall.
            float targetHeightF = w * 9 / 16f;
            this.lastHeight = Mathf.RoundToInt(targetHeightF);
            this.lastWidth = w;
            Screen.SetResolution(lastWidth, lastHeight, false);
        } else if (this.lastHeight != h) {
            float targetWidthF = h * 16 / 9f;
            this.lastHeight = h;
            this.lastWidth = Mathf.RoundToInt(targetWidthF);
            Screen.SetResolution(lastWidth, lastHeight, false);
        }
    }
}
