/*
 * Stops a car on its spline while any listed rail crossing has State set and lies within 30 units
 * of it. Otherwise it restores the speed read at Start. The check runs every frame.
 */
using UnityEngine;

public class CarRailCrossingController : MonoBehaviour {

    public RailCrossing[] allCrossings;

    public SplineWalker myWalker;

    float initialSpeed;

    void Start () {
        initialSpeed = myWalker.Speed;
    }

	void Update () {
        bool foundCrossingWithTrain = false;
        foreach (RailCrossing rc in allCrossings)
        {
            if (rc.State)
            {
                if (Vector3.Distance(transform.position, rc.transform.position) <= 30)
                {
                    foundCrossingWithTrain = true;
                    break;
                }
            }
        }
        if (foundCrossingWithTrain)
        {
            myWalker.Speed = 0;
        }
        else
        {
            myWalker.Speed = initialSpeed;
        }
    }
}
