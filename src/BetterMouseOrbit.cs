/*
 * Orbits this transform around a target each LateUpdate, keeping yaw and pitch in x and y and the
 * orbit radius in distance. Touch drags, mouse movement or joystick axes change the angles, and
 * the scroll wheel or a second joystick axis changes the distance. Touch and mouse input counts
 * only while the pointer lies inside a screen region whose margins are worked out from the screen
 * size each frame. Start seeds x and y from the current rotation so the first frame does not snap.
 * Pitch is clamped, then the camera is placed behind the target along the resulting rotation.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/Mouse Orbit")]
[System.Serializable]

public class BetterMouseOrbit : MonoBehaviour
{
    public Transform target;
    public float distance = 30.0f;
    public float xSpeed = 250.0f;
    public float ySpeed = 120.0f;
    public int yMinLimit = -20;
    public int yMaxLimit = 80;
    public int distanceMin = 3;
    public int distanceMax = 15;

    /// <summary>
    /// Yaw and pitch in degrees, accumulated across frames; only y is clamped, so x can grow
    /// without bound.
    /// </summary>
    float x = 0.0f;
    float y = 0.0f;

    private bool isDragging = false;
    private Touch touch;

    // Use this for initialization
    public void Start()
    {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;

        // Make the rigid body not change rotation
        if (GetComponent<Rigidbody>())
            GetComponent<Rigidbody>().freezeRotation = true;
    }

    public void LateUpdate()
    {
        // isDragging just mirrors whether any finger is down this frame.
        if (Input.touchCount == 0)
        {
            isDragging = false;
        }
        else
        {
            isDragging = true;
        }
        if (target)
        {
            Vector3 clickPos = Input.mousePosition;
            // On the frame the MouseClick button goes down, the whole update is skipped, so
            // neither distance nor angles change on that frame.
            if(Input.GetButtonDown("MouseClick"))
            {
                return;
            }
            // Each scroll unit changes the radius by 5, and the clamp runs every frame: with the
            // defaults, the starting 30 becomes 15 on the first frame with a target, and a scroll
            // of 0.1 then moves it by 0.5.
            distance = Mathf.Clamp(distance - Input.GetAxis("Mouse ScrollWheel") * 5, distanceMin, distanceMax);
            if (Input.GetJoystickNames().Length > 0)
            {
                distance = Mathf.Clamp(distance - Input.GetAxis("Vertical2") * 5, distanceMin, distanceMax);
            }

            //my gui rect
            Rect r = GUIHelper.screenRect(0.020f, 0.65f, 0.09f, 0.09f);
            //my gui
            float rangeX = 22; // old smartphone fix
            float rangeY = 30;
            // The left edge of the orbit region grows with screen width and sits just past the GUI
            // rect.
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
            // Example on 1920x1080: rangeBannerX is 1900/6 = 316 and rangeBannerY is 1060/6 = 176,
            // both by integer division, so the accepted region is x from rangeX to 1762 and y from
            // 176 to 904.
            int rangeBannerY = (Screen.height - 20) / 6;
            rangeY = rangeBannerY;
            float rangeBannerXMax = Screen.width - rangeBannerX / 2;
            float rangeBannerYMin = Screen.height - rangeBannerY;

            // only orbit by touch or mouse inside the free screen area
            if (clickPos.x >= rangeX && clickPos.x <= rangeBannerXMax
                && clickPos.y >= Screen.height - rangeBannerYMin && clickPos.y <= Screen.height - rangeY)
            {
                //check if the screen is touched
                if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    // Get movement of the finger since last frame
                    touch = Input.GetTouch(0);

                    if (isDragging)
                    {
                        //make x lookaround faster when zoomed-out
                        x += touch.deltaPosition.x * xSpeed * distance * 0.010f;
                        // Yaw is also scaled by distance, so zoomed out it turns faster; touch
                        // uses half the mouse factor.
                        y -= touch.deltaPosition.y * ySpeed * 0.010f;
                    }
                    isDragging = true;
                }
                //check if the mouse is moved
                else if ((Input.touchCount == 0))
                {
                    x += Input.GetAxis("Mouse X") * xSpeed * distance * 0.020f;
                    y -= Input.GetAxis("Mouse Y") * ySpeed * 0.020f;
                }
            }
            // Joystick axes are applied wherever the pointer is, outside the region check.
            if (Input.GetJoystickNames().Length > 0)
            {
                x += Input.GetAxis("Horizontal") * xSpeed * distance * 0.020f;
                y -= Input.GetAxis("Vertical") * ySpeed * 0.020f;
            }

            // ClampAngle wraps at most one turn before clamping: -370 becomes -10, and 400 becomes
            // 40, both inside the -20 to 80 defaults.
            y = ClampAngle(y, yMinLimit, yMaxLimit);

            Quaternion rotation = Quaternion.Euler(y, x, 0);
            Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
            // Rotating (0, 0, -distance) puts the camera distance units behind the target along
            // its own forward axis, so with the same rotation it faces the target.
            Vector3 position = rotation * negDistance + target.position;

            transform.position = position;
            transform.rotation = rotation;

        }
    }

    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }

    /// <summary>
    /// Logs each contact pair when this object's collider hits something.
    /// </summary>
    public void OnCollisionEnter(Collision collision)
    {
        foreach (ContactPoint contact in collision.contacts)
        {
            Debug.Log(contact.thisCollider.name + " hit " + contact.otherCollider.name);
        }
    }
}
