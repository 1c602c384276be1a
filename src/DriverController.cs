/*
 * Each frame, shows the driver model chosen by DriverIndex while the train is not InsideCab, and
 * hides every driver model while it is.
 */
using UnityEngine;

public class DriverController : MonoBehaviour
{
    public GameObject[] DriverModels;
    public int DriverIndex;
    public TrainController MyTrainController;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (MyTrainController.InsideCab){
            HideDriver();
        }
        else{
            ShowDriver();
        }
    }

    public void ShowDriver(){
        foreach(GameObject Driver in DriverModels) {
            Driver.SetActive(false);
        }
        // DriverIndex must be a valid index into DriverModels, or this line throws.
        DriverModels[DriverIndex].SetActive(true);
    }

    public void HideDriver(){
        foreach(GameObject Driver in DriverModels) {
            Driver.SetActive(false);
        }
    }
}
