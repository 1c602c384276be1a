/*
 * Detects derailments and recovers from them. While no crash is flagged, Update measures the angle
 * between this object and Car0. When the train runs within 2 of its top speed and that angle
 * exceeds the level's limit, DoCrash disables spline following, adds colliders and rigidbodies,
 * pushes the engine and its coupled cars (or the tender only), and sets both the instance and the
 * static crash flags. While crashed, OnGUI shows a message and starts AfterCrash, which about five
 * seconds later removes the rigidbodies, restarts the walkers and clears the flags. Setting the
 * "CrashesEnabled" preference to the exact text "False" turns crash detection off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrashHandler : MonoBehaviour
{
    public GUIStyle TextSkin;
    public SplineWalkerDistance SplineCurvy;

    public GameObject[] CarsWalker;
    public GameObject Car0;

    public AudioClip AudioCrash;
    public AudioClip AudioCrash2;
    public TrainInfo TrainInformation;
    public TrainController Engine;

    /// <summary>
    /// Angle in degrees from Quaternion.Angle, so it is never negative and each lower bound in
    /// Crash always holds.
    /// </summary>
    private float LastRot;
    public bool Crashed;

    public CoupleController coupleController;
    /// <summary>
    /// Makes sure that only the first of the many AfterCrash coroutines started from OnGUI does any
    /// work.
    /// </summary>
    private bool DelayStarted;
    private bool CrashesEnabled = true;

    public AudioSource CrashSoundSource;
    public bool GoBackAfterCrash;
    public bool TrackEndCrash;
    private LanguageManager thisLanguageManager;

    void Start()
    {
        thisLanguageManager = LanguageManager.Instance;
        if (PlayerPrefs.GetString("CrashesEnabled") != null && PlayerPrefs.GetString("CrashesEnabled") == "False")
        {
            CrashesEnabled = false;
        }

        Engine = GameObject.FindGameObjectWithTag("Player").GetComponent<TrainController>();
    }

    void Update()
    {
        if (!Crashed)
        {
            LastRot = Quaternion.Angle(transform.rotation, Car0.transform.rotation);
            Crash();
        }
    }

    private void Crash()
    {
        if (!CrashesEnabled)
        {
            return;
        }

        // Crashes are judged only near top speed. Example: a CurvyTopSpeed of 30 means any speed
        // below 28 returns here.
        if (SplineCurvy.Speed < TrainInformation.TrainInformation[Engine.SelectedEngine].CurvyTopSpeed - 2)
        {
            return;
        }

        Debug.Log("Last Rot: " + LastRot);


        if (Application.loadedLevelName == "Metro")
        {
            if (LastRot > -4 && LastRot < 4)
            {
                return;
            }
        }
        else if (Application.loadedLevelName == "MountainTrail")
        {
            if (LastRot > -5 && LastRot < 5)
            {
                return;
            }
        }
        else if (Application.loadedLevelName == "EnglishCountry")
        {
            if (LastRot > -10 && LastRot < 10)
            {
                return;
            }
        }
        else if (Application.loadedLevelName == "FarmLand")
        {
            if (LastRot > -1.5 && LastRot < 1.5)
            {
                return;
            }
        }
        else if (Application.loadedLevelName == "Desert")
        {
            if (LastRot > -1.13 && LastRot < 1.13)
            {
                return;
            }
        }
        else if (Application.loadedLevelName == "Subway")
        {
            if (LastRot > -0.6 && LastRot < 0.6)
            {
                return;
            }
        }
        else if (Application.loadedLevelName == "City")
        {
            if (LastRot > -0.6 && LastRot < 0.6)
            {
                return;
            }
        }
        else if (Application.loadedLevelName == "AirportRun")
        {
            if (LastRot > -2.5f && LastRot < 2.5f)
            {
                return;
            }
        }
        else
        {
            // Levels with no case of their own allow up to 9 degrees.
            if (LastRot > -9 && LastRot < 9)
            {
                return;
            }
        }

        DoCrash(true);
    }

    /// <summary>
    /// The sounds play at 0, 0.5 and 1 s, and recovery follows 4 s later, 5 s after the first
    /// sound.
    /// </summary>
    private IEnumerator AfterCrash()
    {


        if (!DelayStarted)
        {
            DelayStarted = true;

            CrashSoundSource.PlayOneShot(AudioCrash, 0.9f);

            yield return new WaitForSeconds(0.5f);

            CrashSoundSource.PlayOneShot(AudioCrash2, 0.9f);

            yield return new WaitForSeconds(0.5f);

            CrashSoundSource.PlayOneShot(AudioCrash, 0.9f);

            yield return new WaitForSeconds(4);


            // Removing the rigidbody gives the transform back to the spline walker, which is
            // re-enabled just below at speed 1.
            Destroy(GetComponent<Rigidbody>());

            SplineCurvy.enabled = true;
            SplineCurvy.Speed = 1;

            if (GoBackAfterCrash)
            {
                // Example: a distance of 150 becomes -50, which is below 10 and is reset to 100.
                SplineCurvy.Distance -= 200;
                GoBackAfterCrash = false;

                if (SplineCurvy.Distance < 10)
                {
                    SplineCurvy.Distance = 100;
                }

            }

            CarsWalker = GameObject.FindGameObjectsWithTag("Cars");

            // The same rule as DoCrash decides which objects are restored: every "Cars" object
            // when coupled, otherwise only the one named "Tender".
            if (coupleController.IsCoupled || coupleController.IsBackCoupled)
            {

                foreach (GameObject go in CarsWalker)
                {
                    go.GetComponent<SplineWalkerDistance>().enabled = true;
                    go.GetComponent<SplineWalkerDistance>().Speed = 1;

                    Destroy(go.gameObject.GetComponent<Rigidbody>());

                }
            }
            else
            {
                foreach (GameObject go in CarsWalker)
                {
                    if (go.name == "Tender")
                    {
                        go.GetComponent<SplineWalkerDistance>().enabled = true;
                        go.GetComponent<SplineWalkerDistance>().Speed = 1;

                        Destroy(go.gameObject.GetComponent<Rigidbody>());

                    }
                }
            }

            Crashed = false;
            TrainController.Crashed = Crashed;
            DelayStarted = false;

            TrackEndCrash = false;
        }
    }

    /// <summary>
    /// forwardCrash selects the direction of the 400-unit push along the engine's forward axis.
    /// </summary>
    public void DoCrash(bool forwardCrash)
    {

        if (forwardCrash)
        {
            Debug.Log("Forward Crash: " + transform.forward);
        }
        else
        {
            Debug.Log("Backward Crash: " + transform.forward);
        }


        // Colliders are added before the rigidbody, so the new physics body has shapes to collide
        // with.
        TraverseHierarchy(transform);

        SplineCurvy.enabled = false;
        SplineCurvy.Speed = 0;

        gameObject.AddComponent<Rigidbody>();

        if (forwardCrash)
        {
            GetComponent<Rigidbody>().AddForce((GetComponent<Rigidbody>().transform.forward) * 400);
        }
        else
        {
            GetComponent<Rigidbody>().AddForce((GetComponent<Rigidbody>().transform.forward) * 400 * -1);
        }

        // The crash counter rises only on the change from not crashed to crashed, not on repeated
        // calls.
        if (!Crashed)
        {
            TrainController.Crashes++;
        }

        Crashed = true;
        TrainController.Crashed = Crashed;
        Engine.TrainInformation.TrainInformation[Engine.SelectedEngine].Crashed = true;
        CarsWalker = GameObject.FindGameObjectsWithTag("Cars");

        if (coupleController.IsCoupled || coupleController.IsBackCoupled)
        {

            // Every object tagged "Cars" is pushed along its own forward axis, and its walker is
            // disabled so that it stops overriding the physics.
            foreach (GameObject go in CarsWalker)
            {
                TraverseHierarchy(go.gameObject.transform);
                go.gameObject.AddComponent<Rigidbody>();
                go.gameObject.transform.GetComponent<Rigidbody>().AddForce(go.gameObject.transform.forward * 400);

                SplineWalkerDistance swd = go.GetComponent<SplineWalkerDistance>();

                if (swd != null)
                {
                    swd.enabled = false;
                }

            }
        }
        else
        {
            foreach (GameObject go in CarsWalker)
            {
                if (go.name == "Tender")
                {
                    TraverseHierarchy(go.gameObject.transform);
                    go.gameObject.AddComponent<Rigidbody>();
                    go.gameObject.transform.GetComponent<Rigidbody>().AddForce(go.gameObject.transform.forward * 400);

                    go.GetComponent<SplineWalkerDistance>().enabled = false;
                }
            }
        }

        AchievementStatus.EarnAchievements("Crasher");

        if (Engine.IsPassengerTrain())
        {
            AchievementStatus.PassengerCrashCount++;
        }
        else
        {
            AchievementStatus.FreightCrashCount++;
        }

        // These awards are re-checked after every crash once a count reaches 10.
        if (AchievementStatus.PassengerCrashCount >= 10)
        {
            AchievementStatus.EarnAchievements("Passenger Crasher");
        }

        if (AchievementStatus.FreightCrashCount >= 10)
        {
            AchievementStatus.EarnAchievements("Freight Crasher");
        }
    }

    void TraverseHierarchy(Transform parent)
    {
        // Particle systems get no collider, so effects do not collide, and a mesh that has a box
        // collider from an earlier crash gets no second one.
        if (parent.gameObject.GetComponent<MeshRenderer>() != null && parent.gameObject.GetComponent<ParticleSystem>() == null && parent.gameObject.GetComponent<BoxCollider>() == null)
        {
            parent.gameObject.AddComponent<BoxCollider>();
        }

        // Recurses depth-first through every descendant, so nested meshes also get colliders.
        foreach (Transform child in parent)
        {
            TraverseHierarchy(child);
        }
    }

    public void OnGUI()
    {
        if (Crashed)
        {
            int xpos = Screen.width / 2;
            float ypos = Screen.height / 2f;

            // A track-end crash shows fixed text; other crashes use the localized "Crash.Message"
            // entry.
            if (TrackEndCrash)
            {
                GUI.Label(new Rect(xpos - 180, ypos - 25, 300, 50), "       Crashed!    ", TextSkin);
            }
            else
            {
                GUI.Label(new Rect(xpos - 180, ypos - 25, 300, 50), thisLanguageManager.GetTextValue("Crash.Message"), TextSkin);
            }

            // Runs on every OnGUI call while crashed; the DelayStarted flag in AfterCrash stops
            // the extra coroutines from repeating the recovery.
            StartCoroutine(AfterCrash());
        }
    }
}
