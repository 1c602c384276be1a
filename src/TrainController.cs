/*
 * Drives one train along a spline in a Unity scene. It steps the engine's speed in 0.5 increments
 * and copies that speed to the tender and carts, keeps the carts at fixed gaps behind their
 * leaders, and swaps which engine, tender, car set and camera is visible. Start reads PlayerPrefs
 * and the scene name and then calls ChangeEngines, which advances SelectedEngine, picks a tender,
 * presets CarIndex and calls ChangeCars; ChangeCars advances CarIndex again before showing one car
 * set. HideCabs resets every view before a view method turns one on. Score, DistanceTraveled and
 * Crashes are static, so both trains share them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.Analytics;

[System.Serializable]
[AddComponentMenu("Splines/Spline Controller")]
public class TrainController : MonoBehaviour
{

    /// <summary>
    /// Filled by FindStationTriggers from the objects tagged StationSpawnTrigger. SpawnPassenger
    /// measures the straight-line distance from this train's own transform to each of them.
    /// </summary>
    public GameObject[] StationTriggers;
    /// <summary>
    /// Static, so both trains add to and read a single value. Start reloads it from PlayerPrefs,
    /// FixedUpdate grows it with speed, and each instance adds one point the first time it wraps
    /// past the last engine or the last car set.
    /// </summary>
    public static float Score = 0;
    /// <summary>
    /// Walker of the engine itself. Its Speed is the master value that GoFaster and GoSlower copy
    /// to TenderController and to every cart, and its Distance is the reference that the tender or
    /// the first cart is spaced from.
    /// </summary>
    public SplineWalkerDistance SplineCurvy;
    public Camera[] TrainCameras;
    public int TrainCameraIndex = 0;
    public Transform SubwayStart, SubwayExit;
    /// <summary>
    /// BottomSteam is switched on and off only by RegulateBottomSteam, from the current speed and
    /// the engine's Steam flag.
    /// </summary>
    public Transform BottomSteam, Rain;
    /// <summary>
    /// Followers behind the engine or tender. CartSpacer reads indexes 0 to 5 without a length
    /// check, so at least six entries are needed, and it reads 6 and 7 only when CartTransforms is
    /// long enough.
    /// </summary>
    public SplineWalkerDistance[] Carts;
    public Transform[] CartTransforms;
    /// <summary>
    /// Walker of whichever tender object ChangeEngines activates. While GetTenderActive is true it
    /// is kept 8.65 units behind SplineCurvy, and cart 0 follows it instead of the engine.
    /// </summary>
    public SplineWalkerDistance TenderController;
    public Transform TenderTransform;
    /// <summary>
    /// One object per engine number. SelectedEngine, the named constants below,
    /// TrainInformation.TrainInformation and MySoundManager all use that same number as an index.
    /// ChangeEngines hides indexes 0 to 59 by literal, so the array must hold at least 60 entries.
    /// </summary>
    public Transform[] Engines;
    /// <summary>
    /// Each car array is a set that ChangeCars shows or hides as a whole. IsPassengerTrain reads
    /// element 0 of the freight-type sets without a length check, so those sets must not be empty.
    /// </summary>
    public Transform[] RussianCoachesBlue, RussianCoachesGreen, RussianCoachesYellow, RussianCoachesRed, RussianCoachesIndian;
    public Transform[] Crane;
    public Transform[] WagonGreen, WagonYellow, WagonBlue, AmtrakCoaches, TubeStock1973, PathPA5;
    public Transform[] UnionPacificBoxCars, CPRailBoxCars, AutoRackCars, TreeRackCars, OilCars, FlatCars, OreCars, TGVCars, BoxCarsRed, WhiteTankCars, FlatBedTractors;
    public Transform EmdF9B;
    public Transform EmdF9BUP;
    public Transform[] PendolinoCoaches;
    public Transform[] Subways;
    public Transform[] FreightCars;
    public Transform[] FreightCarsBNSF;
    public Transform[] ThomasCoaches;
    public Transform[] KidsCrane;
    public Transform[] RegioPanther;
    public Transform[] X72500;
    public Transform[] X73500;
    public Transform[] Metrovagonmash;
    public Transform[] CTA5000;
    public Transform[] BombardierTalent;
    public Transform[] ICC225;
    public Transform[] AcelaExpress;
    public Transform[] SP4449Cars;
    public Transform[] CSXCars;
    public Transform[] SantaFeCars;
    public Transform[] DoubleStackCars;
    public Transform[] DoubleStackCarsRandom;
    public Transform[] FreightMix2;
    public Transform[] GrainCarMix1;

    /// <summary>
    /// Tender and B-unit objects. ChangeEngines turns them all off and then turns at most one back
    /// on, and GetTenderActive reports whether any of them is active.
    /// </summary>
    public Transform Tender;
    public Transform TenderGreen, TenderMalard, TenderNYCHudson, TenderChallenger, TenderBaldwin, TenderNorthern, ToyTenderBlue, ToyTenderRed, ToyTenderGreen, TenderJClass484, TenderMogul, TenderSP4449;
    public Transform TE7Body;
    /// <summary>
    /// Default chase view. HideCabs turns it back on outside the Subway scene, and every cab,
    /// coach, rear, ground, top and front view turns it off again.
    /// </summary>
    public Camera CameraMain;
    public Camera CameraMalard;
    public Transform CabMalard, HoodMalard;
    public Camera CameraDash9;
    public Transform CabDash9, HoodDash9;
    public Camera CameraTEP70;
    /// <summary>
    /// Cameras for each engine cab and each wagon. In the cab views a camera is paired with a cab
    /// interior to show and, for many engines, an exterior hood or body that stays hidden while the
    /// player is inside.
    /// </summary>
    public Camera CameraTE7, CameraC36, CameraHudsonNY, CameraEP1, CameraGE70, Camera060, Camera460, CameraPrussianT18, CameraRear, CameraWagonGreen, CameraWagonYellow, CameraWagonMetro, CameraWagonBlue, CameraWagonCTA, CameraWagonBombardierTalent, CameraWagonICC225, CameraWagonAcela, CameraWagonSP4449, CameraWagonR160, CameraWagonSantaFe, CameraWagonSantaFe2, Camera484, CameraSteamJ464, CameraX72500, CameraX73500, CameraWDP4, CameraWAP7, CameraBombardierTalent, CameraICC225, CameraAcela, CameraSP4449, CameraGEAC4400CW, CameraSantaFeE1, CameraBRClass66, CameraST44700;
    public Transform CabST44700;
    public Camera CameraF9;
    public Transform CabF9, CabF9UP;

    public Camera CameraRegioPanter;
    public Transform CabRegioPanter;
    public Transform RegioPanterHood;

    public Camera CameraP42;
    public Transform CabP42, HoodP42;

    public Camera CameraES44DC;
    public Transform CabES44DC, HoodES44DC;

    public Camera CameraALCOC420;
    public Transform CabALCOC420, HoodALCOC420;

    public Camera CameraSD7;
    public Transform CabSD7;

    public Camera CameraTGM3;
    public Camera Camera1995TubeStock;

    public Camera CameraR160;
    public Transform CabR160, TrainR160;

    public Camera CameraPathPA5;
    public Transform CabPathPA5, HoodPathPA5;

    public Camera CameraCHS4;
    public Transform CabCHS4, CHS4Hood;

    public Camera Camera390;
    public Transform Cab390, Hood390;

    public Camera CameraALCORSC3;
    public Transform CabALCORSC3;

    public Camera CameraSD70;
    public Transform CabSD70, HoodSD70;

    public Camera CameraGP30;
    public Transform CabGP30, CabGP30Train;


    public Camera CameraGP9;
    public Transform CabGP9, CabGP9Train;

    public Camera CameraGP38;
    public Transform CabGP38, HoodGP38;

    public Camera CameraSD40;
    public Transform CabSD40, CabSD40Train;

    public Camera CameraSteam444;

    public Transform CabGG1, HoodGG1;
    public Camera CameraGG1;

    public Camera CameraMetrovagonmash;

    public Camera CameraCTA;
    public Camera CameraChallenger;
    public Transform CabChallenger;
    public Camera CameraFlyingScotsman;
    public Transform CabFlyingScotsman, HoodFlyingScotsman;
    public Camera CameraTGV;
    public Transform CabTGV;
    public Camera CameraMogul;
    /// <summary>
    /// Optional. Every use checks it for null before switching it off or changing its clip plane.
    /// </summary>
    public Camera StationCamera1;
    public Camera GroundCamera;
    public Camera FrontCamera, TopCamera;
    public Camera CameraCoachPoland;
    public Transform CabCoachPoland;
    public Transform CabCoachModern;
    /// <summary>
    /// Records for each engine, indexed by SelectedEngine. They supply CurvyTopSpeed and the Steam
    /// flag, and this class sets their Inside, Driven and LoopCompleted markers.
    /// </summary>
    public TrainInfo TrainInformation;

    public Camera CameraE2Class;

    public int TotalPoints = 0;
    public bool IsOppositeTrain = false; //used for 2 player mode

    /// <summary>
    /// Objects with legacy Animation components for rods and wheels. The start, stop and speed
    /// methods call GetComponent&lt;Animation&gt;() on each one with no null check, so each object
    /// needs that component.
    /// </summary>
    public GameObject[] TrainAnimations;
    /// <summary>
    /// HideCabs disables every active descendant of CabTextures and every active leaf descendant of
    /// AllCabs. Both root objects stay enabled.
    /// </summary>
    public Transform CabTextures;
    public Transform AllCabs;
    public AudioSource audioBreak;
    public AudioClip SteamHornSound, HornSound, SteamIdleSound;
    public AudioClip EMD1, EMD2, EMD3, EMD4, EMD5, EMD6;
    public AudioClip SteamTrainSound, BellSound;
    public AudioClip SubwayMedium, SubwayFast, SubwayBreak, SubwayIdle;
    public AudioClip SteamLow, SteamMedium, SteamFast, SteamVeryFast;

    /// <summary>
    /// Engine numbers that have names. They index Engines, TrainInformation and MySoundManager.
    /// Other engine numbers appear as plain literals throughout, so a search for an engine has to
    /// cover both forms.
    /// </summary>
    public const int TE7 = 14;
    public const int P42 = 16;
    public const int NYCHudsonS7J3442 = 17;
    public const int TrainOfTomorrow = 19;
    public const int SD7 = 22;
    public const int ES44DC = 23;
    public const int EMDF9 = 24;
    public const int MalardPeckett = 25;
    public const int ALCOC420 = 26;
    public const int TGV = 27;
    public const int ChallengerSteam = 28;
    public const int P3Peppercorn = 29;
    public const int BaldwinSteam1600 = 30;
    public const int NorthernSteam694 = 31;
    public const int GG1Electric = 39;
    public const int JinpengSteamJClass484 = 41;
    public const int EMD9176 = 42;
    public const int GP40MacA = 45;

    public const int SP4449 = 53;
    public const int GEAC4400CW = 54;
    public const int SantaFeE1 = 55;
    public const int BRClass66 = 56;
    public const int E2Class = 58;
    public const int GP9 = 59;

    /// <summary>
    /// Number of the car set that ChangeCars last showed, from 0 to 43. ChangeCars increments
    /// before choosing, so a caller that wants set N stores N-1. A preset above 43, such as 99,
    /// wraps to set 0.
    /// </summary>
    public int CarIndex = 9;
    /// <summary>
    /// Start sets this for the Subway scene. It keeps HideCabs and the way out of the cab from
    /// turning CameraMain back on, and it makes ChangeCars and ChangeEngines skip HideCabs unless
    /// the scene is City.
    /// </summary>
    public bool Subway = false;

    /// <summary>
    /// Start sets this to the TrainController on the object tagged Player. The opposite train
    /// copies its SelectedEngine in Update and reads its TrainInformation for the steam check.
    /// </summary>
    public TrainController OppositeEngine;

    public Transform ACLOS3Hood, SD7Hood;

    /// <summary>
    /// Only matters while the train is stopped. ToggleInterfaceButtons forces it to false whenever
    /// the speed is not zero, and SpawnPassenger requires it for the player train.
    /// </summary>
    public bool DoorOpen = false;
    public Sprite DoorOpenSprite;
    public Sprite DoorCloseSprite;
    public Button DoorOpenButton;
    public Button DoorOpenButtonOld;
    /// <summary>
    /// Static running total that FixedUpdate grows together with Score. It is saved and reloaded as
    /// an int, so fractions are lost between scenes.
    /// </summary>
    public static float DistanceTraveled;
    /// <summary>
    /// Static count that Start loads from PlayerPrefs and BackToMenu writes back.
    /// </summary>
    public static int Crashes=0 ;
    
    public static bool GotPassengerScore=false;

    //Achievements
    public static bool Crashed = false;

    /// <summary>
    /// One-time guards, so wrapping past the last engine or the last car set adds one point to
    /// Score per instance instead of one point per wrap.
    /// </summary>
    private bool EngineScoreEarned = false, CarScoreEarned = false;

    /// <summary>
    /// Unity applies serialized inspector values after the constructor runs, so these values are
    /// only defaults for the public SelectedEngine and CarIndex. StopSpeed is private, so it keeps
    /// 5, and calling StartTrain before any StopTrain accelerates the train to 5.
    /// </summary>
    public TrainController()
    {
        SelectedEngine = 9;
        StopSpeed = 5;
        CarIndex = 9;
    }

    /// <summary>
    /// With useGUILayout off, Unity can skip the OnGUI layout pass for this component.
    /// </summary>
    public void Awake()
    {
        useGUILayout = false;
    }

    private Transform[] mTransforms;
    private int StopSpeed;


    private bool AboutEnabled;

    /// <summary>
    /// Index of the visible engine. ChangeEngines increments it before showing anything, so callers
    /// that want engine N first set N-1, as Start, ChangeEnginesSubway and the opposite-train sync
    /// in Update do.
    /// </summary>
    public int SelectedEngine = 9;

    /// <summary>
    /// When false, the speed limit is a flat ±40, and Start also rewrites every CurvyTopSpeed to 40
    /// for the player train. When true, GoFaster and GoSlower take the limit from the current
    /// engine's TrainInformation.
    /// </summary>
    bool RealSpeed = false;

    public bool InsideCab = false;

    /// <summary>
    /// When set, ChangeCars always ends on set 28, whatever the increment produced.
    /// </summary>
    public bool Shunting = false;

    /// <summary>
    /// Indexed by SelectedEngine, like Engines, so there must be an entry for every engine number
    /// that can be selected.
    /// </summary>
    public SoundManager[] MySoundManager;

    /// <summary>
    /// Runs the setup once per scene, in an order that later steps depend on: achievements, the
    /// stored start mode, the opposite-train cutoff, the engine choice, sound, the station lookup,
    /// the speed mode, scene specifics, camera ranges and finally the saved totals.
    /// </summary>
    public void Start()
    {
        // Achievement state has to be loaded before the isAchievementEarned checks just below.
        if (!AchievementStatus.Initiated)
        {
            AchievementStatus.InitiateAchievements();
        }
        // Train Master needs all ten per-scene achievements. Update awards those on later passes
        // over the start of the main spline.
        if (AchievementStatus.isAchievementEarned("More Toys") && AchievementStatus.isAchievementEarned("More Planes") && AchievementStatus.isAchievementEarned("More Tunnels") && AchievementStatus.isAchievementEarned("More India") && AchievementStatus.isAchievementEarned("More Mountains") && AchievementStatus.isAchievementEarned("More City") && AchievementStatus.isAchievementEarned("More Boats") && AchievementStatus.isAchievementEarned("More Farms") && AchievementStatus.isAchievementEarned("More Tea") && AchievementStatus.isAchievementEarned("More Sand"))
        {
            AchievementStatus.EarnAchievements("Train Master");
        }

        // StartStopped applies only to the player train. It zeroes the engine, tender and cart
        // speeds so the scene opens at rest, which also gives StopTrain and the animation code a
        // zero speed to begin from.
        if (PlayerPrefs.HasKey("StartStopped") && !IsOppositeTrain)
        {
            string StartStopped = PlayerPrefs.GetString("StartStopped");
            if (StartStopped == "True")
            {
                SplineCurvy.Speed = 0f;
                TenderController.Speed = 0f;
                foreach (SplineWalkerDistance Cart in Carts)
                {
                    Cart.Speed = 0f;
                }
            }
        }


        // Unless two-player mode was chosen, the opposite train deactivates itself and returns
        // here, so none of the setup below runs for it.
        if (PlayerPrefs.GetString("OppositeTrain") != "True" && IsOppositeTrain)
        {
            gameObject.SetActive(false);
            return;
        }

        if (!IsOppositeTrain)
        {
            Scene currentScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();
            // A StartLevel analytics event with the scene name is sent once for each Start of the
            // player train.
            Analytics.CustomEvent("StartLevel", new Dictionary<string, object>
                {
                    { "Scene", currentScene.name }
                });
        }

        // Night and Rain are reset at every scene start. Only the Subway branch below turns Night
        // back on.
        PlayerPrefs.SetString("Night", "False");
        PlayerPrefs.SetString("Rain", "False");
        PlayerPrefs.Save();
        // Only the first matching branch runs. In Shunting1, ChangeEngines advances 99 to 100,
        // which wraps to engine 0 whenever Engines has no index 100. ChangeCars then advances
        // CarIndex 27 to set 28.
        if (Application.loadedLevelName == "Shunting1")
        {
            SelectedEngine = 99;
            ChangeEngines();

            CarIndex = 27;
            ChangeCars();
        }
        else if (PlayerPrefs.HasKey("SelectedEngine"))
        {
            // ChangeEngines advances the stored value by one and applies its skip rules, so the
            // engine shown is the one after the stored index, or engine 0 once the stored index is
            // past the end.
            SelectedEngine = PlayerPrefs.GetInt("SelectedEngine");
            ChangeEngines();
        }
        else if (Application.loadedLevelName == "EnglishCountry")
        {
            // ChangeEngines increments 11, so EnglishCountry opens on engine 12 when no selection
            // is stored.
            SelectedEngine = 11;
            ChangeEngines();
        }

        PlayEngineSound();
        RealSpeed = false;

        FindStationTriggers();

        // Both trains point at the controller tagged Player. For the opposite train, this is the
        // engine it mirrors in Update.
        OppositeEngine = GameObject.FindGameObjectWithTag("Player").GetComponent<TrainController>();
        if (!IsOppositeTrain)
        {
            if (PlayerPrefs.HasKey("RealSpeed"))
            {
                if (PlayerPrefs.GetString("RealSpeed") == "True")
                {
                    RealSpeed = true;
                }

            }

            // Without real speed, every engine shares a top speed of 40, matching the fixed ±40
            // limit in GoFaster and GoSlower.
            if (!RealSpeed)
            {
                foreach (EngineInfo TI in TrainInformation.TrainInformation)
                {
                    TI.CurvyTopSpeed = 40f;
                }
            }
        }

        // This runs after any stored selection above, so KidsScene always ends on engine 32. That
        // engine's preset CarIndex of 23 is then advanced to set 24, which the KidsScene rule in
        // ChangeCars allows.
        if (Application.loadedLevelName == "KidsScene")
        {
            SelectedEngine = 31;
            ChangeEngines();
        }

        // The player starts inside the R160 cab with its exterior hidden and CameraMain off.
        // Subway stays true, so HideCabs will not turn CameraMain back on later.
        if (Application.loadedLevelName == "Subway")
        {
            Subway = true;

            PlayerPrefs.SetString("Night", "True");
            PlayerPrefs.Save();
            
            if (!IsOppositeTrain)
            {
                CameraMain.gameObject.SetActive(false);
                CameraR160.gameObject.SetActive(true);

                CabR160.gameObject.SetActive(true);
                TrainR160.gameObject.SetActive(false);
            }
        }
        else
        {
            Subway = false;
        }

        IncreaseViewDistance();

        // The totals are shared statics stored as ints, so each scene load resumes from the last
        // saved whole values. Both trains' Start reload them.
        if (PlayerPrefs.HasKey ("Score"))
        {
            Score = PlayerPrefs.GetInt("Score");
        }
        else
        {
            Score = 0;
        }

        if (PlayerPrefs.HasKey("Crashes"))
        {
            Crashes = PlayerPrefs.GetInt("Crashes");
        }
        else
        {
            Crashes = 0;
        }

        if (PlayerPrefs.HasKey("DistanceTraveled"))
        {
            DistanceTraveled = PlayerPrefs.GetInt("DistanceTraveled");
        }
        else
        {
            DistanceTraveled = 0f;
        }


    }

    /// <summary>
    /// Caches the tagged station objects at the time of the call. Triggers activated after this are
    /// not seen by SpawnPassenger until it is called again.
    /// </summary>
    public void FindStationTriggers()
    {
        StationTriggers = GameObject.FindGameObjectsWithTag("StationSpawnTrigger");
    }

    /// <summary>
    /// Returns at once while the public BreakesAdjusted flag is set. Otherwise it stores the
    /// current speed, truncated to an int, in StopSpeed for StartTrain and starts a coroutine that
    /// steps the speed toward 0 from whichever side it is on. For example, 12.7 is stored as 12,
    /// and a train already at 0 starts no coroutine.
    /// </summary>
    public void StopTrain()
    {
        if (BreakesAdjusted)
        {
            return;
        }

        StopSpeed = (int)SplineCurvy.Speed;

        BreakesAdjusted = true;


        if (!OppositeEngine)
        {
            MySoundManager[SelectedEngine].PlayBreaks();
        }

        Debug.Log("Stop Train");

        // Forward motion is braked by SlowerBreaksWait. Reverse motion is brought up toward 0 by
        // FasterWait with its default target of 0.
        if (SplineCurvy.Speed > 0)
        {
            StartCoroutine(SlowerBreaksWait());
        }
        else if (SplineCurvy.Speed < 0f)
        {
            StartCoroutine(FasterWait());
        }
        BreakesAdjusted = false;



    }

    /// <summary>
    /// Uses the StopSpeed recorded by StopTrain to pick a direction, and steps the speed back up to
    /// it from rest, forward for a positive one and in reverse for a negative one.
    /// </summary>
    public void StartTrain()
    {
        if (BreakesAdjusted)
        {
            return;
        }

        BreakesAdjusted = true;

        // A StopSpeed of 0, for example after stopping a train that was already at rest, starts
        // nothing.
        if (StopSpeed > 0)
        {
            StartCoroutine(FasterWait(StopSpeed));
        }
        else if (StopSpeed < 0)
        {
            StartCoroutine(SlowerWait(StopSpeed));
        }

        BreakesAdjusted = false;

    }

    /// <summary>
    /// Brakes a forward train by 0.5 every 0.2 s until the speed is no longer positive. From 20
    /// that takes 40 steps, about 8 s. A speed that is not a multiple of 0.5 ends just below 0: 1.2
    /// goes to 0.7, then 0.2, then -0.3. Each step goes through GoSlower, so the tender, carts,
    /// sound and steam follow.
    /// </summary>
    public IEnumerator SlowerBreaksWait()
    {

        while (SplineCurvy.Speed > 0)
        {
            yield return new WaitForSeconds(0.2f);
            GoSlower();
        }


    }

    /// <summary>
    /// Same as SlowerBreaksWait but with 0.25 s per step, down to the target (0 unless given). From
    /// 20 that is about 10 s.
    /// </summary>
    public IEnumerator SlowerWait(float target = 0)
    {

        // The wait comes before each step, so the first change lands 0.25 s after the call, and
        // the loop re-reads SplineCurvy.Speed each time, so other speed changes in between are
        // taken into account.
        while (SplineCurvy.Speed > target)
        {
            yield return new WaitForSeconds(0.25f);
            GoSlower();
        }


    }

    /// <summary>
    /// Raises speed by 0.5 every 0.25 s while it is below the target, so a reversing train comes to
    /// rest at 0, or a train at rest is brought up to a given target.
    /// </summary>
    public IEnumerator FasterWait(float target = 0)
    {

        // Loops while the speed is below target, so it can end up to 0.5 past the target. From 0
        // toward a StopSpeed of 12 it stops at exactly 12, but a speed of -0.3 rises to 0.2.
        while (SplineCurvy.Speed < target)
        {
            yield return new WaitForSeconds(0.25f);
            GoFaster();
        }


    }

    /// <summary>
    /// Update calls this every frame for the player train. Both door buttons are shown only for a
    /// passenger consist at exactly 0 speed and are hidden in every other case.
    /// </summary>
    public void ToggleInterfaceButtons()
    {
        if (!IsPassengerTrain())
        {
            DoorOpenButton.gameObject.SetActive(false);
            DoorOpenButtonOld.gameObject.SetActive(false);
            return;
        }

        if (SplineCurvy.Speed == 0)
        {
            DoorOpenButton.gameObject.SetActive(true);
            DoorOpenButtonOld.gameObject.SetActive(true);
        }
        else
        {
            // A moving train closes its doors and resets both buttons to the open icon, so the
            // next stop always starts with the doors shut.
            DoorOpen = false;
            DoorOpenButton.image.sprite = DoorOpenSprite;
            DoorOpenButtonOld.image.sprite = DoorOpenSprite;

            DoorOpenButton.gameObject.SetActive(false);
            DoorOpenButtonOld.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Flips DoorOpen and sets both buttons to the icon for the next action. Closed doors show
    /// DoorOpenSprite and open doors show DoorCloseSprite.
    /// </summary>
    public void ToggleDoorOpen()
    {
        DoorOpen = !DoorOpen;
        Debug.Log("Door Open: " + DoorOpen);
        if (!DoorOpen)
        {
            DoorOpenButton.image.sprite = DoorOpenSprite;
            DoorOpenButtonOld.image.sprite = DoorOpenSprite;
        }
        else
        {
            DoorOpenButton.image.sprite = DoorCloseSprite;
            DoorOpenButtonOld.image.sprite = DoorCloseSprite;
        }
    }

    /// <summary>
    /// Treats the consist as passenger unless element 0 of one of the freight-type sets is active
    /// in the hierarchy. A new freight set needs its own check here, or it will count as passenger
    /// and get door buttons.
    /// </summary>
    public bool IsPassengerTrain()
    {

        if (FreightCars[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (UnionPacificBoxCars[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (TreeRackCars[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (FlatCars[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (AutoRackCars[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (BoxCarsRed[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (FreightCars[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (WhiteTankCars[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (OilCars[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (FlatBedTractors[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (Crane[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (OreCars[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (FreightCarsBNSF[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (CPRailBoxCars[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (CSXCars[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (DoubleStackCars[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (DoubleStackCarsRandom[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (FreightMix2[0].gameObject.activeInHierarchy)
        {
            return false;
        }
        else if (GrainCarMix1[0].gameObject.activeInHierarchy)
        {
            return false;
        }

        return true;

    }

    /// <summary>
    /// Returns true when this train may load passengers. The player train must be at exactly 0
    /// speed, pulling a passenger consist, with DoorOpen set. The opposite train skips the speed
    /// and door checks. After that, any station trigger within StopDist gives true.
    /// </summary>
    public bool SpawnPassenger()
    {
        if (!IsOppositeTrain)
        {
            if (SplineCurvy.Speed != 0f)
            {
                return false;
            }
        }

        if (!IsPassengerTrain())
        {
            return false;
        }

        if (!DoorOpen && !IsOppositeTrain)
        {
            return false;
        }

        // The Subway counter goes up on each call that gets this far, whether or not a station
        // turns out to be within range.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Subway")
        {
            AchievementStatus.SubwayStationCount = AchievementStatus.SubwayStationCount + 1;
        }
        
        // The player train uses 80 units. The opposite train replaces this with a per-scene
        // distance below, and any scene not listed gets 5.
        float StopDist = 80f;


        if (IsOppositeTrain)
        {
            //Handle 2 Player Mode Passengers Here

            if (Application.loadedLevelName == "FarmLand")
            {
                StopDist = 5f;
            }
            else if (Application.loadedLevelName == "AirportRun")
            {
                StopDist = 10f;
            }
            else if (Application.loadedLevelName == "Subway")
            {
                StopDist = 4f;
            }
            else if (Application.loadedLevelName == "MountainTrail")
            {
                StopDist = 15f;
            }
            else if (Application.loadedLevelName == "EnglishCountry")
            {
                // With 0, the opposite train only matches a trigger at exactly its own position.
                StopDist = 0f;
            }
            else if (Application.loadedLevelName == "IndianScene")
            {
                StopDist = 30f;
            }
            else if (Application.loadedLevelName == "MountainTrail")
            {
                StopDist = 40f;
            }
            else
            {
                StopDist = 5f;
            }

        }

        // The first trigger within range ends the search. With StopDist 80, a trigger 79.9 units
        // away returns true and one at 80.1 is passed over. An empty trigger array returns false.
        if (StationTriggers.Length > 0)
        {
            foreach (GameObject Station in StationTriggers)
            {
                float StationDist = Vector3.Distance(transform.position, Station.transform.position);

                if (StationDist <= StopDist)
                {
                    return true;
                }

            }
        }

        return false;
    }

    public int GetSpeed()
    {
        // The cast truncates toward zero, so 12.9 gives 12 and -0.4 gives 0.
        return (int)SplineCurvy.Speed;
    }

    /// <summary>
    /// True when any tender or B-unit object is active in the hierarchy. CartSpacer uses this to
    /// decide whether cart 0 follows the tender or the engine, so a new tender object has to be
    /// listed here as well as in ChangeEngines.
    /// </summary>
    public bool GetTenderActive()
    {
        if (TenderNorthern.gameObject.activeInHierarchy)
        {
            return true;
        }
        else if (Tender.gameObject.activeInHierarchy)
        {
            return true;
        }
        else if (TenderGreen.gameObject.activeInHierarchy)
        {
            return true;
        }
        else if (TenderBaldwin.gameObject.activeInHierarchy)
        {
            return true;
        }
        else if (EmdF9B.gameObject.activeInHierarchy)
        {
            return true;
        }
        else if (TenderMalard.gameObject.activeInHierarchy)
        {
            return true;
        }
        else if (TenderNYCHudson.gameObject.activeInHierarchy)
        {
            return true;
        }
        else if (TenderChallenger.gameObject.activeInHierarchy)
        {
            return true;
        }
        else if (ToyTenderBlue.gameObject.activeInHierarchy)
        {
            return true;
        }
        else if (ToyTenderRed.gameObject.activeInHierarchy)
        {
            return true;
        }
        else if (TenderJClass484.gameObject.activeInHierarchy)
        {
            return true;
        }
        else if (ToyTenderGreen.gameObject.activeInHierarchy)
        {
            return true;
        }
        else if (EmdF9BUP.gameObject.activeInHierarchy)
        {
            return true;
        }
        else if (TenderMogul.gameObject.activeInHierarchy)
        {
            return true;
        }
        else
        {
            if (TenderSP4449.gameObject.activeInHierarchy)
            {
                return true;
            }
            
        }

        return false;
    }

    /// <summary>
    /// Halts wheel motion for the current engine. Animator engines are put on the clip for their
    /// direction with speed 0, and for the listed steam engines every legacy animation state gets
    /// speed 0.
    /// </summary>
    public void StopWheelAnimations()
    {
        if (SelectedEngine == SP4449)
        {
            Animator[] animatorComponents;

            animatorComponents = Engines[SP4449].gameObject.GetComponentsInChildren<Animator>();

            foreach (Animator animatorComponent in animatorComponents)
            {
                // Speed 0 counts as reverse here, so a stopped SP4449 holds gearReverse.
                if (SplineCurvy.Speed > 0)
                {
                    animatorComponent.Play("gear");
                    animatorComponent.speed = 0f;
                }
                else
                {
                    animatorComponent.Play("gearReverse");
                    animatorComponent.speed = 0f;
                }
            }
        }

        if (SelectedEngine == E2Class)
        {
            Animator[] animatorComponents;

            animatorComponents = Engines[E2Class].gameObject.GetComponentsInChildren<Animator>();

            foreach (Animator animatorComponent in animatorComponents)
            {
                if (SplineCurvy.Speed > 0)
                {
                    animatorComponent.Play("WheelsForward");
                    animatorComponent.speed = 0f;
                }
                else
                {
                    animatorComponent.Play("WheelsReverse");
                    animatorComponent.speed = 0f;
                }
            }
        }

        // These engine numbers animate through the legacy Animation components on TrainAnimations,
        // not through Animators under their engine object.
        if (SelectedEngine == 12 || SelectedEngine == NYCHudsonS7J3442 || SelectedEngine == 2 || SelectedEngine == BaldwinSteam1600 || SelectedEngine == 6 || SelectedEngine == MalardPeckett || SelectedEngine == ChallengerSteam || SelectedEngine == P3Peppercorn || SelectedEngine == NorthernSteam694 || SelectedEngine == JinpengSteamJClass484 || SelectedEngine == 46)
        {
            foreach (GameObject animate in TrainAnimations)
            {
                foreach (AnimationState state in animate.GetComponent<Animation>())
                {
                    state.speed = 0f;
                }
            }
        }


    }

    /// <summary>
    /// Update calls this every frame. SP4449 and E2Class Animators play a forward or reverse clip
    /// at the absolute speed divided by 5 and by 4. For example, -10 gives gearReverse at rate 2 on
    /// SP4449, and 8 gives WheelsForward at rate 2 on E2Class.
    /// </summary>
    public void AdjustAnimationSpeed()
    {
        if (SelectedEngine == SP4449)
        {
            Animator[] animatorComponents;

            animatorComponents = Engines[SP4449].gameObject.GetComponentsInChildren<Animator>();

            foreach (Animator animatorComponent in animatorComponents)
            {
                if (SplineCurvy.Speed > 0)
                {
                    animatorComponent.Play("gear");
                    animatorComponent.speed = SplineCurvy.Speed / 5;
                }
                else
                {
                    animatorComponent.Play("gearReverse");
                    animatorComponent.speed = (SplineCurvy.Speed * -1) / 5;
                }
            }
        }

        if (SelectedEngine == E2Class)
        {
            Animator[] animatorComponents;

            animatorComponents = Engines[E2Class].gameObject.GetComponentsInChildren<Animator>();

            foreach (Animator animatorComponent in animatorComponents)
            {
                if (SplineCurvy.Speed > 0)
                {
                    animatorComponent.Play("WheelsForward");
                    animatorComponent.speed = SplineCurvy.Speed / 4;
                }
                else
                {
                    animatorComponent.speed = (SplineCurvy.Speed * -1) / 4;
                    animatorComponent.Play("WheelsReverse");
                }
            }
        }

        // Legacy states take the signed speed, so reversing plays them backwards. The divisor is 3
        // for JinpengSteamJClass484, 2 for NorthernSteam694 and engine 46, and 1.4 otherwise, so a
        // speed of 14 gives 7 on the Northern and 10 on the default engines.
        if (SelectedEngine == 12 || SelectedEngine == NYCHudsonS7J3442 || SelectedEngine == 2 || SelectedEngine == BaldwinSteam1600 || SelectedEngine == 6 || SelectedEngine == MalardPeckett || SelectedEngine == ChallengerSteam || SelectedEngine == P3Peppercorn || SelectedEngine == NorthernSteam694 || SelectedEngine == JinpengSteamJClass484 || SelectedEngine == 46)
        {
            foreach (GameObject animate in TrainAnimations)
            {
                foreach (AnimationState state in animate.GetComponent<Animation>())
                {
                    if (SelectedEngine == JinpengSteamJClass484)
                    {
                        state.speed = SplineCurvy.Speed / 3;
                    }
                    else if (SelectedEngine == NorthernSteam694)
                    {
                        state.speed = SplineCurvy.Speed / 2;
                    }
                    else if (SelectedEngine == 46)
                    {
                        state.speed = SplineCurvy.Speed / 2;
                    }
                    else
                    {
                        state.speed = SplineCurvy.Speed / 1.4f;
                    }
                }
            }
        }


    }

    //Control Cart distance to Brake/Accel Train
    public void CartDistance(Transform t1, Transform t2, SplineWalkerDistance c, SplineWalkerDistance t, float max)
    {
        // Places follower c a fixed gap behind leader t by setting its spline Distance directly.
        // The gap is max - 0.15, so a max of 7.7 puts a cart 7.55 units behind the one ahead of
        // it.
        c.Distance = t.Distance - (max - 0.15f);
    }

    //Control Cart distance to Brake/Accel Train
    public void CartSpacer()
    {
        // Spacing is skipped while the engine is within the first 100 units of its spline. Beyond
        // that, each follower is snapped behind its leader from front to back, and the order
        // matters, because cart 1 is placed from the Distance just given to cart 0.
        if (SplineCurvy.Distance < 100f)
        {
            return;
        }

        float localmax = 0f;

        // With a tender, the tender sits 8.65 units behind the engine, and cart 0 sits behind the
        // tender by a gap that depends on the engine. NorthernSteam694 uses 11.5, a gap of 11.35,
        // and any engine not listed uses 4.1, a gap of 3.95.
        if (GetTenderActive())
        {
            localmax = 8.8f;
            CartDistance(this.transform, TenderTransform, TenderController, SplineCurvy, localmax);



            if (SelectedEngine == EMDF9)
            {
                localmax = 9.9f;
            }
            else if (SelectedEngine == EMD9176)
            {
                localmax = 9.9f;
            }
            else if (SelectedEngine == MalardPeckett)
            {
                localmax = 5.4f;
            }
            else if (SelectedEngine == 12)
            {
                localmax = 5.2f;
            }
            else if (SelectedEngine == NYCHudsonS7J3442)
            {
                localmax = 8.4f;
            }
            else if (SelectedEngine == ChallengerSteam)
            {
                localmax = 9.8f;
            }
            else if (SelectedEngine == BaldwinSteam1600)
            {
                localmax = 2f;
            }
            else if (SelectedEngine == NorthernSteam694)
            {
                localmax = 11.5f;
            }
            else if (SelectedEngine == 33)
            {
                localmax = 3.1f;
            }
            else if (SelectedEngine == 34)
            {
                localmax = 2.8f;
            }
            else if (SelectedEngine == 35)
            {
                localmax = 3.1f;
            }
            else if (SelectedEngine == JinpengSteamJClass484)
            {
                localmax = 8.2f;
            }
            else if (SelectedEngine == 46)
            {
                localmax = 1.5f;
            }
            else
            {

                localmax = 4.1f;

            }
            CartDistance(TenderTransform, CartTransforms[0], Carts[0], TenderController, localmax);
        }
        else
        {
            // Without a tender, cart 0 follows the engine directly, 8.65 units back.
            localmax = 8.8f;
            CartDistance(this.transform, CartTransforms[0], Carts[0], SplineCurvy, localmax);
        }

        // Engine 43 uses a shorter second coupling, 4.85 units instead of the 7.55 used by every
        // later pair.
        if (SelectedEngine == 43)
        {
            CartDistance(CartTransforms[0], CartTransforms[1], Carts[1], Carts[0], 5f);
        }
        else
        {
            CartDistance(CartTransforms[0], CartTransforms[1], Carts[1], Carts[0], 7.7f);
        }

        CartDistance(CartTransforms[1], CartTransforms[2], Carts[2], Carts[1], 7.7f);
        CartDistance(CartTransforms[2], CartTransforms[3], Carts[3], Carts[2], 7.7f);
        CartDistance(CartTransforms[3], CartTransforms[4], Carts[4], Carts[3], 7.7f);
        CartDistance(CartTransforms[4], CartTransforms[5], Carts[5], Carts[4], 7.7f);
        // Carts 6 and 7 are spaced only when CartTransforms has that many entries, so Carts must
        // be at least as long as CartTransforms.
        if (CartTransforms.Length > 6)
        {
            CartDistance(CartTransforms[5], CartTransforms[6], Carts[6], Carts[5], 7.7f);
        }
        if (CartTransforms.Length > 7)
        {
            CartDistance(CartTransforms[6], CartTransforms[7], Carts[7], Carts[6], 7.7f);
        }
    }

    /// <summary>
    /// Public flag that StopTrain and StartTrain check on entry. Each of them sets it and clears it
    /// again within the same call.
    /// </summary>
    public bool BreakesAdjusted = false;

    float LastSample = 0;

    /// <summary>
    /// Raises the speed by 0.5, copies it to the tender and every cart, then refreshes sound,
    /// animations and steam. The limit is 40, or the engine's CurvyTopSpeed when real speed is on.
    /// The check uses &lt;=, so at exactly 40 one more step gives 40.5, and later calls then do
    /// nothing.
    /// </summary>
    public void GoFaster()
    {
        float SpeedLimit = 40f;
        if (RealSpeed)
        {
            if (TrainInformation != null)
            {
                // Reads the top speed at SelectedEngine, so TrainInformation.TrainInformation
                // needs an entry at every engine index.
                SpeedLimit = TrainInformation.TrainInformation[SelectedEngine].CurvyTopSpeed;
            }
        }
        
        if (SplineCurvy.Speed <= SpeedLimit)
        {
            SplineCurvy.Speed = SplineCurvy.Speed + 0.5f;
            TenderController.Speed = SplineCurvy.Speed;
            foreach (SplineWalkerDistance Cart in Carts)
            {
                Cart.Speed = SplineCurvy.Speed;
            }
            PlayEngineSound();
            RegulateBottomSteam();
        }
    }


    public void GoSlower()
    {
        // One standard step of 0.5, used by SlowerBreaksWait and SlowerWait.
        GoSlower(0.5f);
    }

    /// <summary>
    /// Mirror of GoFaster with the limit negated. It lowers the speed by amount while the speed is
    /// at or above the negative limit, so reverse can go one step past it: -40 becomes -40.5 with
    /// the default amount.
    /// </summary>
    public void GoSlower(float amount)
    {
        float SpeedLimit = -40f;
        if (RealSpeed)
        {
            if (TrainInformation != null)
            {
                SpeedLimit = TrainInformation.TrainInformation[SelectedEngine].CurvyTopSpeed * -1;
            }
        }
        if (SplineCurvy.Speed >= SpeedLimit)
        {
            SplineCurvy.Speed = SplineCurvy.Speed - amount;
            TenderController.Speed = SplineCurvy.Speed;
            foreach (SplineWalkerDistance Cart in Carts)
            {
                Cart.Speed = SplineCurvy.Speed;
            }

            PlayEngineSound();
            RegulateBottomSteam();
        }
    }

    /// <summary>
    /// HideCabs clears every view and turns CameraMain on, and leaving the cab also unmuffles the
    /// engine sound. CameraMain is then turned off again, so only CameraRear remains.
    /// </summary>
    public void ToggleRearView()
    {
        if (StationCamera1 != null)
        {
            StationCamera1.gameObject.SetActive(false);
        }


        HideCabs();
        ToggleInsiteCabView(false);

        CameraRear.gameObject.SetActive(true);

        CameraMain.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same sequence as ToggleRearView, ending with only GroundCamera on.
    /// </summary>
    public void ToggleGroundView()
    {
        if (StationCamera1 != null)
        {
            StationCamera1.gameObject.SetActive(false);
        }

        HideCabs();
        ToggleInsiteCabView(false);

        GroundCamera.gameObject.SetActive(true);

        CameraMain.gameObject.SetActive(false);
    }

    /// <summary>
    /// Second wagon view. Only set 39 has one, where it swaps the first Santa Fe wagon camera for
    /// the second. CameraMain is turned off in every case.
    /// </summary>
    public void ToggleCoachCabView2()
    {
        HideCabs();

            //Santa Fe Special
            if (CarIndex == 39)
            {
                CameraWagonSantaFe.gameObject.SetActive(false);
            CameraWagonSantaFe2.gameObject.SetActive(true);
            }
        CameraMain.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns on the wagon camera for the car set currently shown, keyed by the same CarIndex that
    /// ChangeCars used, so 22 is WagonGreen and 39 is SantaFeCars. Any set without its own camera
    /// uses the generic coach camera with the old cab or, when Modern is true, the modern one.
    /// </summary>
    public void ToggleCoachCabView(bool Modern)
    {
        if (StationCamera1 != null)
        {
            StationCamera1.gameObject.SetActive(false);
        }

        HideCabs();

        if (CarIndex == 22)
        {
            CameraWagonGreen.gameObject.SetActive(true);
        }
        else if (CarIndex == 29)
        {
            CameraWagonBlue.gameObject.SetActive(true);
        }
        else if (CarIndex == 23)
        {
            CameraWagonYellow.gameObject.SetActive(true);
        }
        else if (CarIndex == 31)
        {
            CameraWagonMetro.gameObject.SetActive(true);
        }
        else if (CarIndex == 32)
        {
            CameraWagonCTA.gameObject.SetActive(true);
        }
        else if (CarIndex == 34)
        {
            CameraWagonBombardierTalent.gameObject.SetActive(true);
        }
        else if (CarIndex == 35)
        {
            CameraWagonICC225.gameObject.SetActive(true);
        }
        else if (CarIndex == 36)
        {
            CameraWagonAcela.gameObject.SetActive(true);
        }
        else if (CarIndex == 2)
        {
            CameraWagonR160.gameObject.SetActive(true);
        }
        else if (CarIndex == 37)
        {
            CameraWagonSP4449.gameObject.SetActive(true);
        }
        //Santa Fe Special
        else if (CarIndex == 39)
        {
            CameraWagonSantaFe.gameObject.SetActive(true);
        }
        else
        {
            CameraCoachPoland.gameObject.SetActive(true);
            if (!Modern)
            {
                CabCoachPoland.gameObject.SetActive(true);
            }
            else
            {
                CabCoachModern.gameObject.SetActive(true);
            }
                
        }

        CameraMain.gameObject.SetActive(false);
    }

    /// <summary>
    /// Cycles the Subway scene's five engines in the order 13, 19, 20, 47, 48 and opens the new
    /// engine's cab camera. Each branch stores one less than its target because ChangeEngines
    /// increments: 18 becomes 19, 19 becomes 20, 46 becomes 47, 47 becomes 48 and 12 becomes 13.
    /// Any other SelectedEngine leaves the engine as it is.
    /// </summary>
    public void ChangeEnginesSubway()
    {
        if (SelectedEngine == 13)
        {
            SelectedEngine = 18;
            ChangeEngines();


            // The camera turned on in each branch is the one ToggleInsiteCabView picks for the
            // same engine, so the driver's view carries over across the switch.
            Camera1995TubeStock.gameObject.SetActive(true);
        }
        else if (SelectedEngine == 19)
        {
            SelectedEngine = 19;
            ChangeEngines();

            CameraPathPA5.gameObject.SetActive(true);

            CabPathPA5.gameObject.SetActive(true);
            HoodPathPA5.GetComponent<Renderer>().enabled = false;
        }
        else if (SelectedEngine == 20)
        {
            SelectedEngine = 46;
            ChangeEngines();

            CameraMetrovagonmash.gameObject.SetActive(true);
        }
        else if (SelectedEngine == 47)
        {
            SelectedEngine = 47;
            ChangeEngines();

            CameraCTA.gameObject.SetActive(true);
        }
        else if (SelectedEngine == 48)
        {
            SelectedEngine = 12;
            ChangeEngines();

            CameraR160.gameObject.SetActive(true);
            CabR160.gameObject.SetActive(true);
            TrainR160.gameObject.SetActive(false);
        }


    }
    
    /// <summary>
    /// Enters or leaves the driver's cab for SelectedEngine. Entering counts toward Driver Mode,
    /// marks the engine's Inside flag, muffles its sound, clears every view with HideCabs and then
    /// shows that engine's cab camera, cab interior and, where one is set, hides the exterior part.
    /// Leaving unmuffles the sound and restores CameraMain outside Subway.
    /// </summary>
    public void ToggleInsiteCabView(bool inside)
    {
        if (inside)
        {
            // The counter lives on AchievementStatus, not on the engine, so the 20 entries needed
            // for Driver Mode add up across every engine.
            AchievementStatus.DriverMode = AchievementStatus.DriverMode + 1;
            if (AchievementStatus.DriverMode >= 20)
            {
                AchievementStatus.EarnAchievements("Driver Mode");
            }
            TrainInformation.TrainInformation[SelectedEngine].Inside = true;
        }

        InsideCab = inside;

        if (inside)
        {
            // Muffling follows InsideCab, so every path that leaves the cab through this method
            // with false also clears it.
            MySoundManager[SelectedEngine].Muffled = true;
        }
        else
        {
            MySoundManager[SelectedEngine].Muffled = false;
        }


        //StationCamera
        if (StationCamera1 != null)
        {
            StationCamera1.gameObject.SetActive(false);
        }

        HideCabs();

        if (!inside)
        {

            HideCabs();

            if (!Subway)
            {
                CameraMain.gameObject.SetActive(true);
            }

            return;
        }
        else
        {
            // Each branch pairs a camera with the cab object to show and the exterior part to
            // hide, and HideCabs undoes each of these. A new engine therefore needs lines both
            // here and in HideCabs.
            CameraMain.gameObject.SetActive(false);

            if (SelectedEngine == 7)
            {
                CameraTEP70.gameObject.SetActive(true);

            }
            else if (SelectedEngine == 43)
            {
                CameraX72500.gameObject.SetActive(true);
            }
            else if (SelectedEngine == 44)
            {
                CameraX73500.gameObject.SetActive(true);
            }
            else if (SelectedEngine == BaldwinSteam1600)
            {
                Camera460.gameObject.SetActive(true);
            }
            else if (SelectedEngine == NorthernSteam694)
            {
                Camera484.gameObject.SetActive(true);
            }
            else if (SelectedEngine == 38)
            {
                CameraRegioPanter.gameObject.SetActive(true);
                CabRegioPanter.gameObject.SetActive(true);
                RegioPanterHood.GetComponent<Renderer>().enabled = false;
            }
            else if (SelectedEngine == GG1Electric)
            {
                CameraGG1.gameObject.SetActive(true);
                CabGG1.gameObject.SetActive(true);
                HoodGG1.gameObject.SetActive(false);
            }
            else if (SelectedEngine == EMDF9)
            {
                CameraF9.gameObject.SetActive(true);
                CabF9.gameObject.SetActive(true);
            }
            else if (SelectedEngine == EMD9176)
            {
                CameraF9.gameObject.SetActive(true);
                CabF9UP.gameObject.SetActive(true);
            }
            else if (SelectedEngine == JinpengSteamJClass484)
            {
                CameraSteamJ464.gameObject.SetActive(true);
            }
            else if (SelectedEngine == E2Class)
            {
                CameraE2Class.gameObject.SetActive(true);
            }
            else if (SelectedEngine == MalardPeckett)
            {
                CameraMalard.gameObject.SetActive(true);
                CabMalard.gameObject.SetActive(true);
                HoodMalard.gameObject.SetActive(false);
            }
            else if (SelectedEngine == TE7)
            {
                CameraTE7.gameObject.SetActive(true);
                TE7Body.gameObject.SetActive(false);
            }
            else if (SelectedEngine == 1)
            {
                CameraC36.gameObject.SetActive(true);
            }
            else if (SelectedEngine == 10)
            {
                CameraDash9.gameObject.SetActive(true);
                CabDash9.gameObject.SetActive(true);
                // Dash9, PathPA5 and RegioPanter hide their hood by disabling its Renderer, not
                // the object, so the hood's other components stay active. HideCabs re-enables the
                // Renderer the same way.
                HoodDash9.GetComponent<Renderer>().enabled = false;
            }
            else if (SelectedEngine == NYCHudsonS7J3442)
            {
                CameraHudsonNY.gameObject.SetActive(true);

            }
            else if (SelectedEngine == 6)
            {
                CameraPrussianT18.gameObject.SetActive(true);

            }
            else if (SelectedEngine == 8)
            {
                CameraEP1.gameObject.SetActive(true);

            }


            else if (SelectedEngine == 9)
            {
                CabSD70.gameObject.SetActive(true);
                CameraSD70.gameObject.SetActive(true);
                HoodSD70.gameObject.SetActive(false);

            }
            else if (SelectedEngine == 15)
            {
                CabGP30.gameObject.SetActive(true);
                CameraGP30.gameObject.SetActive(true);
                CabGP30Train.gameObject.SetActive(false);
            }
            else if (SelectedEngine == 0)
            {
                CameraGE70.gameObject.SetActive(true);
            }
            else if (SelectedEngine == P42)
            {
                CameraP42.gameObject.SetActive(true);
                CabP42.gameObject.SetActive(true);
                HoodP42.gameObject.SetActive(false);
            }
            else if (SelectedEngine == 13)
            {
                CameraR160.gameObject.SetActive(true);
                CabR160.gameObject.SetActive(true);
                TrainR160.gameObject.SetActive(false);
            }
            else if (SelectedEngine == 5)
            {
                CameraSD40.gameObject.SetActive(true);
                CabSD40.gameObject.SetActive(true);
                CabSD40Train.gameObject.SetActive(false);
            }
            else if (SelectedEngine == 2)
            {
                CameraSteam444.gameObject.SetActive(true);

            }
            else if (SelectedEngine == 12)
            {
                CameraFlyingScotsman.gameObject.SetActive(true);
                CabFlyingScotsman.gameObject.SetActive(true);
                HoodFlyingScotsman.gameObject.SetActive(false);

            }
            else if (SelectedEngine == 18)
            {
                Camera390.gameObject.SetActive(true);
                Cab390.gameObject.SetActive(true);
                Hood390.gameObject.SetActive(false);
            }
            else if (SelectedEngine == TrainOfTomorrow)
            {
                Camera1995TubeStock.gameObject.SetActive(true);
            }
            else if (SelectedEngine == 20)
            {
                CameraPathPA5.gameObject.SetActive(true);

                CabPathPA5.gameObject.SetActive(true);
                HoodPathPA5.GetComponent<Renderer>().enabled = false;
            }
            else if (SelectedEngine == 4)
            {
                CameraTGM3.gameObject.SetActive(true);

            }
            else if (SelectedEngine == 3)
            {
                CameraCHS4.gameObject.SetActive(true);
                CabCHS4.gameObject.SetActive(true);
                CHS4Hood.gameObject.SetActive(false);
            }
            else if (SelectedEngine == 21)
            {
                CameraALCORSC3.gameObject.SetActive(true);
                CabALCORSC3.gameObject.SetActive(true);
                ACLOS3Hood.gameObject.SetActive(false);
            }
            else if (SelectedEngine == SD7)
            {
                CameraSD7.gameObject.SetActive(true);
                CabSD7.gameObject.SetActive(true);
                SD7Hood.gameObject.SetActive(false);
            }
            else if (SelectedEngine == ES44DC)
            {
                CameraES44DC.gameObject.SetActive(true);
                CabES44DC.gameObject.SetActive(true);
                HoodES44DC.gameObject.SetActive(false);
            }
            else if (SelectedEngine == ALCOC420)
            {
                CameraALCOC420.gameObject.SetActive(true);
                CabALCOC420.gameObject.SetActive(true);
                HoodALCOC420.gameObject.SetActive(false);

            }
            else if (SelectedEngine == TGV)
            {
                CameraTGV.gameObject.SetActive(true);
                CabTGV.gameObject.SetActive(true);
            }

            else if (SelectedEngine == ChallengerSteam)
            {
                CameraChallenger.gameObject.SetActive(true);
                CabChallenger.gameObject.SetActive(true);
            }
            else if (SelectedEngine == P3Peppercorn)
            {
                Camera060.gameObject.SetActive(true);
            }
            else if (SelectedEngine == GP40MacA)
            {
                CameraGP38.gameObject.SetActive(true);
                CabGP38.gameObject.SetActive(true);
                HoodGP38.gameObject.SetActive(false);
            }
            else if (SelectedEngine == 11)
            {
                CameraWDP4.gameObject.SetActive(true);
            }
            else if (SelectedEngine == 46)
            {
                CameraMogul.gameObject.SetActive(true);

            }
            else if (SelectedEngine == 47)
            {
                CameraMetrovagonmash.gameObject.SetActive(true);
            }
            else if (SelectedEngine == 48)
            {
                CameraCTA.gameObject.SetActive(true);
            }
            else if (SelectedEngine == 49)
            {
                CameraWAP7.gameObject.SetActive(true);

            }
            else if (SelectedEngine == 50)
            {
                CameraBombardierTalent.gameObject.SetActive(true);

            }
            else if (SelectedEngine == 51)
            {
                CameraICC225.gameObject.SetActive(true);

            }
            else if (SelectedEngine == 52)
            {
                CameraAcela.gameObject.SetActive(true);

            }
            else if (SelectedEngine == SP4449)
            {
                CameraSP4449.gameObject.SetActive(true);

            }
            else if (SelectedEngine == GEAC4400CW)
            {
                CameraGEAC4400CW.gameObject.SetActive(true);

            }
            else if (SelectedEngine == SantaFeE1)
            {
                CameraSantaFeE1.gameObject.SetActive(true);

            }
            else if (SelectedEngine == BRClass66)
            {
                CameraBRClass66.gameObject.SetActive(true);

            }
            else if (SelectedEngine == 57)
            {
                CameraST44700.gameObject.SetActive(true);

            }
            else if(SelectedEngine == GP9)
            {
                CabGP9.gameObject.SetActive(true);
                CameraGP9.gameObject.SetActive(true);
                CabGP9Train.gameObject.SetActive(false);
            }

        }
    }

    public void BackToMenu()
    {
        // Saves the static totals as truncated ints, resets LevelRequested to 0 and loads build
        // index 13. A Score of 57.8, for example, is stored as 57 and reloaded as 57.
        PlayerPrefs.SetInt("Score", (int)Score);
        PlayerPrefs.SetInt("DistanceTraveled", (int)DistanceTraveled);

        PlayerPrefs.SetInt("Crashes", Crashes);
        PlayerPrefs.SetInt("LevelRequested", 0);
        PlayerPrefs.Save();

        Application.LoadLevel(13);

    }

    public void TopCameraView()
    {
        // Player-only. It clears every other view, including leaving the cab, and then shows
        // TopCamera.
        if (IsOppositeTrain)
        {
            return;
        }
        HideCabs();
        ToggleInsiteCabView(false);

        if (StationCamera1 != null)
        {
            StationCamera1.gameObject.SetActive(false);
        }

        if (CameraMain != null)
        {
            CameraMain.gameObject.SetActive(false);
        }

        TopCamera.gameObject.SetActive(true);
    }

    public void FrontCameraView()
    {
        // Player-only. After the cab and other views are cleared, FrontCamera and CameraMain are
        // switched according to FrontCamera's current state.
        if (IsOppositeTrain)
        {
            return;
        }

        HideCabs();
        ToggleInsiteCabView(false);

        if (StationCamera1 != null)
        {
            StationCamera1.gameObject.SetActive(false);
        }

        if (!Subway || !FrontCamera.gameObject.activeInHierarchy)
        {
            if (FrontCamera.gameObject.activeInHierarchy)
            {

                if (CameraMain != null)
                {
                    CameraMain.gameObject.SetActive(true);
                }
                FrontCamera.gameObject.SetActive(false);
            }
            else
            {
                if (CameraMain != null)
                {
                    CameraMain.gameObject.SetActive(false);
                }
                FrontCamera.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Adds Speed × 0.000277778 × 6, about Speed/600, per second of fixed time to both Score and
    /// DistanceTraveled. Inside FixedUpdate, Time.deltaTime is the fixed timestep. A speed of 30
    /// held for 10 s adds 0.5 to each total, and a reverse speed subtracts.
    /// </summary>
    public void FixedUpdate()
    {
        // Score and distance are the player's, so the opposite train adds nothing.
        if (IsOppositeTrain) return;
        try
        {
            Score += Time.deltaTime * 0.000277778f * SplineCurvy.Speed * 6f;
            DistanceTraveled = DistanceTraveled + (Time.deltaTime * 0.000277778f * SplineCurvy.Speed * 6f);
        }
        catch (Exception ex)
        {
            // Any exception, for example from a missing SplineCurvy, is logged and that step's
            // increment is skipped.
            Debug.Log(ex.Message);
        }
    }

    /// <summary>
    /// For the player train, awards achievements after 60 s of play whenever the engine is within
    /// the first 50 units of the spline named MainSpline with Dir 1. On every frame, for both
    /// trains, it then sets the wheel animation speed and either mirrors the player's engine
    /// (opposite train) or refreshes the door buttons (player).
    /// </summary>
    public void Update()
    {
        if (!IsOppositeTrain)
        {

            // Called on every frame spent in KidsScene, not once per scene.
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "KidsScene")
            {
                AchievementStatus.EarnAchievements("Short Stumpy Funnel");
            }


            // Before 60 s no loop is counted, so a train that starts inside the first 50 units
            // does not score immediately.
            if (Time.timeSinceLevelLoad > 60)
            {
                // The first qualifying frame earns Completioner. The scene-specific achievements
                // in the else branch are only checked on frames after that, because this branch
                // and the else never both run in one frame.
                if (!AchievementStatus.isAchievementEarned("Completioner"))
                {
                    if (SplineCurvy.Spline.name == "MainSpline" && SplineCurvy.Distance < 50f && SplineCurvy.Dir == 1)
                    {
                        //Main Spline
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "CustomEnvironment")
                        {
                            AchievementStatus.EarnAchievements("Completioner");

                            // LoopCompleted is recorded against the engine being driven, so each
                            // engine keeps its own flag.
                            TrainInformation.TrainInformation[SelectedEngine].LoopCompleted = true;
                        }


                    }
                }
                else
                {
                    if (SplineCurvy.Spline.name == "MainSpline" && SplineCurvy.Distance < 50f && SplineCurvy.Dir == 1)
                    {
                        // Later loops are recorded for each engine too.
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "CustomEnvironment")
                        {
                            // Later passes over the start also mark LoopCompleted for the current
                            // engine, outside CustomEnvironment.
                            TrainInformation.TrainInformation[SelectedEngine].LoopCompleted = true;
                        }
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Desert")
                        {
                            AchievementStatus.EarnAchievements("More Sand");
                        }
                    }

                    // Each block below repeats the same start-of-spline test and then checks one
                    // scene name, so a given scene can earn only its own achievement.
                    if (SplineCurvy.Spline.name == "MainSpline" && SplineCurvy.Distance < 50f && SplineCurvy.Dir == 1)
                    {
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "EnglishCountry")
                        {
                            AchievementStatus.EarnAchievements("More Tea");
                        }
                    }

                    if (SplineCurvy.Spline.name == "MainSpline" && SplineCurvy.Distance < 50f && SplineCurvy.Dir == 1)
                    {
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "FarmLand")
                        {
                            AchievementStatus.EarnAchievements("More Farms");
                        }
                    }
                    if (SplineCurvy.Spline.name == "MainSpline" && SplineCurvy.Distance < 50f && SplineCurvy.Dir == 1)
                    {
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Metro")
                        {
                            AchievementStatus.EarnAchievements("More Boats");
                        }
                    }
                    if (SplineCurvy.Spline.name == "MainSpline" && SplineCurvy.Distance < 50f && SplineCurvy.Dir == 1)
                    {
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "City")
                        {
                            AchievementStatus.EarnAchievements("More City");
                        }
                    }
                    if (SplineCurvy.Spline.name == "MainSpline" && SplineCurvy.Distance < 50f && SplineCurvy.Dir == 1)
                    {
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MountainTrail")
                        {
                            AchievementStatus.EarnAchievements("More Mountains");
                        }
                    }
                    if (SplineCurvy.Spline.name == "MainSpline" && SplineCurvy.Distance < 50f && SplineCurvy.Dir == 1)
                    {
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "IndianScene")
                        {
                            AchievementStatus.EarnAchievements("More India");
                        }
                    }
                    if (SplineCurvy.Spline.name == "MainSpline" && SplineCurvy.Distance < 50f && SplineCurvy.Dir == 1)
                    {
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Subway")
                        {
                            AchievementStatus.EarnAchievements("More Tunnels");
                        }
                    }
                    if (SplineCurvy.Spline.name == "MainSpline" && SplineCurvy.Distance < 50f && SplineCurvy.Dir == 1)
                    {
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "AirportRun")
                        {
                            AchievementStatus.EarnAchievements("More Planes");
                        }
                    }
                    if (SplineCurvy.Spline.name == "MainSpline" && SplineCurvy.Distance < 50f && SplineCurvy.Dir == 1)
                    {
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "KidsScene")
                        {
                            AchievementStatus.EarnAchievements("More Toys");
                        }
                    }
                }

            }
        }

        AdjustAnimationSpeed();

        //Handle 2 player logic - ensure engines match
        if (IsOppositeTrain)
        {
            if (OppositeEngine.SelectedEngine != SelectedEngine)
            {
                // Stores one less than the player's engine because ChangeEngines increments, so
                // the opposite train lands on the same engine and the check stays false on later
                // frames.
                SelectedEngine = OppositeEngine.SelectedEngine - 1;
                ChangeEngines();
            }
        }
        else
        {
            ToggleInterfaceButtons();
        }

    }

    public void PlayBell()
    {
        MySoundManager[SelectedEngine].PlayBell();
    }

    public void HideCars(Transform[] CarsHide)
    {
        // Only deactivates entries that are active in the hierarchy. An entry under an inactive
        // parent is skipped and keeps its own active flag.
        for (int j = 0, cl = CarsHide.Length; j < cl; j++)
        {
            if (CarsHide[j].gameObject.activeInHierarchy)
            {
                CarsHide[j].gameObject.SetActive(false);
            }
        }
    }

    public void ShowCars(Transform[] CarsShow)
    {
        // Activates each entry that is not active in the hierarchy. If its parent is inactive, the
        // call still runs but the car stays hidden.
        for (int j = 0, cl = CarsShow.Length; j < cl; j++)
        {
            if (!CarsShow[j].gameObject.activeInHierarchy)
            {
                CarsShow[j].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Advances to the next car set, hides every set and shows exactly one. The increment comes
    /// first, so ChangeEngines presets CarIndex one below the set it wants: 4 for P42 shows set 5,
    /// AmtrakCoaches.
    /// </summary>
    public void ChangeCars()
    {

        CarIndex++;

        // Set 26, RegioPanther, is skipped unless engine 38 is selected. ChangeEngines presets 25
        // for engine 38, so that engine lands on 26.
        if (CarIndex == 26 && SelectedEngine != 38)
        {
            CarIndex++;
        }

        // Past 43 wraps to 0, so a preset of 99 shows set 0. The first wrap per instance adds one
        // to Score.
        if (CarIndex > 43)
        {
            CarIndex = 0;

            if (!CarScoreEarned)
            {
                CarScoreEarned = true;
                Score++;
            }
        }


        // KidsScene allows only sets 24 and 25, taken in turn: from 25 the increment gives 26,
        // which is skipped to 27 and then forced back to 24.
        if (Application.loadedLevelName == "KidsScene")
        {
            if (CarIndex > 25 || CarIndex < 24)
            {
                CarIndex = 24;
            }
        }
        else
        {
            // Elsewhere, sets 24 and 25 become 26, so from 23 the next set shown is RegioPanther.
            if (CarIndex == 24 || CarIndex == 25)
            {
                CarIndex = 26;
            }
        }

        // Shunting overrides all of the above and always shows set 28.
        if (Shunting)
        {
            CarIndex = 28;
        }


        HideCars(FreightCars);
        HideCars(X72500);
        HideCars(X73500);
        HideCars(RussianCoachesBlue);
        HideCars(RussianCoachesGreen);
        HideCars(RussianCoachesYellow);
        HideCars(RussianCoachesRed);
        HideCars(AmtrakCoaches);
        HideCars(Subways);
        HideCars(TubeStock1973);
        HideCars(PendolinoCoaches);
        HideCars(UnionPacificBoxCars);
        HideCars(CPRailBoxCars);
        HideCars(PathPA5);
        HideCars(FreightCarsBNSF);
        HideCars(AutoRackCars);
        HideCars(TreeRackCars);
        HideCars(OilCars);
        HideCars(FlatCars);
        HideCars(OreCars);
        HideCars(TGVCars);
        HideCars(BoxCarsRed);
        HideCars(WhiteTankCars);
        HideCars(FlatBedTractors);
        HideCars(WagonGreen);
        HideCars(WagonYellow);
        HideCars(ThomasCoaches);
        HideCars(KidsCrane);
        HideCars(RegioPanther);
        HideCars(WagonBlue);
        HideCars(Crane);
        HideCars(Metrovagonmash);
        HideCars(CTA5000);
        HideCars(RussianCoachesIndian);
        HideCars(BombardierTalent);
        HideCars(ICC225);
        HideCars(AcelaExpress);
        HideCars(SP4449Cars);
        HideCars(CSXCars);
        HideCars(SantaFeCars);
        HideCars(DoubleStackCars);
        HideCars(DoubleStackCarsRandom);
        HideCars(FreightMix2);
        HideCars(GrainCarMix1);
        // Hiding cabs here returns the player to CameraMain when the car set changes. It is
        // skipped only when Subway is set and the scene is not City.
        if (!Subway || Application.loadedLevelName == "City")
        {
            HideCabs();
        }

        Debug.Log("Car Index: " + CarIndex);

        // Each index maps to exactly one set. ToggleCoachCabView uses the same numbers to choose a
        // wagon camera.
        if (CarIndex == 0)
        {
            ShowCars(RussianCoachesBlue);
        }
        else if (CarIndex == 1)
        {
            ShowCars(FreightCars);
        }
        else if (CarIndex == 2)
        {
            ShowCars(Subways);
        }
        else if (CarIndex == 3)
        {
            ShowCars(RussianCoachesRed);
        }
        else if (CarIndex == 4)
        {
            ShowCars(RussianCoachesGreen);
        }
        else if (CarIndex == 5)
        {
            ShowCars(AmtrakCoaches);
        }
        else if (CarIndex == 6)
        {
            ShowCars(RussianCoachesYellow);
        }
        else if (CarIndex == 7)
        {
            ShowCars(PendolinoCoaches);
        }
        else if (CarIndex == 8)
        {
            ShowCars(TubeStock1973);
        }
        else if (CarIndex == 9)
        {
            ShowCars(UnionPacificBoxCars);
        }
        else if (CarIndex == 10)
        {
            ShowCars(CPRailBoxCars);
        }
        else if (CarIndex == 11)
        {
            ShowCars(PathPA5);
        }
        else if (CarIndex == 12)
        {
            ShowCars(FreightCarsBNSF);
        }
        else if (CarIndex == 13)
        {
            ShowCars(AutoRackCars);
        }
        else if (CarIndex == 14)
        {
            ShowCars(TreeRackCars);
        }
        else if (CarIndex == 15)
        {
            ShowCars(OilCars);
        }
        else if (CarIndex == 16)
        {
            ShowCars(FlatCars);
        }
        else if (CarIndex == 17)
        {
            ShowCars(OreCars);
        }
        else if (CarIndex == 18)
        {
            ShowCars(TGVCars);

        }
        else if (CarIndex == 19)
        {
            ShowCars(BoxCarsRed);
        }
        else if (CarIndex == 20)
        {
            ShowCars(WhiteTankCars);
        }
        else if (CarIndex == 21)
        {
            ShowCars(FlatBedTractors);
        }
        else if (CarIndex == 22)
        {
            ShowCars(WagonGreen);
        }
        else if (CarIndex == 23)
        {
            ShowCars(WagonYellow);
        }
        else if (CarIndex == 24)
        {
            ShowCars(ThomasCoaches);
        }
        else if (CarIndex == 25)
        {
            ShowCars(KidsCrane);
        }
        else if (CarIndex == 26)
        {
            ShowCars(RegioPanther);
        }
        else if (CarIndex == 27)
        {
            ShowCars(X72500);
        }
        else if (CarIndex == 28)
        {
            ShowCars(X73500);
        }
        else if (CarIndex == 29)
        {
            ShowCars(WagonBlue);
        }
        else if (CarIndex == 30)
        {
            ShowCars(Crane);
        }
        else if (CarIndex == 31)
        {
            ShowCars(Metrovagonmash);
        }
        else if (CarIndex == 32)
        {
            ShowCars(CTA5000);
        }
        else if (CarIndex == 33)
        {
            ShowCars(RussianCoachesIndian);
        }
        else if (CarIndex == 34)
        {
            ShowCars(BombardierTalent);
        }
        else if (CarIndex == 35)
        {
            ShowCars(ICC225);
        }
        else if (CarIndex == 36)
        {
            ShowCars(AcelaExpress);
        }
        else if (CarIndex == 37)
        {
            ShowCars(SP4449Cars);
        }
        else if (CarIndex == 38)
        {
            ShowCars(CSXCars);
        }
        else if (CarIndex == 39)
        {
            ShowCars(SantaFeCars);
        }
        else if (CarIndex == 40)
        {
            ShowCars(DoubleStackCars);
        }
        else if (CarIndex == 41)
        {
            ShowCars(DoubleStackCarsRandom);
        }
        else if (CarIndex == 42)
        {
            ShowCars(FreightMix2);
        }
        else if (CarIndex == 43)
        {
            ShowCars(GrainCarMix1);
        }
    }

    /// <summary>
    /// Sets the far clip plane to 600 on the front, station, rear and a list of cab cameras, for
    /// the player train only. Cameras not listed, such as CameraMain, the wagon cameras and the
    /// ground and top views, keep their own range.
    /// </summary>
    public void IncreaseViewDistance()
    {
        if (!IsOppositeTrain)
        {
            FrontCamera.farClipPlane = 600;
            if (StationCamera1 != null)
            {
                StationCamera1.farClipPlane = 600;
            }
            CameraTEP70.farClipPlane = 600;
            CameraTE7.farClipPlane = 600;
            CameraC36.farClipPlane = 600;
            CameraHudsonNY.farClipPlane = 600;
            CameraEP1.farClipPlane = 600;
            CameraDash9.farClipPlane = 600;
            CameraTEP70.farClipPlane = 600;
            CameraTE7.farClipPlane = 600;
            CameraC36.farClipPlane = 600;
            CameraDash9.farClipPlane = 600;
            CameraHudsonNY.farClipPlane = 600;
            CameraChallenger.farClipPlane = 600;
            CameraEP1.farClipPlane = 600;
            CameraSD70.farClipPlane = 600;
            CameraGP30.farClipPlane = 600;
            CameraGE70.farClipPlane = 600;
            CameraP42.farClipPlane = 600;
            CameraGP38.farClipPlane = 600;
            CameraR160.farClipPlane = 600;
            CameraSD40.farClipPlane = 600;
            CameraSteam444.farClipPlane = 600;
            CameraFlyingScotsman.farClipPlane = 600;
            Camera390.farClipPlane = 600;
            Camera1995TubeStock.farClipPlane = 600;
            CameraPathPA5.farClipPlane = 600;
            CameraTGM3.farClipPlane = 600;
            CameraCHS4.farClipPlane = 600;
            CameraALCORSC3.farClipPlane = 600;
            CameraSD7.farClipPlane = 600;
            Camera060.farClipPlane = 600;
            Camera460.farClipPlane = 600;
            CameraRear.farClipPlane = 600;
            CameraPrussianT18.farClipPlane = 600;
            CameraX72500.farClipPlane = 600;
            CameraX73500.farClipPlane = 600;
            CameraWDP4.farClipPlane = 600;
            Camera484.farClipPlane = 600;
            CameraSteamJ464.farClipPlane = 600;
            CameraWAP7.farClipPlane = 600;
            CameraBombardierTalent.farClipPlane = 600;
            CameraICC225.farClipPlane = 600;
            CameraAcela.farClipPlane = 600;
            CameraSP4449.farClipPlane = 600;
            CameraGEAC4400CW.farClipPlane = 600;
            CameraSantaFeE1.farClipPlane = 600;
            CameraBRClass66.farClipPlane = 600;
            CameraST44700.farClipPlane = 600;
            CameraE2Class.farClipPlane = 600;
        }
    }

    /// <summary>
    /// Resets the player's views to the default: cab and wagon cameras off, cab interiors off,
    /// exterior hoods and bodies back on, CameraMain on unless Subway, and the cab texture and
    /// interior objects disabled. The view methods call this first and then turn on a single view.
    /// </summary>
    public void HideCabs()
    {
        if (!IsOppositeTrain)
        {

            // A UnityException anywhere in this list is logged and the remaining resets are
            // skipped. Other exception types are not caught here.
            try
            {
                CameraTEP70.gameObject.SetActive(false);
                CameraTE7.gameObject.SetActive(false);
                TE7Body.gameObject.SetActive(true);
                CameraC36.gameObject.SetActive(false);
                CameraHudsonNY.gameObject.SetActive(false);
                CameraEP1.gameObject.SetActive(false);
                CameraGE70.gameObject.SetActive(false);
                CameraMalard.gameObject.SetActive(false);
                CabMalard.gameObject.SetActive(false);
                HoodMalard.gameObject.SetActive(true);
                CameraCoachPoland.gameObject.SetActive(false);
                Camera060.gameObject.SetActive(false);
                Camera460.gameObject.SetActive(false);
                CameraSteam444.gameObject.SetActive(false);
                CameraPrussianT18.gameObject.SetActive(false);
                CameraRear.gameObject.SetActive(false);
                CameraWagonGreen.gameObject.SetActive(false);
                CameraWagonBlue.gameObject.SetActive(false);
                CameraWagonYellow.gameObject.SetActive(false);
                GroundCamera.gameObject.SetActive(false);
                FrontCamera.gameObject.SetActive(false);
                TopCamera.gameObject.SetActive(false);
                CameraRegioPanter.gameObject.SetActive(false);
                CameraX72500.gameObject.SetActive(false);
                CameraX73500.gameObject.SetActive(false);
                CameraWDP4.gameObject.SetActive(false);
                Camera484.gameObject.SetActive(false);
                CameraSteamJ464.gameObject.SetActive(false);
                Camera1995TubeStock.gameObject.SetActive(false);

                CabSD70.gameObject.SetActive(false);
                CameraSD70.gameObject.SetActive(false);
                HoodSD70.gameObject.SetActive(true);

                CabF9.gameObject.SetActive(false);
                CabF9UP.gameObject.SetActive(false);

                CameraF9.gameObject.SetActive(false);

                Cab390.gameObject.SetActive(false);
                Camera390.gameObject.SetActive(false);
                Hood390.gameObject.SetActive(true);

                CabPathPA5.gameObject.SetActive(false);
                CameraPathPA5.gameObject.SetActive(false);
                HoodPathPA5.GetComponent<Renderer>().enabled = true;

                CabP42.gameObject.SetActive(false);
                CameraP42.gameObject.SetActive(false);
                HoodP42.gameObject.SetActive(true);

                CabR160.gameObject.SetActive(false);
                CameraR160.gameObject.SetActive(false);
                TrainR160.gameObject.SetActive(true);

                CabGP30.gameObject.SetActive(false);
                CameraGP30.gameObject.SetActive(false);
                CabGP30Train.gameObject.SetActive(true);

                CabGP9.gameObject.SetActive(false);
                CameraGP9.gameObject.SetActive(false);
                CabGP9Train.gameObject.SetActive(true);

                CabGP38.gameObject.SetActive(false);
                CameraGP38.gameObject.SetActive(false);
                HoodGP38.gameObject.SetActive(true);

                CabSD40.gameObject.SetActive(false);
                CameraSD40.gameObject.SetActive(false);
                CabSD40Train.gameObject.SetActive(true);

                CabALCORSC3.gameObject.SetActive(false);
                CameraALCORSC3.gameObject.SetActive(false);
                ACLOS3Hood.gameObject.SetActive(true);

                CabSD7.gameObject.SetActive(false);
                CameraSD7.gameObject.SetActive(false);
                SD7Hood.gameObject.SetActive(true);

                CameraTGM3.gameObject.SetActive(false);
                CameraTGV.gameObject.SetActive(false);
                CabTGV.gameObject.SetActive(false);

                CameraALCOC420.gameObject.SetActive(false);
                CabALCOC420.gameObject.SetActive(false);
                HoodALCOC420.gameObject.SetActive(true);

                CameraES44DC.gameObject.SetActive(false);
                CabES44DC.gameObject.SetActive(false);
                HoodES44DC.gameObject.SetActive(true);

                CameraRegioPanter.gameObject.SetActive(false);
                CabRegioPanter.gameObject.SetActive(false);
                RegioPanterHood.GetComponent<Renderer>().enabled = true;

                CameraGG1.gameObject.SetActive(false);
                CabGG1.gameObject.SetActive(false);
                HoodGG1.gameObject.SetActive(true);

                CameraCHS4.gameObject.SetActive(false);
                CabCHS4.gameObject.SetActive(false);
                CHS4Hood.gameObject.SetActive(true);

                CameraChallenger.gameObject.SetActive(false);
                CameraMogul.gameObject.SetActive(false);

                CameraMetrovagonmash.gameObject.SetActive(false);
                CameraWagonMetro.gameObject.SetActive(false);

                CameraCTA.gameObject.SetActive(false);
                CameraWagonCTA.gameObject.SetActive(false);

                CameraFlyingScotsman.gameObject.SetActive(false);
                CabFlyingScotsman.gameObject.SetActive(false);
                HoodFlyingScotsman.gameObject.SetActive(true);

                CameraDash9.gameObject.SetActive(false);
                HoodDash9.GetComponent<Renderer>().enabled = true;
                CabDash9.gameObject.SetActive(false);

                CameraWAP7.gameObject.SetActive(false);

                CameraBombardierTalent.gameObject.SetActive(false);
                CameraWagonBombardierTalent.gameObject.SetActive(false);

                CameraICC225.gameObject.SetActive(false);
                CameraWagonICC225.gameObject.SetActive(false);

                CameraAcela.gameObject.SetActive(false);
                CameraWagonAcela.gameObject.SetActive(false);

                CameraSP4449.gameObject.SetActive(false);
                CameraWagonSP4449.gameObject.SetActive(false);

                CameraGEAC4400CW.gameObject.SetActive(false);
                CameraWagonR160.gameObject.SetActive(false);

                CameraSantaFeE1.gameObject.SetActive(false);
                CameraWagonSantaFe.gameObject.SetActive(false);
                CameraWagonSantaFe2.gameObject.SetActive(false);

                CameraBRClass66.gameObject.SetActive(false);
                CameraST44700.gameObject.SetActive(false);
                CameraE2Class.gameObject.SetActive(false);

                // In Subway the chase camera is never re-enabled here, so the current cab or front
                // view stays the only one on.
                if (!Subway)
                {
                    CameraMain.gameObject.SetActive(true);
                }

                // GetComponentsInChildren without includeInactive returns the root's own Transform
                // plus only the active descendants, so the root is skipped by the check and
                // children that are already inactive are left alone.
                foreach (Transform child in CabTextures.GetComponentsInChildren(typeof(Transform)))
                {
                    if (child != CabTextures.transform)
                    {
                        child.gameObject.SetActive(false);
                    }
                }

                //Interior Cab
                foreach (Transform child in AllCabs.GetComponentsInChildren(typeof(Transform)))
                {
                    // Under AllCabs only leaf objects are disabled, so the grouping parents stay
                    // active.
                    if (child != AllCabs.transform)
                    {
                        if (child.childCount == 0)
                        {
                            child.gameObject.SetActive(false);
                        }
                    }

                }
            }

            catch (UnityException ex)
            {
                Debug.Log(ex);
            }
        }
    }

    public void Cleanup()
    {
        // Unloads assets that are no longer referenced and then forces a full garbage collection.
        // Both are costly and can stall the frame they run in.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Switches to the next engine and rebuilds the train around it. It hides all engines, views
    /// and tenders, advances SelectedEngine by the scene's rules, clamps the speed, shows the
    /// matching tender, presets CarIndex, shows the engine, calls ChangeCars and refreshes sound,
    /// steam and animations.
    /// </summary>
    public void ChangeEngines()
    {
        // Indexes 0 to 59 are hidden by literal, so Engines must hold at least 60 entries, and an
        // entry past 59 is not hidden here.
        if (Engines[0].gameObject.activeInHierarchy)
        {
            Engines[0].gameObject.SetActive(false);
        }

        if (Engines[1].gameObject.activeInHierarchy)
        {
            Engines[1].gameObject.SetActive(false);
        }

        if (Engines[2].gameObject.activeInHierarchy)
        {
            Engines[2].gameObject.SetActive(false);
        }

        if (Engines[3].gameObject.activeInHierarchy)
        {
            Engines[3].gameObject.SetActive(false);
        }

        if (Engines[4].gameObject.activeInHierarchy)
        {
            Engines[4].gameObject.SetActive(false);
        }

        if (Engines[5].gameObject.activeInHierarchy)
        {
            Engines[5].gameObject.SetActive(false);
        }

        if (Engines[6].gameObject.activeInHierarchy)
        {
            Engines[6].gameObject.SetActive(false);
        }

        if (Engines[7].gameObject.activeInHierarchy)
        {
            Engines[7].gameObject.SetActive(false);
        }

        if (Engines[8].gameObject.activeInHierarchy)
        {
            Engines[8].gameObject.SetActive(false);
        }

        if (Engines[9].gameObject.activeInHierarchy)
        {
            Engines[9].gameObject.SetActive(false);
        }

        if (Engines[10].gameObject.activeInHierarchy)
        {
            Engines[10].gameObject.SetActive(false);
        }

        if (Engines[11].gameObject.activeInHierarchy)
        {
            Engines[11].gameObject.SetActive(false);
        }

        if (Engines[12].gameObject.activeInHierarchy)
        {
            Engines[12].gameObject.SetActive(false);
        }

        if (Engines[13].gameObject.activeInHierarchy)
        {
            Engines[13].gameObject.SetActive(false);
        }

        if (Engines[14].gameObject.activeInHierarchy)
        {
            Engines[14].gameObject.SetActive(false);
        }

        if (Engines[15].gameObject.activeInHierarchy)
        {
            Engines[15].gameObject.SetActive(false);
        }

        if (Engines[16].gameObject.activeInHierarchy)
        {
            Engines[16].gameObject.SetActive(false);
        }

        if (Engines[17].gameObject.activeInHierarchy)
        {
            Engines[17].gameObject.SetActive(false);
        }

        if (Engines[18].gameObject.activeInHierarchy)
        {
            Engines[18].gameObject.SetActive(false);
        }

        if (Engines[19].gameObject.activeInHierarchy)
        {
            Engines[19].gameObject.SetActive(false);
        }

        if (Engines[20].gameObject.activeInHierarchy)
        {
            Engines[20].gameObject.SetActive(false);
        }

        if (Engines[21].gameObject.activeInHierarchy)
        {
            Engines[21].gameObject.SetActive(false);
        }

        if (Engines[22].gameObject.activeInHierarchy)
        {
            Engines[22].gameObject.SetActive(false);
        }

        if (Engines[23].gameObject.activeInHierarchy)
        {
            Engines[23].gameObject.SetActive(false);
        }

        if (Engines[24].gameObject.activeInHierarchy)
        {
            Engines[24].gameObject.SetActive(false);
        }

        if (Engines[25].gameObject.activeInHierarchy)
        {
            Engines[25].gameObject.SetActive(false);
        }

        if (Engines[26].gameObject.activeInHierarchy)
        {
            Engines[26].gameObject.SetActive(false);
        }

        if (Engines[27].gameObject.activeInHierarchy)
        {
            Engines[27].gameObject.SetActive(false);
        }

        if (Engines[28].gameObject.activeInHierarchy)
        {
            Engines[28].gameObject.SetActive(false);
        }

        if (Engines[29].gameObject.activeInHierarchy)
        {
            Engines[29].gameObject.SetActive(false);
        }

        if (Engines[30].gameObject.activeInHierarchy)
        {
            Engines[30].gameObject.SetActive(false);
        }

        if (Engines[31].gameObject.activeInHierarchy)
        {
            Engines[31].gameObject.SetActive(false);
        }

        if (Engines[32].gameObject.activeInHierarchy)
        {
            Engines[32].gameObject.SetActive(false);
        }

        if (Engines[33].gameObject.activeInHierarchy)
        {
            Engines[33].gameObject.SetActive(false);
        }

        if (Engines[34].gameObject.activeInHierarchy)
        {
            Engines[34].gameObject.SetActive(false);
        }

        if (Engines[35].gameObject.activeInHierarchy)
        {
            Engines[35].gameObject.SetActive(false);
        }

        if (Engines[36].gameObject.activeInHierarchy)
        {
            Engines[36].gameObject.SetActive(false);
        }

        if (Engines[37].gameObject.activeInHierarchy)
        {
            Engines[37].gameObject.SetActive(false);
        }

        if (Engines[38].gameObject.activeInHierarchy)
        {
            Engines[38].gameObject.SetActive(false);
        }

        if (Engines[39].gameObject.activeInHierarchy) //Electric G1
        {
            Engines[39].gameObject.SetActive(false);
        }

        if (Engines[40].gameObject.activeInHierarchy)
        {
            Engines[40].gameObject.SetActive(false);
        }

        if (Engines[41].gameObject.activeInHierarchy)
        {
            Engines[41].gameObject.SetActive(false);
        }

        if (Engines[42].gameObject.activeInHierarchy)
        {
            Engines[42].gameObject.SetActive(false);
        }

        if (Engines[43].gameObject.activeInHierarchy)
        {
            Engines[43].gameObject.SetActive(false);
        }

        if (Engines[44].gameObject.activeInHierarchy)
        {
            Engines[44].gameObject.SetActive(false);
        }

        if (Engines[45].gameObject.activeInHierarchy)
        {
            Engines[45].gameObject.SetActive(false);
        }

        if (Engines[46].gameObject.activeInHierarchy)
        {
            Engines[46].gameObject.SetActive(false);
        }

        if (Engines[47].gameObject.activeInHierarchy)
        {
            Engines[47].gameObject.SetActive(false);
        }

        if (Engines[48].gameObject.activeInHierarchy)
        {
            Engines[48].gameObject.SetActive(false);
        }

        if (Engines[49].gameObject.activeInHierarchy)
        {
            Engines[49].gameObject.SetActive(false);
        }

        if (Engines[50].gameObject.activeInHierarchy)
        {
            Engines[50].gameObject.SetActive(false);
        }

        if (Engines[51].gameObject.activeInHierarchy)
        {
            Engines[51].gameObject.SetActive(false);
        }

        if (Engines[52].gameObject.activeInHierarchy)
        {
            Engines[52].gameObject.SetActive(false);
        }

        if (Engines[53].gameObject.activeInHierarchy)
        {
            Engines[53].gameObject.SetActive(false);
        }

        if (Engines[54].gameObject.activeInHierarchy)
        {
            Engines[54].gameObject.SetActive(false);
        }

        if (Engines[55].gameObject.activeInHierarchy)
        {
            Engines[55].gameObject.SetActive(false);
        }

        if (Engines[56].gameObject.activeInHierarchy)
        {
            Engines[56].gameObject.SetActive(false);
        }

        if (Engines[57].gameObject.activeInHierarchy)
        {
            Engines[57].gameObject.SetActive(false);
        }

        if (Engines[58].gameObject.activeInHierarchy)
        {
            Engines[58].gameObject.SetActive(false);
        }

        if (Engines[59].gameObject.activeInHierarchy)
        {
            Engines[59].gameObject.SetActive(false);
        }

        // Resets the view to CameraMain, except when Subway is set outside the City scene.
        if (!Subway || Application.loadedLevelName == "City")
        {
            HideCabs();
        }

        // The front and station views are closed for the player train, because HideCabs does not
        // touch StationCamera1.
        if (!IsOppositeTrain)
        {
            if (StationCamera1 != null)
            {
                StationCamera1.gameObject.SetActive(false);
            }
            FrontCamera.gameObject.SetActive(false);
        }

        //Create Main Tender
        Tender.gameObject.SetActive(false);
        // All tenders are turned off first, so at most one is active after the selection below.
        TenderGreen.gameObject.SetActive(false);
        EmdF9B.gameObject.SetActive(false);
        TenderMalard.gameObject.SetActive(false);
        TenderNYCHudson.gameObject.SetActive(false);
        TenderChallenger.gameObject.SetActive(false);
        TenderBaldwin.gameObject.SetActive(false);
        TenderNorthern.gameObject.SetActive(false);
        ToyTenderBlue.gameObject.SetActive(false);
        ToyTenderGreen.gameObject.SetActive(false);
        ToyTenderRed.gameObject.SetActive(false);
        TenderJClass484.gameObject.SetActive(false);
        EmdF9BUP.gameObject.SetActive(false);
        TenderMogul.gameObject.SetActive(false);
        TenderSP4449.gameObject.SetActive(false);


        // In KidsScene only 32 to 37 and 40 are reachable: 38 and 39 jump to 40, and 41 wraps to
        // 32. Elsewhere, 32 to 38 all become 38, 40 becomes 41, and going past the last index
        // wraps to 0 with a one-time Score point.
        SelectedEngine++;
        if (Application.loadedLevelName == "KidsScene")
        {
            //other index start at 32
            if (SelectedEngine > 40)
            {
                SelectedEngine = 32;
            }

            if (SelectedEngine > 37)
            {
                SelectedEngine = 40;
            }
        }
        else
        {
            if (SelectedEngine > Engines.Length - 1)
            {
                SelectedEngine = 0;

                if (!EngineScoreEarned)
                {
                    EngineScoreEarned = true;
                    Score++;
                }

            }
            else if (SelectedEngine > 31 && SelectedEngine < 39)
            {
                SelectedEngine = 38;
            }
            else if (SelectedEngine == 40)
            {
                SelectedEngine = 41;
            }
        }



        //make sure speed info is within limits
        if (SplineCurvy.Speed >= TrainInformation.TrainInformation[SelectedEngine].CurvyTopSpeed)
        {
            // An engine that arrives at or above its new top speed is dropped to 4 below it, so 40
            // with a top of 40 becomes 36. The player-only clamp further down handles reverse
            // speeds.
            SplineCurvy.Speed = TrainInformation.TrainInformation[SelectedEngine].CurvyTopSpeed - 4;
        }

        // Most tender branches also point TenderController at the engine's spline.
        // BaldwinSteam1600 only activates its tender and leaves the tender's spline as it was.
        if (SelectedEngine == 2)
        {
            Tender.gameObject.SetActive(true);
            TenderController.Spline = SplineCurvy.Spline;
        }
        else if (SelectedEngine == BaldwinSteam1600)
        {
            TenderBaldwin.gameObject.SetActive(true);
        }
        else if (SelectedEngine == NorthernSteam694)
        {
            TenderNorthern.gameObject.SetActive(true);
            TenderController.Spline = SplineCurvy.Spline;
        }
        else if (SelectedEngine == 33)
        {
            ToyTenderGreen.gameObject.SetActive(true);
            TenderController.Spline = SplineCurvy.Spline;
        }
        else if (SelectedEngine == 34)
        {
            ToyTenderRed.gameObject.SetActive(true);
            TenderController.Spline = SplineCurvy.Spline;
        }
        else if (SelectedEngine == 35)
        {
            ToyTenderBlue.gameObject.SetActive(true);
            TenderController.Spline = SplineCurvy.Spline;
        }
        else if (SelectedEngine == JinpengSteamJClass484)
        {
            TenderJClass484.gameObject.SetActive(true);
            TenderController.Spline = SplineCurvy.Spline;
        }
        else if (SelectedEngine == EMD9176)
        {
            EmdF9BUP.gameObject.SetActive(true);
            TenderController.Spline = SplineCurvy.Spline;
        }
        else if (SelectedEngine == 12)
        {
            TenderGreen.gameObject.SetActive(true);
            TenderController.Spline = SplineCurvy.Spline;
        }
        else if (SelectedEngine == EMDF9)
        {
            EmdF9B.gameObject.SetActive(true);
            TenderController.Spline = SplineCurvy.Spline;
        }
        else if (SelectedEngine == MalardPeckett)
        {
            TenderMalard.gameObject.SetActive(true);
            TenderController.Spline = SplineCurvy.Spline;
        }
        else if (SelectedEngine == NYCHudsonS7J3442)
        {
            TenderNYCHudson.gameObject.SetActive(true);
            TenderController.Spline = SplineCurvy.Spline;
        }
        else if (SelectedEngine == ChallengerSteam)
        {
            TenderChallenger.gameObject.SetActive(true);
            TenderController.Spline = SplineCurvy.Spline;
        }
        else if (SelectedEngine == 46)
        {
            TenderMogul.gameObject.SetActive(true);
            TenderController.Spline = SplineCurvy.Spline;
        }
        else if (SelectedEngine == SP4449)
        {
            TenderSP4449.gameObject.SetActive(true);
            TenderController.Spline = SplineCurvy.Spline;
        }

        // Each preset is one below the set to show, because ChangeCars increments: P42's 4 gives
        // set 5, and 99 wraps to set 0. An engine with no preset keeps the previous CarIndex and
        // so moves on to the next set.
        if (SelectedEngine == P42)
        {
            CarIndex = 4;
        }
        else if (SelectedEngine == 6)
        {
            CarIndex = 3;
        }
        else if (SelectedEngine == 38)
        {
            CarIndex = 25;
        }
        else if (SelectedEngine == BaldwinSteam1600)
        {
            CarIndex = 13;
        }
        else if (SelectedEngine == NorthernSteam694)
        {
            CarIndex = 3;
        }
        else if (SelectedEngine == 11)
        {
            CarIndex = 28;
        }
        else if (SelectedEngine == 32)
        {
            CarIndex = 23;
        }
        else if (SelectedEngine == 33)
        {
            CarIndex = 23;
        }
        else if (SelectedEngine == 34)
        {
            CarIndex = 24;
        }
        else if (SelectedEngine == 35)
        {
            CarIndex = 23;
        }
        else if (SelectedEngine == 36)
        {
            CarIndex = 23;
        }
        else if (SelectedEngine == 37)
        {
            CarIndex = 24;
        }
        else if (SelectedEngine == 15)
        {
            CarIndex = 9;
        }
        else if (SelectedEngine == 9)
        {
            CarIndex = 8;
        }
        else if (SelectedEngine == EMD9176)
        {
            CarIndex = 8;
        }
        else if (SelectedEngine == 10)
        {
            CarIndex = 0;
        }
        else if (SelectedEngine == 0)
        {
            CarIndex = 14;
        }
        else if (SelectedEngine == NYCHudsonS7J3442)
        {
            CarIndex = 21;
        }
        else if (SelectedEngine == JinpengSteamJClass484)
        {
            CarIndex = 2;
        }
        else if (SelectedEngine == TE7)
        {
            CarIndex = 99;
        }
        else if (SelectedEngine == 4)
        {
            CarIndex = 19;
        }
        else if (SelectedEngine == 2)
        {
            CarIndex = 3;
        }
        else if (SelectedEngine == 1)
        {
            CarIndex = 18;
        }
        else if (SelectedEngine == 3)
        {
            CarIndex = 2;
        }
        else if (SelectedEngine == 7)
        {
            CarIndex = 2;
        }
        else if (SelectedEngine == 5)
        {
            CarIndex = 40;
        }
        else if (SelectedEngine == 12)
        {
            CarIndex = 21;
        }
        else if (SelectedEngine == 18)
        {
            CarIndex = 6;
        }
        else if (SelectedEngine == TrainOfTomorrow)
        {
            CarIndex = 7;
        }
        else if (SelectedEngine == 20)
        {
            CarIndex = 10;
        }
        else if (SelectedEngine == 21)
        {
            CarIndex = 20;
        }
        else if (SelectedEngine == SD7)
        {
            CarIndex = 29;
        }
        else if (SelectedEngine == ES44DC)
        {
            CarIndex = 39;
        }
        else if (SelectedEngine == EMDF9)
        {
            CarIndex = 5;
        }
        else if (SelectedEngine == MalardPeckett)
        {
            CarIndex = 99;
        }
        else if (SelectedEngine == ALCOC420)
        {
            CarIndex = 15;
        }
        else if (SelectedEngine == TGV)
        {
            CarIndex = 17;
        }
        else if (SelectedEngine == ChallengerSteam)
        {
            CarIndex = 99;
        }
        else if (SelectedEngine == P3Peppercorn)
        {
            CarIndex = 22;
        }
        else if (SelectedEngine == GG1Electric)
        {
            CarIndex = 99;
        }
        else if (SelectedEngine == 43)
        {
            CarIndex = 26;
        }
        else if (SelectedEngine == 44)
        {
            CarIndex = 27;
        }
        else if (SelectedEngine == GP40MacA)
        {
            CarIndex = 9;
        }
        else if (SelectedEngine == 46)
        {
            CarIndex = 99;
        }
        else if (SelectedEngine == 47)
        {
            CarIndex = 30;
        }
        else if (SelectedEngine == 48)
        {
            CarIndex = 31;
        }
        else if (SelectedEngine == 49)
        {
            CarIndex = 32;
        }
        else if (SelectedEngine == 50)
        {
            CarIndex = 33;
        }
        else if (SelectedEngine == 51)
        {
            CarIndex = 34;
        }
        else if (SelectedEngine == 13)
        {
            CarIndex = 1;
        }
        else if (SelectedEngine == 52)
        {
            CarIndex = 35;
        }
        else if (SelectedEngine == SP4449)
        {
            CarIndex = 36;
        }
        else if (SelectedEngine == GEAC4400CW)
        {
            CarIndex = 37;
        }
        else if (SelectedEngine == SantaFeE1)
        {
            CarIndex = 38;
        }
        else if (SelectedEngine == BRClass66)
        {
            CarIndex = 41;
        }
        else if (SelectedEngine == 57)
        {
            CarIndex = 3;
        }
        else if (SelectedEngine == E2Class)
        {
            CarIndex = 21;
        }
        else if (SelectedEngine == GP9)
        {
            CarIndex = 42;
        }

        // Driven marks this engine as used in TrainInformation once it is shown and its cars are
        // set.
        Engines[SelectedEngine].gameObject.SetActive(true);
        ChangeCars();
        TrainInformation.TrainInformation[SelectedEngine].Driven = true;

        // Player-only clamp to ±CurvyTopSpeed. After the clamp above, forward speed is already
        // below the top, so this in effect limits reverse: -50 with a top of 40 becomes -40.
        if (!IsOppositeTrain)
        {
            if (SplineCurvy.Speed > TrainInformation.TrainInformation[SelectedEngine].CurvyTopSpeed)
            {
                SplineCurvy.Speed = TrainInformation.TrainInformation[SelectedEngine].CurvyTopSpeed;

            }
            else if (SplineCurvy.Speed < TrainInformation.TrainInformation[SelectedEngine].CurvyTopSpeed * -1)
            {
                SplineCurvy.Speed = TrainInformation.TrainInformation[SelectedEngine].CurvyTopSpeed * -1;
            }
        }

        PlayEngineSound();
        RegulateBottomSteam();

        // This also covers the opposite train, for which PlayEngineSound returns before touching
        // animations.
        if (SplineCurvy.Speed == 0)
        {
            StopTrainAnimations();
        }
    }

    /// <summary>
    /// Stops every legacy animation on TrainAnimations. Each object must carry an Animation
    /// component.
    /// </summary>
    public void StopTrainAnimations()
    {
        foreach (GameObject animate in TrainAnimations)
        {
            animate.GetComponent<Animation>().Stop();
        }
    }

    /// <summary>
    /// Plays each object's default clip. PlayEngineSound calls this on every speed change while
    /// moving, and AdjustAnimationSpeed sets the playback rate.
    /// </summary>
    public void StartTrainAnimations()
    {
        foreach (GameObject animate in TrainAnimations)
        {
            animate.GetComponent<Animation>().Play();
        }
    }

    /// <summary>
    /// Shows the low steam effect only for a steam engine moving at 6 or less in either direction,
    /// and never in KidsScene. A speed of 6 or -6 keeps it on, while 6.5 turns it off.
    /// </summary>
    public void RegulateBottomSteam()
    {
        if (Application.loadedLevelName == "KidsScene")
        {
            BottomSteam.gameObject.SetActive(false);
        }
        else
        {
            if (SplineCurvy.Speed > 6 || SplineCurvy.Speed < -6)
            {
                BottomSteam.gameObject.SetActive(false);
            }
            else
            {

                if (!IsOppositeTrain)
                {

                    if (TrainInformation.TrainInformation[SelectedEngine].Steam)
                    {
                        BottomSteam.gameObject.SetActive(true);
                    }
                    else
                    {
                        BottomSteam.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // The opposite train reads the steam flag from the player's TrainInformation
                    // at its own SelectedEngine.
                    if (OppositeEngine.TrainInformation.TrainInformation[SelectedEngine].Steam)
                    {
                        BottomSteam.gameObject.SetActive(true);
                    }
                    else
                    {
                        BottomSteam.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Player-only. It passes the current speed and the engine's top speed to that engine's
    /// SoundManager, then starts or stops the rod animations to match. GoFaster, GoSlower, Start
    /// and ChangeEngines all call it.
    /// </summary>
    public void PlayEngineSound()
    {
        if (IsOppositeTrain)
        {
            return;
        }

        EngineInfo TI;
        // Falls back to the OppositeEngine's records when this controller has no TrainInformation
        // of its own.
        if (TrainInformation != null)
        {
            TI = TrainInformation.TrainInformation[SelectedEngine];
        }
        else
        {
            TI = OppositeEngine.TrainInformation.TrainInformation[SelectedEngine];
        }

        MySoundManager[SelectedEngine].PlayEngineSound(SplineCurvy.Speed, TI.CurvyTopSpeed);

        if (SplineCurvy.Speed == 0)
        {
            StopTrainAnimations();
        }
        else
        {
            StartTrainAnimations();
        }


    }

    public void PlayHorn()
    {
        MySoundManager[SelectedEngine].PlayHorn();
    }


}
