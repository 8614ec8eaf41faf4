using UnityEngine;

public class UIAdapter
{
    // The design is portrait 720x1280; narrower screens shrink the board and effects to fit.
    private const float DesignAspect = 720f / 1280f;

    public static float ScaleRatio
    {
        get { return Mathf.Min(1f, ((float)Screen.width / Screen.height) / DesignAspect); }
    }
}
