/*
 * Keeps a UI line's width fitted to a full-screen rect, recomputing it only when that rect's width
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMapLine : MonoBehaviour
{
    public Text targetDesp;

    /// <summary>
    /// Starts at 0, so the first frame with a nonzero width triggers a resize.
    /// </summary>
    private float lastW = 0;
    public RectTransform fullscreen;
    public bool toRight;
    public float ajust;

    private void Update()
    {
        float w = fullscreen.rect.width;
        if (lastW != w)
        {
            MyResize(w);
            lastW = w;
        }
    }

    private void MyResize(float sw)
    {
        if (toRight)
        {

            RectTransform lineRt = GetComponent<RectTransform>();
            RectTransform desTxtRt = targetDesp.GetComponent<RectTransform>();
            // Width is half the screen width minus both horizontal offsets, the label's preferred
            // width and 12, plus ajust. With sw 1920, offsets 100 and 50 and a label width of 200,
            // it is 960 − 100 − 50 − 200 − 12 = 598.
            float newWidth =
                sw / 2
                - Mathf.Abs(lineRt.anchoredPosition.x)
                - Mathf.Abs(desTxtRt.anchoredPosition.x)
                - targetDesp.preferredWidth
                - 12
                + ajust;

            lineRt.sizeDelta = new Vector2(newWidth, lineRt.sizeDelta.y);

        }
        else
        {
            RectTransform lineRt = GetComponent<RectTransform>();
            RectTransform desTxtRt = targetDesp.GetComponent<RectTransform>();
            float newWidth = 
                sw / 2 
                - Mathf.Abs(lineRt.anchoredPosition.x) 
                - Mathf.Abs(desTxtRt.anchoredPosition.x) 
                - targetDesp.preferredWidth 
                - 12
                + ajust;
            lineRt.sizeDelta = new Vector2(newWidth, lineRt.sizeDelta.y);
        }
    }

}
