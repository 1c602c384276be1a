/*
 * Hides this object's renderers and colliders, and those of all its descendants, when it is
 * farther than CullDistance from the Player-tagged object, or from StationCamera while that camera
 * is active. The objects themselves stay active. The culled flag makes Update switch state only
 * when the distance crosses the threshold, so the recursive walk does not run every frame.
 */
using UnityEngine;

public class DistanceRenderer : MonoBehaviour
{
    public Transform Player;
    public Transform MyPosition;
    public Transform StationCamera;

    public bool culled;

    public double CullDistance = 200.0d;

    // Start is called before the first frame update
    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        // systemMemorySize is in megabytes. Below 513, the distance is divided by 1.5 on every
        // such frame (200, then about 133.3, then 88.9), and the frame returns before any culling
        // check.
        if(SystemInfo.systemMemorySize < 513)
        {
            CullDistance = CullDistance / 1.5d;
            return;
        }

        float distance = Vector3.Distance(Player.position, MyPosition.position);

        if(StationCamera != null && StationCamera.gameObject.activeInHierarchy == true)
        {
            distance = Vector3.Distance(StationCamera.position, MyPosition.position);
        }

        if (distance > CullDistance)
        {
            if (!culled)
            {
                culled = true;
                DeactiveRendererAndCollider(gameObject);
            }
        }
        else
        {
            if (culled)
            {
                culled = false;
                ActivateRendererAndCollider(gameObject);
            }
        }
    }

    /// <summary>
    /// Only components that are present are touched, and only the first Renderer and Collider on
    /// each object, since GetComponent returns one.
    /// </summary>
    protected void DeactiveRendererAndCollider(GameObject gameObject)
    {
        if (gameObject.GetComponent<Renderer>())
        {
            gameObject.GetComponent<Renderer>().enabled = false;
        }

        if (gameObject.GetComponent<Collider>())
        {
            gameObject.GetComponent<Collider>().enabled = false;
        }

        foreach (Transform child in gameObject.transform)
        {
            DeactiveRendererAndCollider(child.gameObject);
        }
    }

    protected void ActivateRendererAndCollider(GameObject gameObject)
    {
        if (gameObject.GetComponent<Renderer>())
        {
            gameObject.GetComponent<Renderer>().enabled = true;
        }

        if (gameObject.GetComponent<Collider>())
        {
            gameObject.GetComponent<Collider>().enabled = true;
        }

        foreach (Transform child in gameObject.transform)
        {
            ActivateRendererAndCollider(child.gameObject);
        }

    }
}
