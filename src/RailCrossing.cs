using UnityEngine;

/// <summary>
/// State is true while the train (tag "Player") is within TrainDistance of the crossing, measured
/// by distance each frame as StopperController does.
/// </summary>
public class RailCrossing : MonoBehaviour
{
    public bool State;
    public float TrainDistance = 40f;
    Transform Train;

    // Use this for initialization
    void Start()
    {
        Train = GameObject.FindGameObjectWithTag("Player").transform;
    }

    // Update is called once per frame
    void Update()
    {
        State = Vector3.Distance(Train.position, transform.position) < TrainDistance;
    }
}
