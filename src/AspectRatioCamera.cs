using UnityEngine;

/// <summary>
/// This is a companion to the AspectRatioLayout component.
/// 
/// This components keeps a list of layout definitions, each definition essentially declaring the pair (aspect ratio , camera orthographic size).
/// ApplyLayout searches this list for a definition with the given aspect ratio and sets the camera orthographic size consequently.
/// 
/// The "Record" functions are to be used in developping new layouts.
/// </summary>
public class AspectRatioCamera : MonoBehaviour
{
    [SerializeField] private LayoutDefinition[] layouts;

    /// <summary>
    /// Overwrites the size of an existing entry for this ratio, otherwise appends one, so each
    /// ratio appears at most once in the list.
    /// </summary>
    public void RecordLayout(AspectRatioLayout.AspectRatio forRatio)
    {
        if(layouts == null)
            layouts = new LayoutDefinition[0];

        for(int i = 0; i < layouts.Length; ++i)
        {
            if(layouts[i].aspectRatio == forRatio)
            {
                layouts[i].orthographicSize = GetComponent<Camera>().orthographicSize;
                return;
            }
        }

        // Grows the serialized array by one and copies the old entries across, keeping their
        // order.
        LayoutDefinition[] extendedArray = new LayoutDefinition[layouts.Length + 1];
        for(int i = 0; i < layouts.Length; ++i)
        {
            extendedArray[i] = layouts[i];            
        }
        extendedArray[extendedArray.Length - 1] = new LayoutDefinition(forRatio, GetComponent<Camera>().orthographicSize);
        layouts = extendedArray;
    }

    /// <summary>
    /// If no entry matches the ratio, the camera keeps its current orthographic size.
    /// </summary>
    public void ApplyLayout(AspectRatioLayout.AspectRatio forRatio)
    {
        // A null list is treated as empty, so applying before anything is recorded does nothing.
        if(layouts == null)
            layouts = new LayoutDefinition[0];

        for(int i = 0; i < layouts.Length; ++i)
            if(layouts[i].aspectRatio == forRatio)
            {
                GetComponent<Camera>().orthographicSize = layouts[i].orthographicSize;
                return;
            }
    }

    [System.Serializable]
    public class LayoutDefinition
    {
        public AspectRatioLayout.AspectRatio aspectRatio;
        public float orthographicSize;
        public LayoutDefinition(AspectRatioLayout.AspectRatio aspectRatio, float orthographicSize)
        {
            this.aspectRatio = aspectRatio;
            this.orthographicSize = orthographicSize;
        }
    }
}
