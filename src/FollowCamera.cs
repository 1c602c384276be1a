using UnityEngine;

//taken from https://unity3d.com/learn/tutorials/projects/2d-ufo-tutorial/following-player-camera
//and used with lots of alterations
public class FollowCamera : MonoBehaviour
{
    public float interpVelocity;
    public Transform target;
    public Transform startingPosition;
    Vector3 targetPos;
    public bool TrackModifier;

    Rect rec = GUIHelper.screenRect(0.1f, 0.2f, 1,0.8f);

    // Use this for initialization
    void Start ()
    {
        targetPos = transform.position;
    }

    /// <summary>
    /// Height floor is 80, or 120 with TrackModifier. x is held to -500 to 520; z is not limited.
    /// </summary>
    void CheckBoundries()
    {
        //track boundries, no looking into the ground
        if (!TrackModifier)
        {
            if (targetPos.y < 80f)
            {
                targetPos = new Vector3(targetPos.x, 80f, targetPos.z);
            }
        }
        else
        {
            if (targetPos.y < 120f)
            {
                targetPos = new Vector3(targetPos.x, 120f, targetPos.z);
            }
        }
        if (targetPos.x < -500)
        {
            targetPos = new Vector3(-500f, targetPos.y, targetPos.z);
        }
        else if (targetPos.x > 520)
        {
            targetPos = new Vector3(520, targetPos.y, targetPos.z);
        }
    }

    // Update is called once per frame
    void Update ()
    {
        //if the target hasn´t been set, we move it up
        if (target)
        {
            // While the target sits at its starting position the camera holds still.
            if (target.position == startingPosition.position)
            {
                return;
            }
            Vector3 posClick = Input.mousePosition;
            // Lower Mouse to have more total sight
            if (Screen.height-rec.height > posClick.y)
            {
                targetPos = new Vector3(targetPos.x, targetPos.y, -250);
                CheckBoundries();
                //Move to target target
                transform.position = Vector3.Lerp(transform.position, targetPos, 0.010f);
            }
            // Raise Mouse to look closer at theplayer
            else if (rec.height < posClick.y)
            {
                targetPos = new Vector3(targetPos.x, targetPos.y, 170);
                CheckBoundries();
                //Move to target target
                transform.position = Vector3.Lerp(transform.position, targetPos, 0.010f);
            }
            // Stay on train
            else
            {
                // update position
                Vector3 posNoZ = transform.position;
                // Matching z means only the x/y gap drives the follow.
                posNoZ.z = target.transform.position.z;

                // direction from camera to train
                Vector3 targetDirection = (target.transform.position - posNoZ);

                // update velocity
                interpVelocity = targetDirection.magnitude * 3.0f;

                // where the camera will be in a fraction of a second if moving linearly
                targetPos = transform.position + (targetDirection.normalized * interpVelocity * Time.deltaTime);
                CheckBoundries();
                //Move to target target
                transform.position = Vector3.Lerp(transform.position, targetPos, 0.3f);
            }
        }
        else
        { 
            // With no target the camera rises at 50 units per second until y reaches 120.
            if (targetPos.y < 120f)
            {
                targetPos = new Vector3(targetPos.x, targetPos.y + 50f * Time.deltaTime, targetPos.z);
                transform.position = Vector3.Lerp(transform.position, targetPos, 0.3f);
            }
        }
    }
}
