using UnityEngine;

public class FlagOffset : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Shifts once at start by 6.5 on x and 7 on z; y is kept.
        transform.position = new Vector3(transform.position.x + 6.5f, transform.position.y, transform.position.z + 7f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
