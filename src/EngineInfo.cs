/*
 * Holds descriptive text and tuning values for one engine and stores four achievement flags in
 * PlayerPrefs, each keyed by a prefix plus EngineName. Start loads the flags and every Update
 * saves them, so a flag set true at runtime is written every frame. Saving writes keys only for
 * true flags, and loading checks only whether a key exists. Once a flag has been stored, it reads
 * back as true on every later load, and setting the field false does not remove the key.
 */
using UnityEngine;

public class EngineInfo : MonoBehaviour
{
    public string EngineName;
    public string Builder;
    public string BuildDate;
    public string Produced;
    public string TopSpeed;
    public string Wheel;
    public string Guage;
    public string Length;
    public string Height;
    public string Width;
    public string Weight;
    public string Cylinders;
    public string Power;
    public string Operated;
    public string Current;
    public string AltNames;
    public float CurvyTopSpeed;
    public float SizeOffset;
    public float TrackWidth;
    public bool Steam;
    public bool Electric;
    public bool Diesel;
    public bool Kids;
    public float BackCoupleDistance;
    public bool Driven;
    public bool Crashed;
    public bool Inside;
    public bool Firebox;
    public bool LoopCompleted;
    public bool FastBreaking;
    public int DriverIndex;
    public float FrontCouplingDistance;

   
    // Start is called before the first frame update
    void Start()
    {
        LoadEngineInfo();
    }


    void Awake(){
    }

    // Update is called once per frame
    void Update()
    {
        SaveEngineInfo();
    }

    /// <summary>
    /// Engines with the same EngineName share the same keys and so share their flags.
    /// </summary>
    public void SaveEngineInfo(){

        if (Driven){
            PlayerPrefs.SetString("ACDriven"+EngineName,"True");
        }
        if (Crashed){
            PlayerPrefs.SetString("ACCrashed"+EngineName,"True");
        }
        if (Inside){
            PlayerPrefs.SetString("ACInside"+EngineName,"True");
        }

        if (LoopCompleted){
            PlayerPrefs.SetString("ACLoopCompleted"+EngineName,"True");
        }

    }

    public void LoadEngineInfo(){

        // The stored string is never read back; "True" matters only because its key now exists.
        if (PlayerPrefs.HasKey("ACDriven"+EngineName)){
            Driven = true;
        }
        else {
            Driven = false;
        }

        if (PlayerPrefs.HasKey("ACCrashed"+EngineName)){
            Crashed = true;
        }
        else {
            Crashed = false;
        }
        if (PlayerPrefs.HasKey("ACInside"+EngineName)){
            Inside = true;
        }
        else {
            Inside = false;
        }

        if (PlayerPrefs.HasKey("ACLoopCompleted"+EngineName)){
            LoopCompleted = true;
        }
        else {
            LoopCompleted = false;
        }

    }
}
