using UnityEngine;

/// <summary>
/// This is the RectTransform companion of the AspectRatioCamera component.
///
/// It keeps a list of layout definitions, each declaring the anchors and anchored position of this
/// element for one aspect ratio. ApplyLayout searches the list for the given aspect ratio.
/// </summary>
public class AspectRatioLayout : MonoBehaviour
{
    public enum AspectRatio { IPHONE4, IPHONE5, IPAD }

    [SerializeField] private LayoutDefinition[] layouts;

    /// <summary>
    /// If no entry matches the ratio, the element keeps its current layout.
    /// </summary>
    public void ApplyLayout(AspectRatio forRatio)
    {
        if(layouts == null)
            return;

        RectTransform rectTransform = GetComponent<RectTransform>();
        for(int i = 0; i < layouts.Length; ++i)
            if(layouts[i].aspectRatio == forRatio)
            {
                rectTransform.anchorMin = layouts[i].anchorMin;
                rectTransform.anchorMax = layouts[i].anchorMax;
                rectTransform.anchoredPosition3D = layouts[i].anchoredPosition3D;
                return;
            }
    }

    [System.Serializable]
    public class LayoutDefinition
    {
        public AspectRatio aspectRatio;
        public Vector2 anchorMin;
        public Vector2 anchorMax;
        public Vector3 anchoredPosition3D;
    }
}
