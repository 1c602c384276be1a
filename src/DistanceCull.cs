/*
 * Each frame, enables or disables every direct child of this object by its distance to
 * CullDistance. The distance is measured from the Player-tagged object, or from StationCamera
 * while that camera is active in the hierarchy. Start finds the player and may double the
 * distance, so Update relies on Start having run first.
 */
using UnityEngine;

public class DistanceCull : MonoBehaviour
{
    public Transform Player;
    public Transform StationCamera;
    public double CullDistance = 200.0d;

    // Start is called before the first frame update
    void Start()
    {
        Player = GameObject.FindGameObjectWithTag("Player").transform;

        if (PlayerPrefs.GetString("PerformanceLevel") != null)
        {
            // Very High raises the default 200 to 400.
            if (PlayerPrefs.GetString("PerformanceLevel") == "Very High")
            {
                CullDistance *= 2.0d;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        foreach (Transform child in transform)
        {
            float DistanceToPlayerFromChild = Vector3.Distance(Player.position, child.position);

            if(StationCamera != null && StationCamera.gameObject.activeInHierarchy == true)
            {
                DistanceToPlayerFromChild = Vector3.Distance(StationCamera.position, child.position);
            }

            if (DistanceToPlayerFromChild > CullDistance)
            {
                child.gameObject.SetActive(false);
            }
            else
            {
                child.gameObject.SetActive(true);
            }
        }
    }
}
