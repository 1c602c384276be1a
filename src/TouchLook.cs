/*
 * Rotates this object from the first touch's drag, scaled by sensitivity and frame time, only
 * while the pointer lies inside the same free screen region used by the orbit camera.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Touch Look")]
public class TouchLook : MonoBehaviour {


    public bool invertY = false;
    public float sensitivityX = 100f;
    public float sensitivityY = 100f;
    public bool invertX = true;

    // Use this for initialization
    void Start () {

    }
    
    // Update is called once per frame
    void Update () {

        if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Moved)
        {
            Vector3 clickPos = Input.mousePosition;

            //my gui rect
            Rect r = GUIHelper.screenRect(0.020f, 0.65f, 0.09f, 0.09f);
            //my gui
            float rangeX = 22; // old smartphone fix
            float rangeY = 30;
            if (Screen.width > 1200)
            {
                rangeX = r.x + 88 + 4;
                rangeY = 60;
            }
            else if (Screen.width >= 800)
            {
                rangeX = r.x + 44 + 2;
                rangeY = 60;
            }
            else
            {
                rangeX = r.x + 23;
                rangeY = 30;
            }
            //my banner range
            int rangeBannerX = (Screen.width - 20) / 6;
            int rangeBannerY = (Screen.height - 20) / 6;
            rangeY = rangeBannerY;
            float rangeBannerXMax = Screen.width - rangeBannerX / 2;
            float rangeBannerYMin = Screen.height - rangeBannerY;
            // Each of these early returns drops the frame's drag when the pointer falls in a
            // margin.
            if (clickPos.x < rangeX)
                return;
            if (clickPos.x > rangeBannerXMax)
                return;
            if (clickPos.y < Screen.height - rangeBannerYMin)
                return;
            if (clickPos.y > Screen.height - rangeY)
                return;

            Vector2 deltaPos = Input.touches[0].deltaPosition;
            
            float deltaX = deltaPos.x * sensitivityX * Time.deltaTime;
            // With the defaults, invertX keeps the horizontal delta as is and invertY false flips
            // the vertical one.
            deltaX = (invertX ? deltaX : deltaX * -1);            
            float deltaY = deltaPos.y * sensitivityY * Time.deltaTime;
            deltaY = (invertY ? deltaY : deltaY * -1);
            
            // Horizontal drag turns yaw and vertical drag turns pitch; the angles are never
            // clamped.
            transform.localEulerAngles += new Vector3(deltaY, deltaX, 0);
        }
    }
}
