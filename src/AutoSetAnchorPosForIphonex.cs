/*
 * Awake insets this object's RectTransform only at two exact screen sizes, scaling insets by the
 * canvas scaler's reference height.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoSetAnchorPosForIphonex : MonoBehaviour
{
    public Canvas mCanvas;

    // Use this for initialization
    void Awake()
    {
        // Portrait: equal top and bottom insets, e.g. reference height 1920 gives about 104 units
        // each.
        if (Screen.width == 1125 && Screen.height == 2436)
        {
            float referenceHeight = mCanvas.GetComponent<CanvasScaler>().referenceResolution.y;
            float offset = 0.054187194f * referenceHeight;
            RectTransform rectTransform = GetComponent<RectTransform>();
            rectTransform.offsetMax = new Vector2(0, -offset);
            rectTransform.offsetMin = new Vector2(0, offset);
        }
        else if (Screen.height == 1125 && Screen.width == 2436)
        {
            float referenceHeight = mCanvas.GetComponent<CanvasScaler>().referenceResolution.y;
            float offsetBottom = 0.056f * referenceHeight;
            // Landscape: left and right insets of referenceHeight*132/1125 plus a bottom-only
            // inset; offsetMax is negated to move edges inward.
            float offsetVertical = referenceHeight / 1125 * 132;
            RectTransform rectTransform = GetComponent<RectTransform>();
            rectTransform.offsetMax = new Vector2(-offsetVertical, 0);
            rectTransform.offsetMin = new Vector2(offsetVertical, offsetBottom);
        }
    }
}
