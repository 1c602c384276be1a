// This script checks the trackend flag gameobjects when they pass the players position
// to find out if a crash should take place

using UnityEngine;

/// <summary>
/// Crashes are found by distance each frame rather than by collider. The locomotive and every
/// shunting car are tested.
/// </summary>
public class StopperController : MonoBehaviour
{
    public TrainController MyTrainController;
    public CrashHandler MyCrashHandler;

    public GameObject[] ShuntingCars;

    public Transform MySplinePoint;

    // Use this for initialization
    void Start ()
    {
        // Find all shunting cars
        ShuntingCars = GameObject.FindGameObjectsWithTag("ShuntingCar");
    }

    // Update is called once per frame
    void Update ()
    {
        // If player is too close to the stopper, do crash
        if (Vector3.Distance(MyTrainController.transform.position, transform.position)
            < MyTrainController.TrainInformation.TrainInformation[MyTrainController.SelectedEngine].FrontCouplingDistance - 5f
            && !MyCrashHandler.Crashed)// SphereCollider does not work due to Spline nature
        {
            MyCrashHandler.TrackEndCrash = true;
            MyCrashHandler.GoBackAfterCrash = true;
            MyCrashHandler.DoCrash(false);
        }

        // Loop through every shuting car, if its to close, do a crash
        foreach (GameObject Car in ShuntingCars)
        {
            // Cars use a fixed 5-unit radius whatever the engine.
            if (Vector3.Distance(Car.transform.position, transform.position) < 5f && !MyCrashHandler.Crashed)
            {
                MyCrashHandler.TrackEndCrash = true;
                MyCrashHandler.GoBackAfterCrash = true;
                MyCrashHandler.DoCrash(false);
            }
        }

        // Set position to transform for inspectors
        if (MySplinePoint != null)
        {
            // The position is copied after the tests, so they use last frame's position.
            transform.position = MySplinePoint.position;
        }
    }
}
