using UnityEngine;

public class GroundCamera : MonoBehaviour
{
    public Transform target;

    // Use this for initialization
    void Start ()
    {
    }
	
    // Update is called once per frame
    void Update ()
    {
        // Turns to face target each frame; position is left unchanged.
        transform.LookAt(target);
	}
}
