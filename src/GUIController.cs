/*
 * Runs the on-screen controls for a train ride in a Unity scene. Each frame, Update reads mouse,
 * keyboard and controller input, keeps the speed slider and the train's spline speed in step
 * through short coroutines, hides the canvases after five seconds without input, and switches
 * cameras when the train nears the subway start or exit points. ToggleWeather cycles through clear
 * day, rainy day, night and rainy night by calling Day or Night and then RainOn or RainOff, and it
 * records each state in AchievementStatus. ChangeCamera steps Train.TrainCameraIndex through seven
 * views. Start must run before Update because it looks up the water objects, the sun light and the
 * slider images.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using VacuumShaders.TerrainToMesh;

/// <summary>
/// Controls the GUI 
/// </summary>
public class GUIController : MonoBehaviour
{
    /// <summary>
    /// Taken from LanguageManager.Instance in Start; every label text comes from it by key, and
    /// ToggleWeather compares WeatherText against these values to tell which weather state is
    /// showing.
    /// </summary>
    LanguageManager thisLanguageManager;

    /// <summary>
    /// Number of TurnGUIOff coroutines still waiting; Update starts a new one only while this is
    /// below 1, so one hide timer runs at a time.
    /// </summary>
    int GUIOffCount;
    /// <summary>
    /// Set by any input in Update and cleared when a TurnGUIOff wait begins; if it is true when the
    /// wait ends, the GUI stays visible for that round.
    /// </summary>
    bool IngoreGUIOff;
    /// <summary>
    /// True while a SliderFaster or SliderSlower step is pending, so Update queues at most one
    /// speed step at a time.
    /// </summary>
    bool Waiting;
    /// <summary>
    /// Slider value saved when braking, truncated to int (12.7 becomes 12); Breaks and StartTrain
    /// restore the speed from it.
    /// </summary>
    int StopSpeed;
    /// <summary>
    /// Guard flag checked at the top of StopTrain and StartTrain.
    /// </summary>
    bool BreakesAdjusted;

    [HideInInspector]
    public bool BreaksOn;

    float Goodvalue = 3f;
    GameObject SunLight;
    /// <summary>
    /// Chooses slider mode or button mode for speed control; read from the "Slider" preference in
    /// Start and used by Update to show either SpeedSlider or ButtonSpeed.
    /// </summary>
    bool SliderEnabled;
    /// <summary>
    /// The train this GUI drives; almost every action forwards to it, and its TrainCameraIndex,
    /// CarIndex, Subway and SplineCurvy.Speed fields drive the decisions made here.
    /// </summary>
    public TrainController Train;

    public bool GUIOn;

    //Canvas
    public GameObject MyCanvas;
    /// <summary>
    /// The new-layout canvas; ShowInterface enables either it or MyCanvas, never both.
    /// </summary>
    public GameObject MyCanvasNew;
    /// <summary>
    /// Canvas shown with either layout; it is hidden only when the GUI times out.
    /// </summary>
    public GameObject MyCanvasShared;

    //Skyboxes
    public Material dayMaterial;
    public Material nightMaterial;
    /// <summary>
    /// Skybox that Day uses when rain is not active; ToggleWeather uses it as the rainy-day sky.
    /// </summary>
    public Material rainMaterial;

    //Sounds
    public Transform Rain;

    //Water
    public GameObject[] DayTimeWater;
    /// <summary>
    /// Replaced in Start by the objects tagged "WaterNight"; Night enables their renderers and Day
    /// disables them.
    /// </summary>
    public GameObject[] NightTimeWater;
    /// <summary>
    /// Extra rain objects; turned on and off together with the wipers.
    /// </summary>
    public GameObject[] RainObjects;


    //Weather
    public Color FogDayColor;
    public Color FogNightColor;

    //Ohter game objects and scripts
    public Light[] SpotLights;

    //GUI controls 
    public Text WeatherText;
    public Text LightsText;
    public Text CameraText;
    public Text CarsText;
    public Text EngineText;
    public Text MenuText;
    /// <summary>
    /// The range is reset every frame to plus or minus the selected engine's CurvyTopSpeed;
    /// negative values mean reverse.
    /// </summary>
    public Slider SpeedSlider;

    public GameObject WeatherButton;
    public GameObject CarsButton;
    public GameObject ButtonSpeed;

    /// <summary>
    /// Child images of the speed slider, collected in Start; Update tints all of them except the
    /// one named "Handle".
    /// </summary>
    UnityEngine.UI.Image[] images;

    /// <summary>
    /// True during the 0.1 second wait in SlowCaptureController, which limits controller polling to
    /// about ten checks per second.
    /// </summary>
    bool ControllerWaiting;

    /// <summary>
    /// These three colors are overwritten in Start, so values set in the inspector have no effect.
    /// </summary>
    public Color32 SliderPositiveColor;
    public Color32 SliderNegativeColor;
    public Color32 SliderNeutralColor;
 

    public GameObject[] Wipers;
    public Text CurrentTime;

    public GameObject LoadingObject;

    /// <summary>
    /// While this message is active in the hierarchy, Update keeps GUIOn true.
    /// </summary>
    public GameObject AchievementMessageGUI;









    /// <summary>
    /// Runs once before the first Update; it fills the lookups that Update and the weather methods
    /// depend on.
    /// </summary>
    void Start()
    {
       thisLanguageManager = LanguageManager.Instance;

        GUIOn = true;

        // Applies the saved layout choice before the labels are filled in.
        ShowInterface();

        SunLight = GameObject.FindGameObjectWithTag("SunLight");

        // Arrays set in the inspector are replaced here by the tagged scene objects, so only
        // objects active at load time are found.
        DayTimeWater = GameObject.FindGameObjectsWithTag("WaterDay");
        NightTimeWater = GameObject.FindGameObjectsWithTag("WaterNight");

        WeatherText.text =  thisLanguageManager.GetTextValue("MobileGUI.Day");  
        CameraText.text =   thisLanguageManager.GetTextValue("MobileGUI.Outside");   
        CarsText.text   =   thisLanguageManager.GetTextValue("MobileGUI.Cars");     
        EngineText.text =   thisLanguageManager.GetTextValue("MobileGUI.Engine");    
        MenuText.text =     thisLanguageManager.GetTextValue("MobileGUI.Menu");     
        LightsText.text =   thisLanguageManager.GetTextValue("MobileGUI.Lights"); 

        // A train that starts inside the subway begins on the inside-cab view.
        if   (Train.Subway)
        {
            Train.TrainCameraIndex = 0;
            ChangeCamera();
        }

        // Includes images on the slider's child objects as well as its own.
        images = SpeedSlider.gameObject.GetComponentsInChildren<UnityEngine.UI.Image>();


        SliderEnabled = true;


        // Only the exact string "False" turns the slider off; any other value, including a missing
        // key (read as an empty string), leaves it on.
        if (PlayerPrefs.GetString("Slider") != null)
        {
            if (PlayerPrefs.GetString("Slider") == "False")
            {
                SliderEnabled = false;
            }
            else
            {
                SliderEnabled = true;
            }
        }


        if (SliderEnabled)
        {
         // With the slider in use, the "StartStopped" preference set to "True" starts the run at
         // speed 0.
         if (PlayerPrefs.HasKey("StartStopped"))
            {
                     if (PlayerPrefs.GetString("StartStopped") == "True")
                    {
                       SpeedSlider.value = 0f;
                    }

            }

        }
        SliderPositiveColor = new Color32(7, 179, 149, 255);
        SliderNegativeColor = new Color32(236, 104, 115, 255);
        SliderNeutralColor = new Color32(145, 161, 184, 255);

        // Rain starts off, so its props and wipers are hidden until RainOn runs.
        foreach  (GameObject Go in RainObjects)
        {
            Go.SetActive(false);
        }

        foreach (GameObject Go in Wipers)
        {
            Go.SetActive(false);
        }
      
        // The four weather flags are reset for each scene load; ToggleWeather sets them again as
        // each state is reached.
        AchievementStatus.Day = false;
        AchievementStatus.DayRain = false;
        AchievementStatus.Night = false;
        AchievementStatus.NightRain = false;

    }


    /// <summary>
    /// The "NewInterface" preference set to 1, or no preference at all, selects the new canvas; any
    /// other value selects the old one. The shared canvas is enabled in both cases.
    /// </summary>
    void ShowInterface()
    {
        if (PlayerPrefs.HasKey("NewInterface"))
        {
            if (PlayerPrefs.GetInt("NewInterface") == 1) //New Interface
            {
                MyCanvasNew.GetComponent<Canvas>().enabled = true;
                MyCanvasShared.GetComponent<Canvas>().enabled = true;
                MyCanvas.GetComponent<Canvas>().enabled = false;


            }
            else //Old Interface
            {
                MyCanvas.GetComponent<Canvas>().enabled = true;
                MyCanvasShared.GetComponent<Canvas>().enabled = true;
                MyCanvasNew.GetComponent<Canvas>().enabled = false;

            }
        }
        else // No playerpref found
        {
            MyCanvasNew.GetComponent<Canvas>().enabled = true;
            MyCanvasShared.GetComponent<Canvas>().enabled = true;
            MyCanvas.GetComponent<Canvas>().enabled = false;
        }
    }


    void Awake()
    {
      
    }


    //Key control for editor and mobile devices 
    void Update()
    {
        // When all four weather states have been seen in this scene, the achievement call repeats
        // every frame, and the scene's name marks its own weather flag.
        if (AchievementStatus.Day && AchievementStatus.DayRain && AchievementStatus.Night && AchievementStatus.NightRain) 
        {
            AchievementStatus.EarnAchievements("Weather Man");


            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Desert")
            { 
                AchievementStatus.WeatherDesert = true;
            }

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "EnglishCountry")
            {
                AchievementStatus.WeatherEnglishCountry = true;
            }

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "FarmLand")
            {
                AchievementStatus.WeatherFarmLand = true;
            }

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Metro")
            {
                AchievementStatus.WeatherMetro = true;
            }

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "City")
            {
                AchievementStatus.WeatherCity = true;
            }

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "IndianScene")
            {
                AchievementStatus.WeatherIndianScene = true;
            }

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "AirportRun")
            {
                AchievementStatus.WeatherAirportRun = true;
            }

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MountainTrail")
            {
                AchievementStatus.WeatherMountainTrail = true;
            }

        }


        // Checked every frame, after the per-scene flag above may have just been set.
        if (AchievementStatus.isWeatherMaster())
        {
            AchievementStatus.EarnAchievements("Weather Master");
        }



        // Keeps the GUI visible while an achievement message is on screen, even after a hide timer
        // has ended.
        if (AchievementMessageGUI.activeInHierarchy)
        {
           GUIOn = true;
        }
        CurrentTime.text = System.DateTime.Now.ToLongTimeString();
        if (BreaksOn)
        {
            Train.StopWheelAnimations();
        }

        // While rain is on, its props and wipers are hidden in the subway and shown outside it, so
        // they follow the train through the tunnel.
        if (Train.Subway)
        {
            if (Rain.gameObject.activeInHierarchy)
            {
                foreach (GameObject Go in RainObjects)
                {
                    Go.SetActive(false);
                }

                foreach (GameObject Go in Wipers)
                {
                    Go.SetActive(false);
                }

            }
        }
        else
        {
            if (Rain.gameObject.activeInHierarchy)
            {
                foreach (GameObject Go in RainObjects)
                {
                    Go.SetActive(true);
                }

                foreach (GameObject Go in Wipers)
                {
                   Go.SetActive(true);
                }
            }
        }


        // In slider mode a nonzero target means driving, so the brake state is cleared.
        if (SliderEnabled)
        {
            SpeedSlider.gameObject.SetActive(true);
            ButtonSpeed.gameObject.SetActive(false);
            if (SpeedSlider.value != 0)
            {
                BreaksOn = false;
            }
        }
        else
        {
            ButtonSpeed.gameObject.SetActive(true);
            SpeedSlider.gameObject.SetActive(false);
        }


        // Starts the five-second hide timer if none is pending.
        if (GUIOn)
        {
              if (GUIOffCount< 1)
              {
                StartCoroutine(TurnGUIOff());
              }
        }

        // The slider range is symmetric: a CurvyTopSpeed of 20 gives a range from -20 to 20.
        float MinSpeed = Train.TrainInformation.TrainInformation[Train.SelectedEngine].CurvyTopSpeed * -1;

        float MaxSpeed = Train.TrainInformation.TrainInformation[Train.SelectedEngine].CurvyTopSpeed;

        SpeedSlider.minValue = MinSpeed;
        SpeedSlider.maxValue = MaxSpeed;

        // Dead zone: targets with a magnitude of 2 or less snap to 0, so 1.5 becomes 0 while 2.5
        // is kept.
        if (SpeedSlider.value <= 2.0f && SpeedSlider.value > 0f)
        {
            SpeedSlider.value = 0;
        }

        if (SpeedSlider.value >= -2.0f && SpeedSlider.value < 0)
        {
            SpeedSlider.value = 0;
        }

        // The track tint shows direction: neutral at 0, positive color forward, negative color in
        // reverse.
        foreach (UnityEngine.UI.Image Image in images)
        {

                if (Image.name != "Handle")
                {
                    if (SpeedSlider.value == 0)
                    {
                    Image.color = SliderNeutralColor;
                  }

                 if (SpeedSlider.value > 0)
                 {
                    Image.color = SliderPositiveColor;
                  }

                  if (SpeedSlider.value < 0)
                  {
                    Image.color = SliderNegativeColor;
                  }
                }

           
        }


        // Moves the train's speed toward the slider one GoFaster or GoSlower step at a time;
        // Waiting keeps only one step pending, and the coroutine sets the delay.
        if (SpeedSlider.gameObject.activeInHierarchy)
        {
            if (Train.SplineCurvy.Speed < SpeedSlider.value)
              {
                //Go Faster
                if (Waiting == false)
                {
                    StartCoroutine(SliderFaster());
                }
                }
             else if (Train.SplineCurvy.Speed > SpeedSlider.value)
            {           
                //Go Slowwer
                 if (Waiting == false)
                 {
                    StartCoroutine(SliderSlower());
                 }

                }
        }


        // With subway portals in the scene, being within 10 units of a portal switches the subway
        // state and camera. Forward travel enters at SubwayStart and leaves at SubwayExit; reverse
        // travel swaps them. This repeats every frame while the train is in range.
        if (Train.SubwayStart != null)
        {
            float StartDistance = Vector3.Distance(Train.transform.position, Train.SubwayStart.position);
            float ExitDistance = Vector3.Distance(Train.transform.position, Train.SubwayExit.position);


            if (Train.SplineCurvy.Speed >= 0)
            {
                if (StartDistance <= 10.0f)
                {
                    Train.Subway = true;
                    // Index 0 makes ChangeCamera show the inside-cab view; index 6 makes it show
                    // the outside or station view.
                    Train.TrainCameraIndex = 0;
                    ChangeCamera();
                }
                else if (ExitDistance <= 10.0f)
                {
                    Train.Subway = false;
                    Train.TrainCameraIndex = 6;
                    ChangeCamera();
                }
            }

            else
            {
                if (ExitDistance <= 10.0f)
                {
                    Train.Subway = true;
                    Train.TrainCameraIndex = 0;
                    ChangeCamera();
                }
                else if (StartDistance <= 10.0f)
                {
                    Train.Subway = false;
                    Train.TrainCameraIndex = 6;
                    ChangeCamera();
                }
            }
        }
        else
        {
            // Without portals, a subway camera index outside the allowed set (0, 4, 5, or 1 on
            // cars 31, 32 or 2) is advanced and wrapped from 6 to 0 until it lands on an allowed
            // one. This list allows 5, while ChangeCamera's list allows 6.
            if ((Train.TrainCameraIndex != 4) && (Train.TrainCameraIndex != 0) && (Train.TrainCameraIndex != 5))
            {
                if (!((Train.TrainCameraIndex == 1) && ((Train.CarIndex == 31) || (Train.CarIndex == 32) || (Train.CarIndex == 2))))
                {
                    if (Train.Subway)
                    {
                        do
                        {
                            Train.TrainCameraIndex += 1;
                            if (Train.TrainCameraIndex > 6)
                            {
                                Train.TrainCameraIndex = 0;
                            }

                        } while ((Train.TrainCameraIndex != 4) && (Train.TrainCameraIndex != 0) && (Train.TrainCameraIndex != 5) && !((Train.TrainCameraIndex == 1) && ((Train.CarIndex == 31) || (Train.CarIndex == 32 || (Train.CarIndex == 2)))));
                    }
                }
            }

        }

        // Any click, or positive movement above 0.1 on the mouse or movement axes, cancels the
        // pending hide and shows the GUI. Negative axis movement does not count.
        if (Input.GetMouseButtonDown(0))
        {          
            IngoreGUIOff = true;
            GUIOn = true;
          
        }

        else if (Input.GetAxis("Mouse X") > 0.1f)
        {
            IngoreGUIOff = true;
            GUIOn = true;
        }
        else if (Input.GetAxis("Mouse Y") > 0.1f)
        {
            IngoreGUIOff = true;
            GUIOn = true;
        }
        else if (Input.GetAxis("Horizontal") > 0.1f)
        {
            IngoreGUIOff = true;
            GUIOn = true;
        }
        else if (Input.GetAxis("Vertical") > 0.1f)
        {
            IngoreGUIOff = true;
            GUIOn = true;
        }

      


        // Reapplies the layout choice each frame while visible; when hidden, all three canvases
        // are disabled.
        if (GUIOn)
        {
            ShowInterface();
        }
        else
        {
            MyCanvas.GetComponent<Canvas>().enabled = false;
            MyCanvasNew.GetComponent<Canvas>().enabled = false;
            MyCanvasShared.GetComponent<Canvas>().enabled = false;
        }


        // N swaps night and day only when the skybox is the day or night material, so from the
        // rain skybox it does nothing. Day() picks the rain skybox when no rain falls, so N puts
        // the clear day sky back itself.
        if (Input.GetKeyDown(KeyCode.N)) 
        {
            if (RenderSettings.skybox == dayMaterial)
            {
                Night();
            }
            else if (RenderSettings.skybox == nightMaterial)
            {
                Day();
                RenderSettings.skybox = dayMaterial;
                RenderSettings.fog = false;
            }
        }
        
        // Weather and car changes are not offered in the subway.
        if (Train.Subway)
        {
            WeatherButton.SetActive(false);
            CarsButton.SetActive(false);
        }
        else
        {
            WeatherButton.SetActive(true);
            CarsButton.SetActive(true);
        }
        // The keyboard is read every frame; the controller is read at most once per 0.1 second
        // coroutine.
        CaptureKeyboard();
        if (ControllerWaiting == false)
         {
            StartCoroutine(SlowCaptureController());
         }
       

  

       

    }


    /// <summary>
    /// Sets ControllerWaiting before yielding so Update cannot start a second copy, then polls the
    /// controller once after the wait.
    /// </summary>
    IEnumerator SlowCaptureController ()
    {
         ControllerWaiting = true;
         yield return new WaitForSeconds(0.1f);
         ControllerWaiting = false;
         // GetButton is true for as long as a button is held, so a held button repeats its action
         // about every 0.1 seconds.
         CaptureController();

    }

    //Capture key presses on remote control 
    void CaptureController()
    {
        //A
        if (Input.GetButton("Fire1"))
        {
            ChangeEngine();
        }

        //B
        if (Input.GetButton("Fire2"))
        {
            ChangeCars();
        }

        //X
        if (Input.GetButton("Fire3"))
        {        
            PlayHorn();       
        }

        //Y
        if (Input.GetButton("Fire4"))
        {
            PlayBell();
        }

        //Left Bumper
        if (Input.GetButton("Fire5"))
        {
            // After each bumper step the slider is set to the new spline speed, so Update does not
            // pull the train back toward the old target.
            Train.GoSlower();
            SpeedSlider.value = Train.SplineCurvy.Speed;

        }

        //Right Bumper
        if (Input.GetButton("Fire6"))
        {
            Train.GoFaster();
            SpeedSlider.value = Train.SplineCurvy.Speed;
        }
        //Menu 
        if (Input.GetButton("Fire7"))
        {       
            BackToMenu();         
        }

        //RightClickButton
        if (Input.GetButton("Fire9"))
        {
            Breaks();
        }


        //Change playercamera
        if (Input.GetAxis("Vertical3") > 0.5f)
        {
            ChangeCamera();
        }


          //Change weather
          if (Input.GetAxis("Vertical3") < -0.5f)
          {
              ToggleWeather();
          }


          //Change lights
          if (Input.GetAxis("Horizontal3") < -0.5f)
          {
              ToggleLights();
          }

}

//Capture Key Press
void CaptureKeyboard()
{
    // This check is separate from the chain below, so Escape also reaches the Escape branch there
    // and stops or restarts the train after BackToMenu is called.
    if (Input.GetKeyDown(KeyCode.Escape))
    {
        BackToMenu();
    }

    // Space brakes and releases as the Breaks button does
    if (Input.GetKeyDown("space"))
        {
            Breaks();
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Train.SplineCurvy.Speed != 0.0f)
            {
                StopTrain();
            }
            else
            {
                StartTrain();
            }
        }

        else if (Input.GetKeyDown("1"))
        {
        }
        else if (Input.GetKeyDown("2"))
        {
        }
        else if (Input.GetKeyDown(KeyCode.M))
        {           
                BackToMenu();
        }

        else if (Input.GetKeyDown("3"))
        {

        }
        else if (Input.GetKeyDown(KeyCode.LeftControl))
        {         
         
                PlayHorn();           
        }

        else if (Input.GetKeyDown(KeyCode.RightControl))
        {        
         
                PlayHorn();         
        }

        else if (Input.GetKeyDown("a"))
            {
            // Two steps per key press, then the slider is synced to the resulting speed so the
            // slider ramp does not undo the change.
            Train.GoSlower();
            Train.GoSlower();
            SpeedSlider.value = Train.SplineCurvy.Speed;
        }
        else if (Input.GetKeyDown("d"))
        {
            Train.GoFaster();
            Train.GoFaster();
            SpeedSlider.value = Train.SplineCurvy.Speed;
        }

        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            ChangeEngine();
        }
        else if (Input.GetKeyDown("w"))
        {
            ChangeEngine();
        }
        else if (Input.GetKeyDown("s"))
        {
            ChangeEngine();
        }
        else if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            ChangeEngine();
        }

        else if (Input.GetKeyDown("b"))
        {
            PlayBell();
        }
        else if (Input.GetKeyDown("c"))
        {
            ChangeCars();
        }
    }

       /// <summary>
       /// Waits between 0.2 and 0.6 seconds, then makes one GoFaster step. The delay is speed
       /// divided by target: speed 10 toward 40 gives 0.25 seconds, speed 30 toward 40 gives 0.75
       /// clamped to 0.6, and speed 5 toward 40 gives 0.125 raised to 0.2. So the steps come faster
       /// far from the target and slower near it.
       /// </summary>
       IEnumerator SliderFaster()
    {
        Waiting = true;
        float Cycle = Train.SplineCurvy.Speed / SpeedSlider.value;

        // A ratio beyond plus or minus 0.6, including the infinity from a target of 0, becomes
        // 0.6. Negative ratios, from targets on the other side of 0, then rise to 0.2.
        if (Cycle > 0.6 || Cycle < -0.6)
        {
            Cycle = 0.6f;
        }

        if (Cycle < 0.2f)
        {
            Cycle = 0.2f;
        }
        
        yield return new WaitForSeconds(Cycle);
        Train.GoFaster();
        Waiting = false;
    }

    /// <summary>
    /// Works like SliderFaster with a floor of 0.25 seconds, except that with the brakes on the
    /// delay is fixed at 0.1 seconds for engines with FastBreaking and 0.2 seconds otherwise.
    /// Braking sets the target to 0, so the division gives an infinite ratio, which the brake
    /// branch then overrides.
    /// </summary>
    IEnumerator SliderSlower()
    {
        Waiting = true;
        float Cycle = Train.SplineCurvy.Speed / SpeedSlider.value;
        if (Cycle > 0.6f || Cycle < -0.6f)
        { 
            Cycle = 0.6f;
        }
        if (Cycle < 0.25f)
        {
            Cycle = 0.25f;
        }

        if (BreaksOn)
        {

            if (Train.TrainInformation.TrainInformation[Train.SelectedEngine].FastBreaking)
            {
                Cycle = 0.1f;
            }
            else
            {
                Cycle = 0.2f;
            }
        }

        yield return new WaitForSeconds(Cycle);
        Train.GoSlower();
        Waiting = false;
    }

    //Change back to main menu
    public void BackToMenu()
    {        
        LoadingObject.SetActive(true);
        MyCanvas.SetActive(false);
        MyCanvasNew.SetActive(false);
        Train.BackToMenu();
    }


    //Function for playing the train horn
    public void PlayHorn()
    {
        Train.PlayHorn();
    }


    //Function for playing the train bell
    public void PlayBell()
    {
        Train.PlayBell();
    }



    //Changes the engine
    public void ChangeEngine()
    {
        if (Train.Subway)
        {
            Train.HideCabs();
            Train.StationCamera1.gameObject.SetActive(false);
            Train.FrontCamera.gameObject.SetActive(false);
            if(Application.loadedLevelName == "Subway")
            {
                Train.ChangeEnginesSubway();
                Train.TrainCameraIndex = 0;
                ChangeCamera();
            }
            else {
                Train.ChangeEngines();
                Train.TrainCameraIndex = 0;
                ChangeCamera();
            }
            
        }
        else
        {
            Train.ChangeEngines();
            Train.TrainCameraIndex = 6;
            ChangeCamera();
        }

        // At night the lights tagged TrainLight are switched on again after the engine change.
        if (RenderSettings.skybox == nightMaterial)
        {
            TurnOnLights();
        }

    }

    /// <summary>
    /// Remembers the slider target, then starts the train's slow-down coroutine when moving forward
    /// or its speed-up coroutine when reversing, so both directions come to rest. At speed 0 only
    /// the target is saved.
    /// </summary>
    public void StopTrain()
    {
        if (BreakesAdjusted == true)
        {
            return;
        }
        // Truncated to int, as in Breaks.
        StopSpeed = (int)SpeedSlider.value;
        BreakesAdjusted = true;
        if (Train.SplineCurvy.Speed > 0.0f)
        {
            StartCoroutine(Train.SlowerWait());
        }
        else if (Train.SplineCurvy.Speed < 0.0f)
        {
            StartCoroutine(Train.FasterWait());
        }

        BreakesAdjusted = false;
    }

    /// <summary>
    /// Brings the train from rest back up to StopSpeed: a positive one forward and a negative one in
    /// reverse. At 0 neither branch runs.
    /// </summary>
    public void StartTrain()
    {
        if (BreakesAdjusted == true)
        {
            return;
        }
        BreakesAdjusted = true;
        if (StopSpeed > 0)
        {
            // The saved speed is passed to the train's coroutine, so it starts toward that target
            // rather than the current slider value.
            StartCoroutine(Train.FasterWait(StopSpeed));
        }
        else if (StopSpeed < 0)
        {
            StartCoroutine(Train.SlowerWait(StopSpeed));
        }
        
        BreakesAdjusted = false;
    }


    /// <summary>
    /// In slider mode, braking only moves the slider target: a moving train saves the target, sets
    /// BreaksOn and sets the target to 0, and Update then ramps down with the brake delays. At
    /// rest, the saved target is restored and Update ramps back up. In button mode the train's own
    /// stop and start are called directly.
    /// </summary>
    public void Breaks()
    {   
        if (SpeedSlider.gameObject.activeInHierarchy)
        {
            if (Train.SplineCurvy.Speed != 0.0f)
            {
                StopSpeed = (int)SpeedSlider.value; 
                BreaksOn = true;
                SpeedSlider.value = 0;
                Train.MySoundManager[Train.SelectedEngine].PlayBreaks();
            }

            else
            {
                SpeedSlider.value = StopSpeed;
                BreaksOn = false;
              
            }                        
        }
        else
        {
            if (Train.SplineCurvy.Speed != 0.0f)
            {
                Train.MySoundManager[Train.SelectedEngine].PlayBreaks();
                Train.StopTrain();
            }
            else
            {
                Train.StartTrain();    
            }          
        }
    }



    //Changes The Train Cars
    public void ChangeCars()
    {
        Train.ChangeCars();
    }

    /// <summary>
    /// Sets the index to 0 and turns off the inside-cab view; the label update is skipped when
    /// CameraText or the language manager is missing.
    /// </summary>
    public void ResetCamera()
    {
        Train.TrainCameraIndex = 0;
        if (CameraText != null)
        {
            if (thisLanguageManager != null)
            {
                CameraText.text = thisLanguageManager.GetTextValue("MobileGUI.Outside");
            }
        }
        Train.ToggleInsiteCabView(false);

        Train.TrainCameraIndex = 0;
    }



    //Changes the camera view
    public void ChangeCamera()
    {
        // In the subway, only index 0, 4 or 6, or 1 on cars 31, 32 or 2, is kept; any other index
        // is advanced. For example, index 2 becomes 3 and then 4, which shows the front view.
        if ((Train.TrainCameraIndex != 4) && (Train.TrainCameraIndex != 0) && (Train.TrainCameraIndex != 6))
        {

            if (!((Train.TrainCameraIndex == 1) && ((Train.CarIndex == 31) || (Train.CarIndex == 32) || (Train.CarIndex == 2))))
            {
                if (Train.Subway)
                {
                    do
                    {
                        Train.TrainCameraIndex += 1;
                        if (Train.TrainCameraIndex > 6)
                        {
                            Train.TrainCameraIndex = 0;
                        }

                    } while ((Train.TrainCameraIndex != 4) && (Train.TrainCameraIndex != 0) && (Train.TrainCameraIndex != 6) && !((Train.TrainCameraIndex == 1) && ((Train.CarIndex == 31) || (Train.CarIndex == 32 || (Train.CarIndex == 2)))));
                }
            }
        }


        // In the scene "KidsScene", index 0, 2 or 5 is pushed up by one (0 to 1, 2 to 3, 5 to 6);
        // in "City", index 5 becomes 6. After these checks the top view never shows in either
        // scene.
        if (Train.TrainCameraIndex == 0 || Train.TrainCameraIndex == 2 || Train.TrainCameraIndex == 5) {
            if (Application.loadedLevelName == "KidsScene") {
                Train.TrainCameraIndex += 1;
            }
        }

        if (Application.loadedLevelName == "City" && Train.TrainCameraIndex == 5 ) {
            Train.TrainCameraIndex += 1;
        }
        //InSite
        if (Train.TrainCameraIndex == 0)
        {
            CameraText.text = thisLanguageManager.GetTextValue("MobileGUI.Inside");
            Train.ToggleInsiteCabView(true);
            Train.TrainCameraIndex = Train.TrainCameraIndex + 1;
        }
        //Coach
        else if (Train.TrainCameraIndex == 1)
        {
            // The coach view is offered only for the car indices listed here. Any other car skips
            // ahead to the rear view and leaves the index at 3.
            if (Train.CarIndex == 2 ||  Train.CarIndex == 0 || Train.CarIndex == 3 || Train.CarIndex == 4 || Train.CarIndex == 6 || Train.CarIndex == 4 || Train.CarIndex == 7 || Train.CarIndex == 18 || Train.CarIndex == 5 || Train.CarIndex == 22 || Train.CarIndex == 23 || Train.CarIndex == 29 || Train.CarIndex == 31 || Train.CarIndex == 32 || Train.CarIndex == 34 || Train.CarIndex == 35 || Train.CarIndex == 36 || Train.CarIndex == 37 || Train.CarIndex == 39)
            {
                CameraText.text = thisLanguageManager.GetTextValue("MobileGUI.CoachView");
                // Cars 4, 23 and 29 appear in both lists; this first test matches them, so they
                // get ToggleCoachCabView(false).
                if (Train.CarIndex == 0 || Train.CarIndex == 3 || Train.CarIndex == 4 || Train.CarIndex == 4 || Train.CarIndex == 6 || Train.CarIndex == 22 || Train.CarIndex == 23 || Train.CarIndex == 29)
                {
                    Train.ToggleCoachCabView(false);
                }
                else if (Train.CarIndex == 2 || Train.CarIndex == 4 || Train.CarIndex == 7 || Train.CarIndex == 18 || Train.CarIndex == 5 || Train.CarIndex == 23 || Train.CarIndex == 29 || Train.CarIndex == 31 || Train.CarIndex == 32 || Train.CarIndex == 34 || Train.CarIndex == 35 || Train.CarIndex == 36 || Train.CarIndex == 37 || Train.CarIndex == 39)
                {
                    // For car 39 with CameraWagonSantaFe inactive, the method returns without
                    // advancing the index, so the next call handles index 1 again.
                    if (Train.CarIndex == 39)
                    {
                        if (Train.CameraWagonSantaFe.gameObject.activeInHierarchy)
                        {
                            Train.ToggleCoachCabView2();
                        }
                        else
                        {
                            Train.ToggleCoachCabView(true);
                            return;
                        }
                    }
                    else
                    {
                        Train.ToggleCoachCabView(true);
                    }
                }
                Train.TrainCameraIndex = Train.TrainCameraIndex + 1;
            }
            else
            {
                // Skips straight to the rear view: the index becomes 2, the rear view is shown,
                // and then the index becomes 3, as the rear branch would leave it.
                Train.TrainCameraIndex++;
                CameraText.text = thisLanguageManager.GetTextValue("MobileGUI.Rear"); 
                Train.ToggleRearView();
                Train.TrainCameraIndex = Train.TrainCameraIndex + 1;
            }
        }
        //Rear
        else if (Train.TrainCameraIndex == 2)
        {
            CameraText.text = thisLanguageManager.GetTextValue("MobileGUI.Rear"); 
            Train.ToggleRearView();
            Train.TrainCameraIndex = Train.TrainCameraIndex + 1;
        }
        //Ground
        else if (Train.TrainCameraIndex == 3)
        {
            CameraText.text = thisLanguageManager.GetTextValue("MobileGUI.Ground"); 
            Train.ToggleGroundView(); 
            Train.TrainCameraIndex = Train.TrainCameraIndex + 1;
        }
        //Front
        else if (Train.TrainCameraIndex == 4)
        {
            CameraText.text = thisLanguageManager.GetTextValue("MobileGUI.FrontCamera"); 
            Train.FrontCameraView();
            Train.TrainCameraIndex = Train.TrainCameraIndex + 1;
        }
      
        //Top
        else if (Train.TrainCameraIndex == 5)
        {
                CameraText.text = thisLanguageManager.GetTextValue("MobileGUI.TopCamera"); 
                Train.TopCameraView();
                Train.TrainCameraIndex = Train.TrainCameraIndex + 1;
        }

        //Back to outside
        else if(Train.TrainCameraIndex == 6)
        {
            // In the subway the outside view is replaced by the station camera.
            if (Train.Subway)
            {
                Train.HideCabs();
                CameraText.text = thisLanguageManager.GetTextValue("MobileGUI.StationCamera"); 
                Train.StationCamera1.gameObject.SetActive(true);
                Train.TrainCameraIndex = 0;
            }
            else
            {
                CameraText.text = thisLanguageManager.GetTextValue("MobileGUI.Outside"); 
                Train.ToggleInsiteCabView(false);
                Train.TrainCameraIndex = 0;
            }
        }
    }


    
    /// <summary>
    /// Cycles through four states, read from the skybox and the WeatherText label: clear day, then
    /// rainy day, then night, then rainy night, then back to clear day. Each state sets its
    /// achievement flag. The order of the calls matters because Day picks its skybox from whether
    /// rain is already active. Day runs before RainOn, so from a clear day it picks the rain
    /// skybox; in the last branch it runs before RainOff, so from rainy night it picks the clear
    /// day skybox. Nothing changes while in the subway.
    /// </summary>
    public void ToggleWeather()
    {


        if (!Train.Subway)
        {      

            // Clear day: the day skybox with the Day label.
            if ((RenderSettings.skybox == dayMaterial) && (WeatherText.text == thisLanguageManager.GetTextValue("MobileGUI.Day")))
            {
                Debug.Log("RainOn 1");

                Day();

                AchievementStatus.DayRain = true;
                RainOn();             
        }       
        else if ((WeatherText.text == thisLanguageManager.GetTextValue("MobileGUI.Rain")) && (RenderSettings.skybox != nightMaterial) )
        {
                Debug.Log("RainOff 1");

                Night();

                AchievementStatus.Night = true;
                RainOff();     
        }
        else if ((RenderSettings.skybox == nightMaterial) && (WeatherText.text != thisLanguageManager.GetTextValue("MobileGUI.Rain")))
        {
                Debug.Log("RainOn 2");

                Night();

                AchievementStatus.NightRain = true;
                RainOn();             
        }

        else
        {
                Debug.Log("RainOff 2");

                AchievementStatus.Day = true;
                Day();

                RainOff();           
        }
        }

    }

    /// <summary>
    /// Enables rain, the rain props and the wipers, labels the weather as rain, and saves "Rain" as
    /// "True". Called after Day or Night, so the Rain label replaces theirs.
    /// </summary>
    void RainOn()
    {
            Rain.gameObject.SetActive(true);
            WeatherText.text = thisLanguageManager.GetTextValue("MobileGUI.Rain"); 

            foreach (GameObject Go in RainObjects)
            {
                Go.SetActive(true);
            }

            foreach (GameObject Go in Wipers)
            {
                Go.SetActive(true);
            }

            PlayerPrefs.SetString("Rain", "True");   
    }

    /// <summary>
    /// Disables rain, its props and the wipers, and saves "Rain" as "False"; the weather label is
    /// left as Day or Night set it.
    /// </summary>
    void RainOff()
    {
                Rain.gameObject.SetActive(false);
                PlayerPrefs.SetString("Rain", "False");
                foreach (GameObject Go in RainObjects)
                {
                    Go.SetActive(false);
                }

                foreach (GameObject Go in Wipers)
                {
                    Go.SetActive(false);
                }
    }

    /// <summary>
    /// Turns on the game objects of the spotlights, skipping empty entries in the array.
    /// </summary>
    public void SpotLightsOn()
    {
        foreach (Light alight in SpotLights)
        {
            if (alight != null)
            {
                alight.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Switches the skybox to night and sets night fog color with a fog end distance of 100. Fog is
    /// not turned on or off here. The sun goes off, the spotlights and night water go on, day water
    /// goes off, the label is set to Night, "Night" is saved as "True", and every active
    /// TrainLight-tagged light is enabled.
    /// </summary>
    void Night()
    {
        RenderSettings.skybox = nightMaterial;
        RenderSettings.fogColor = FogNightColor;
        RenderSettings.fogEndDistance = 100f;
        if (SunLight != null)
        {
            SunLight.SetActive(false);
        }

        SpotLightsOn();

        foreach (GameObject go in NightTimeWater)
        {
            go.GetComponent<Renderer>().enabled = true;
        }

        foreach (GameObject go in DayTimeWater)
        {
            go.GetComponent<Renderer>().enabled = false;
        }

        WeatherText.text = thisLanguageManager.GetTextValue("MobileGUI.Night"); 

        //PlayerPrefs Realtime remembering
        PlayerPrefs.SetString("Night", "True");

        GameObject[] TrainLights = GameObject.FindGameObjectsWithTag("TrainLight");

        foreach (GameObject Light in TrainLights)
        {
            Light.GetComponent<UnityEngine.Light>().enabled = true;
        }
    }

   

    /// <summary>
    /// The opposite of Night for the sun, spotlights, water, label and train lights. The skybox
    /// depends on rain: with rain already active it shows the clear day sky with fog off; otherwise
    /// it shows the rain skybox with day fog ending at 300.
    /// </summary>
    void Day()
    {

        if (Rain.gameObject.activeInHierarchy)
        {
            RenderSettings.skybox = dayMaterial;    
            RenderSettings.fog = false;
        }

        else
        {
          
            RenderSettings.skybox = rainMaterial;    
            RenderSettings.fog = true;
            RenderSettings.fogColor = FogDayColor;
            RenderSettings.fogEndDistance = 300f;

        }

        if (SunLight != null)
        {
            SunLight.SetActive(true);
        }

        foreach (Light alight in SpotLights)
        {
            if (alight != null)
            {
                alight.gameObject.SetActive(false);
            }
        }

        foreach (GameObject go in NightTimeWater)
        {
            go.GetComponent<Renderer>().enabled = false;
        }

        foreach (GameObject go in DayTimeWater)
        {
            go.GetComponent<Renderer>().enabled = true;
        }

        //PlayerPrefs Realtime remembering

        PlayerPrefs.SetString("Night", "False");

        WeatherText.text = thisLanguageManager.GetTextValue("MobileGUI.Day");

        GameObject[] TrainLights = GameObject.FindGameObjectsWithTag("TrainLight");

        foreach (GameObject Light in TrainLights)
        {
            Light.GetComponent<UnityEngine.Light>().enabled = false;
        }
    }

    /// <summary>
    /// Clears IngoreGUIOff, counts itself as pending, and waits five seconds. The GUI hides only if
    /// no input arrived during the wait. Input at three seconds keeps the GUI, the count drops back
    /// to 0, and Update starts a new five-second round on the next frame.
    /// </summary>
    public IEnumerator TurnGUIOff()
    {
        
        if (GUIOn)
        {
            IngoreGUIOff = false;
            GUIOffCount++;
            yield return new WaitForSeconds(5);  
            if (IngoreGUIOff == false)
            {
                GUIOn = false;
            }
            GUIOffCount--;
        }
    }

    /// <summary>
    /// Flips each light component on objects tagged TrainLight, so lights that were on go off and
    /// lights that were off come on.
    /// </summary>
    public void ToggleLights()
    {
        LightsText.text = thisLanguageManager.GetTextValue("MobileGUI.Lights"); 


         GameObject[] TrainLights = GameObject.FindGameObjectsWithTag("TrainLight");

         foreach (GameObject lite in TrainLights)
         {
            lite.GetComponent<Light>().enabled = !lite.GetComponent<Light>().enabled;
         }

    }

    /// <summary>
    /// Like ToggleLights, but always turns the lights on; ChangeEngine calls it at night.
    /// </summary>
    public void TurnOnLights()
    {
        LightsText.text = thisLanguageManager.GetTextValue("MobileGUI.Lights");

        GameObject[] TrainLights = GameObject.FindGameObjectsWithTag("TrainLight");

        foreach (GameObject lite in TrainLights)
        {
            lite.GetComponent<Light>().enabled = true;
        }

    }

    /// <summary>
    /// Sets only the skybox to the day material, without touching fog, lights, water or labels.
    /// </summary>
    public void Main()
    {
        RenderSettings.skybox = dayMaterial;
    }
}
