using UnityEngine;

/// <summary>
/// State is true while the train (tag "Player") or any of its cars (tag "Cars") is within
/// TrainDistance of the crossing, measured by distance each frame as StopperController does.
/// </summary>
public class RailCrossing : MonoBehaviour
{
    public bool State;
    public float TrainDistance = 40f;
    Transform Train;
    GameObject[] Cars;

    // Use this for initialization
    void Start()
    {
        Train = GameObject.FindGameObjectWithTag("Player").transform;
        Cars = GameObject.FindGameObjectsWithTag("Cars");
    }

    // Update is called once per frame
    void Update()
    {
        State = Vector3.Distance(Train.position, transform.position) < TrainDistance;
        foreach (GameObject car in Cars)
        {
            State = State || Vector3.Distance(car.transform.position, transform.position) < TrainDistance;
        }
    }
}
