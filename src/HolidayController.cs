using System;
using UnityEngine;

public class HolidayController : MonoBehaviour
{
    public GameObject ChristmasTree;

    // Start is called before the first frame update
    void Start()
    {
        ToggleChristmasTree();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Shown from 1 December through 3 January by the local clock, checked only once at Start.
    /// </summary>
    void ToggleChristmasTree()
    {
        // Hiding first means any other date leaves the tree off.
        ChristmasTree.SetActive(false);

        if (DateTime.Now.Month == 12)
        {
            ChristmasTree.SetActive(true);
        }

        if (DateTime.Now.Month == 1)
        {
            if (DateTime.Now.Day < 4)
            {
                ChristmasTree.SetActive(true);
            }
        }
    }
}
