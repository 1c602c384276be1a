/*
 * Pans, twists and zooms an orthographic camera from touch input. oldTouchPositions keeps last
 * frame's finger positions, and a null second slot means one-finger mode. Whenever the finger
 * count changes, the stored positions are reset first, so the next frame moves from a fresh
 * baseline instead of jumping.
 */
using UnityEngine;

// taken from https://unity3d.com/learn/tutorials/topics/mobile-touch/pinch-zoom
// with some alterations like ZY translation instead of XY
public class TouchCamera : MonoBehaviour {

    public Camera camera;
    Vector2?[] oldTouchPositions = {
      null,
      null
    };
    Vector2 oldTouchVector;
    float oldTouchDistance;

    void Update()
    {
        if (Input.touchCount == 0)
        {
            oldTouchPositions[0] = null;
            oldTouchPositions[1] = null;
        }
        else if (Input.touchCount == 1)
        {
            // Starts a one-finger baseline on first touch or when coming from two fingers.
            if (oldTouchPositions[0] == null || oldTouchPositions[1] != null)
            {
                oldTouchPositions[0] = Input.GetTouch(0).position;
                oldTouchPositions[1] = null;
            }
            else
            {
                Vector2 newTouchPosition = Input.GetTouch(0).position;

                // Twice orthographicSize is the view height in world units, so the pixel delta is
                // scaled to world units: size 5 on a 1000-pixel screen turns 100 pixels into 1
                // unit. Old minus new makes the scene follow the finger.
                transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] - newTouchPosition) * camera.orthographicSize / camera.pixelHeight*2f));

                oldTouchPositions[0] = newTouchPosition;
            }
        }
        else {
            if (oldTouchPositions[1] == null)
            {
                oldTouchPositions[0] = Input.GetTouch(0).position;
                oldTouchPositions[1] = Input.GetTouch(1).position;
                oldTouchVector = (Vector2)(oldTouchPositions[0] - oldTouchPositions[1]);
                oldTouchDistance = oldTouchVector.magnitude;
            }
            else
            {
                Vector2 screen = new Vector2(camera.pixelWidth, camera.pixelHeight);

                Vector2[] newTouchPositions = {
          Input.GetTouch(0).position,
          Input.GetTouch(1).position
        };
                Vector2 newTouchVector = newTouchPositions[0] - newTouchPositions[1];
                float newTouchDistance = newTouchVector.magnitude;

                // The sum of both touches minus the screen size is twice the midpoint's offset
                // from centre, so this step and the subtraction after the zoom keep the world
                // point under the fingers fixed.
                transform.position += transform.TransformDirection((Vector3)((oldTouchPositions[0] + oldTouchPositions[1] - screen) * camera.orthographicSize / screen.y));
                // The 2D cross product over both lengths is the sine of the twist angle; it is
                // clamped to keep Asin defined, then converted to degrees.
                transform.localRotation *= Quaternion.Euler(new Vector3(0, 0, Mathf.Asin(Mathf.Clamp((oldTouchVector.y * newTouchVector.x - oldTouchVector.x * newTouchVector.y) / oldTouchDistance / newTouchDistance, -1, 1)) / Mathf.Deg2Rad));
                // Fingers spreading to twice their distance halve the orthographic size.
                camera.orthographicSize *= oldTouchDistance / newTouchDistance;
                transform.position -= transform.TransformDirection((newTouchPositions[0] + newTouchPositions[1] - screen) * camera.orthographicSize / screen.y);

                oldTouchPositions[0] = newTouchPositions[0];
                oldTouchPositions[1] = newTouchPositions[1];
                oldTouchVector = newTouchVector;
                oldTouchDistance = newTouchDistance;
            }
        }
    }
}
