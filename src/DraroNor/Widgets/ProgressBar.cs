/*
 * Animates an image toward a target ratio: it fills the image and slides it left by the unfilled
 * share of its starting width. When the displayed value reaches full, it calls callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DraroNor.Core;

namespace DraroNor.Widgets
{
	public class ProgressBar : MonoBehaviour
	{
		public Image progress;
		public float min;

		float initWidth;
		float initX;

		float currentDisplayedProgressVar;
		float progressVar ;

		public ProgressBarCallback callback;

		void Start()
		{
			initWidth = progress.rectTransform.sizeDelta.x;
			initX = progress.rectTransform.anchoredPosition.x;

			currentDisplayedProgressVar
				= progressVar
				= this.min
				;
			SetProgress (this.min);
		}

		public void SetProgress(int max, int current)
		{
			// Only the target ratio is stored here, e.g. 3 of 4 gives 0.75. Update moves the
			// displayed bar toward it over later frames.
			this.progressVar = current / (max * 1f);
		}

		private void SetProgress(float rate)
		{
			// The fill amount is clamped to the range min to 1, but the position below uses the
			// unclamped rate.
			if (rate >= 1f)
			{
				progress.fillAmount = 1f;
			}
			else if (rate <= this.min)
			{
				progress.fillAmount = this.min;
			}
			else
			{
				progress.fillAmount = rate;
			}

			// The bar is shifted left by the missing width, e.g. initX 0, width 200 and rate 0.75
			// give -50. When rounding goes down, one more unit is taken off, e.g. 10.3 becomes 9.
			float n = this.initX - (this.initWidth * (1f - rate));
			float rounded = System.Convert.ToSingle(Math.Round((double)n));
			if (rounded < n)
			{
				n = rounded - 1f;
			}
			else
			{
				n = rounded;
			}
			this.progress.rectTransform.anchoredPosition = new Vector2 (n, this.progress.rectTransform.anchoredPosition.y);

			// Fires each time this runs with a rate of at least 1. Update stops calling it once
			// the displayed value equals the target.
			if (rate >= 1f && this.callback != null)
			{
				callback.OnProgressMax ();
				return;
			}
		}

		// Update is called once per frame
		void Update ()
		{
			if (this.currentDisplayedProgressVar == progressVar)
			{
				return;
			}

			float signed = this.currentDisplayedProgressVar - progressVar;

			// The displayed value moves 0.01 per frame toward the target and jumps straight to it
			// once within 0.05. For example, 0.50 goes to 0.71 step by step, then snaps to 0.75.
			if (Mathf.Abs (signed) < 0.05f)
			{
				this.currentDisplayedProgressVar = progressVar;
			}
			else
			{
				// progress + n
				float n = 0.01f;
				if (this.currentDisplayedProgressVar > progressVar)
				{
					// minus
					currentDisplayedProgressVar -= n;

					if (currentDisplayedProgressVar < progressVar)
					{
						// over
						currentDisplayedProgressVar = progressVar;
					}
				}
				else if (this.currentDisplayedProgressVar < progressVar)
				{
					// plus
					currentDisplayedProgressVar += n;

					if (currentDisplayedProgressVar > progressVar)
					{
						// over
						currentDisplayedProgressVar = progressVar;
					}
				}
			}

			SetProgress (currentDisplayedProgressVar);
		}
	}
}
