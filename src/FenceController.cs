/*
 * Manages the fence children of this object relative to the TrainController's position. Start sets
 * CullDistance to zero unless the stored performance level is High or Very High. Update then
 * either destroys all fences, hides them all for certain selected engines, or shows only those
 * within CullDistance.
 */
using UnityEngine;

public class FenceController : MonoBehaviour
{

    public TrainController Trains;
    public double CullDistance = 100.0d;

    // Start is called before the first frame update
    void Start()
    {
        string PerformanceLevel = PlayerPrefs.GetString("PerformanceLevel");

        if (PerformanceLevel != "High" && PerformanceLevel != "Very High")
        {
            CullDistance = 0.0d;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Zero doubles as the low-performance flag, so the children are destroyed rather than
        // hidden. Destroy takes effect at the end of the frame, so the loop over the transform
        // still visits each child.
        if(CullDistance == 0.0d)
        {
            foreach(Transform child in transform)
            {
                Destroy(child.gameObject);
            }

            return;
        }

        if(Trains.SelectedEngine == 18 || Trains.SelectedEngine == TrainController.TGV || Trains.SelectedEngine == TrainController.GG1Electric || Trains.SelectedEngine == 43 || Trains.SelectedEngine == 44 || Trains.SelectedEngine == 3 || Trains.SelectedEngine == 8)
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
            
            return;
        }

        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }

        foreach (Transform child in transform)
        {
            float DistanceToChild = Vector3.Distance(Trains.transform.position, child.position);

            if (DistanceToChild > CullDistance)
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
