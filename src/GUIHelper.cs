using UnityEngine;

public static class GUIHelper
{
    /// <summary>
    /// A pixel rectangle from fractions of the screen, e.g. (0.1, 0, 0.9, 0.85) on 1000 x 500 gives
    /// x 100, y 0, width 900, height 425.
    /// </summary>
    public static Rect screenRect(float x, float y, float w, float h)
    {
        return new Rect(x * Screen.width, y * Screen.height, w * Screen.width, h * Screen.height);
    }
}
