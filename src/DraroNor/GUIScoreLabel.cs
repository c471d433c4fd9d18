/*
 * Shows a kill count and a win count, and each frame moves the label horizontally to sit at a
 * followed world object's screen position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DraroNor {
	public class GUIScoreLabel : MonoBehaviour {
		public Text numKill;
		public Text numWin;

		public Transform target;
		public RectTransform rt;
		public Camera c;
		public Canvas cv;
		public CanvasScaler cs;
		
		public void SetInfo(int kill, int win, Transform follow, Camera ca, Canvas cv, CanvasScaler cs) {
			numKill.text=string.Empty+kill;
			numWin.text=string.Empty+win;

			this.target=follow;
			this.c=ca;
			this.cv=cv;
			this.cs=cs;
		}

		void Update() {
			if(target==null){return;}

			RectTransform rectTransform = cv.GetComponent<RectTransform> ();
			// The screen x is divided by the canvas scale to turn pixels into canvas units, e.g.
			// screen x 480 at scale 0.5 gives 960. The y position is left unchanged.
			float rs = rectTransform.localScale.x;

			Vector3 screen = RectTransformUtility.WorldToScreenPoint (c, target.position);

			rt.anchoredPosition3D = new Vector3(screen.x/rs, rt.anchoredPosition3D.y, 0);
		}

	}
}
