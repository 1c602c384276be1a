/*
 * Keeps a line of cars spaced behind an engine on a Curvy spline, recomputed every frame. Update
 * refreshes splines and tags, then calls CoupleLogic, ToggleSplineWalkers, AdjustSpeed and
 * SpaceCars in that order, so a coupling found this frame already affects which walkers run, their
 * speed and their placement. SpaceCars places Carts[0] behind the engine, its tender or the helper
 * engine, then chains each later cart behind the one before it through CartDistance. Coupling
 * state lives in CoupleController and crash state in the static TrainController.Crashed. Start
 * must run first, and only a train that is not the opposite train gets a coupleController; the
 * opposite-train paths return or branch before they would read it.
 */
using UnityEngine;


public class CartSpacer : MonoBehaviour
{

    public TrainController trainController;
    /// <summary>
    /// Ordered front to back: Carts[0] follows the engine, tender or helper engine, and each later
    /// entry follows the entry before it.
    /// </summary>
    public SplineWalkerDistance[] Carts;
    /// <summary>
    /// Gap between consecutive carts; it also feeds the first cart's gap and the coupling buffer in
    /// CoupleLogic.
    /// </summary>
    public float Distance;
    public float InitDistanceOffset;
    public bool Init;

    /// <summary>
    /// True when this spacer belongs to a helper engine; its cars then always follow the engine's
    /// speed and skip the coupling checks.
    /// </summary>
    public bool DoubleEngine;
    public DoubleEngineController doubleEngineController;
    public CoupleController coupleController;
    /// <summary>
    /// CoupleLogic measures the back-coupling distance from the engine to this point.
    /// </summary>
    public Transform RearCoupler;
    public ConnectionController connectionController;

    public CrashHandler crashHandler;

    /// <summary>
    /// Puts every cart on the engine's current spline so that the distances set later by
    /// CartDistance are measured along the same curve.
    /// </summary>
    void Start()
    {
        foreach (SplineWalkerDistance walker in Carts)
        {

            walker.Spline = trainController.SplineCurvy.Spline;
        }

        doubleEngineController = GameObject.FindGameObjectWithTag("DoubleEngine").GetComponentInChildren<DoubleEngineController>();


        if (!trainController.IsOppositeTrain)
        {
            coupleController = trainController.gameObject.GetComponent<CoupleController>();
            crashHandler = trainController.gameObject.GetComponent<CrashHandler>();
        }
    }

    /// <summary>
    /// Walkers are switched back on only while no crash is flagged, so re-enabling this component
    /// cannot restart cars that CrashHandler has stopped.
    /// </summary>
    public void OnEnable()
    {
        
        foreach (SplineWalkerDistance walker in Carts)
        {
            if (!TrainController.Crashed)
            {
                walker.enabled = true;
            } 
        }
    }

    /// <summary>
    /// Ignores its argument and returns a fixed per-engine length; SpaceCars subtracts it from the
    /// first cart's gap only when a tender is active. Engines with no case get 4.1.
    /// </summary>
    private float GetCustomDistance(float distance)
    {
        if (trainController.SelectedEngine == TrainController.EMDF9)
        {
            distance = 9.9f;
        }
        else if (trainController.SelectedEngine == TrainController.EMD9176)
        {
            distance = 9.9f;
        }
        else if (trainController.SelectedEngine == TrainController.MalardPeckett)
        {
            distance = 5.4f;
        }
        else if (trainController.SelectedEngine == TrainController.NYCHudsonS7J3442)
        {
            distance = 8.4f;
        }
        else if (trainController.SelectedEngine == TrainController.ChallengerSteam)
        {
            distance = 9.8f;
        }
        else if (trainController.SelectedEngine == TrainController.BaldwinSteam1600)
        {
            distance = 2f;
        }
        else if (trainController.SelectedEngine == TrainController.NorthernSteam694)
        {
            distance = 11.5f;
        }
        else if (trainController.SelectedEngine == 33)
        {
            distance = 5.9f;
        }
        else if (trainController.SelectedEngine == 34)
        {
            distance = 5.9f;
        }
        else if (trainController.SelectedEngine == 35)
        {
            distance = 5.9f;
        }
        else if (trainController.SelectedEngine == TrainController.JinpengSteamJClass484)
        {
            distance = 8.2f;
        }
        else if (trainController.SelectedEngine == 46)
        {
            distance = 1.5f;
        }
        else
        {
            distance = 4.1f;
        }

        return distance;
    }

    /// <summary>
    /// Sets c's spline distance to (max - 0.15) behind t. It does nothing when both walkers have a
    /// spline and the spline names differ, so a cart on another track is not pulled onto the wrong
    /// curve.
    /// </summary>
    public void CartDistance(SplineWalkerDistance c, SplineWalkerDistance t, float max)
    {

        if (c.Spline != null && t.Spline != null && c.Spline.name != t.Spline.name)
        {
            return;
        }
        //Go to Upper Track
        if (c.Speed < 0 && c.Spline.name != "MainSpline" && c.Distance <= 0)
        {
            c.AdditionalTags = "UpperTrack";
        }
        if (connectionController != null && connectionController.Straight && c.Spline.name == "MainSpline" && c.Distance > 0)
        {
            c.AdditionalTags = "MainTrack";
        }
        if (t.Spline != null)
        {
            // Wrap-around when the target is too close to the start. Example: t.Distance 3 and max
            // 5 give 3 - 4.85 = -1.85, so on a 500-long spline c goes to 498.15. On other splines
            // the negative value is stored as it is.
            if (t.Distance - (max - 0.15f) <= 0 && (t.Spline.name == "MainSpline" || trainController.IsOppositeTrain))
            {
                c.Distance = c.Spline.Length + (t.Distance - (max - 0.15f));
            }
            else
            {
                c.Distance = t.Distance - (max - 0.15f);
            }
        }
        else
        {
            c.Distance = t.Distance - (max - 0.15f);
        }      
    }

    /// <summary>
    /// Each frame does one pass of the spacing work; the four calls at the end depend on their
    /// order.
    /// </summary>
    private void Update()
    {
        if (trainController.IsOppositeTrain)
        {

            foreach (SplineWalkerDistance walker in Carts)
            {

                // An opposite train picks up the engine's spline every frame, so its cars follow
                // any track change the engine makes.
                walker.Spline = trainController.SplineCurvy.Spline;

            }
        }
        else
        {
            if (trainController.GetTenderActive()) {
            }
            if (trainController.SplineCurvy.Speed < 0 && trainController.SplineCurvy.Spline.name != "MainSpline" && trainController.SplineCurvy.Distance <= 0)
            {
                trainController.SplineCurvy.AdditionalTags = "UpperTrack";
            }
        }
        CoupleLogic();
        ToggleSplineWalkers();
        AdjustSpeed();
        SpaceCars();
    }

    /// <summary>
    /// When the main train is uncoupled at both ends and is not a helper, its carts are frozen. A
    /// coupled main train is left alone here, because CoupleLogic and OnEnable turn its walkers on.
    /// </summary>
    public void ToggleSplineWalkers()
    {

        if (trainController.IsOppositeTrain) { return; }

        if (!coupleController.IsCoupled && !coupleController.IsBackCoupled && !DoubleEngine)
        {
            foreach (SplineWalkerDistance walker in Carts)
            {
                walker.enabled = false;
            }
        }
        else if (DoubleEngine)
        {
            foreach (SplineWalkerDistance walker in Carts)
            {
                if (!TrainController.Crashed)
                {
                    walker.enabled = true;
                }
            }
        }
    }

    /// <summary>
    /// Works only for the main, non-helper train and only while Carts[0] is on a spline with the
    /// same name as the engine's.
    /// </summary>
    private void CoupleLogic()
    {
        if (trainController.IsOppositeTrain) return;

        if (DoubleEngine) { return; }

        if (Carts[0].Spline.name != trainController.SplineCurvy.Spline.name) return;

        // Distance the engine must come within to front-couple. Example: Distance 10 and
        // InitDistanceOffset 2 give 13; an active tender on engine 2 adds 4.2, giving 17.2.
        float BufferMinDistance = Distance + InitDistanceOffset + 1f;

        if (doubleEngineController.DoubleEngineEnabled)
        {
            // The helper engine is looked up by the selected engine's index, and its own spacing
            // is added so that its length counts toward the buffer.
            CartSpacer cs = doubleEngineController.DoubleEngines[trainController.SelectedEngine].GetComponent<CartSpacer>();

            BufferMinDistance += cs.Distance + cs.InitDistanceOffset + 1;
        }

        if (trainController.GetTenderActive())
        {
            if (trainController.SelectedEngine == 2)
            {
                BufferMinDistance += 4.2f;
            }
            else if (trainController.SelectedEngine == 12)
            {
                BufferMinDistance += 5.1f;
            }
            else if (trainController.SelectedEngine == TrainController.NYCHudsonS7J3442)
            {
                BufferMinDistance += 8.2f;
            }
            else if (trainController.SelectedEngine == TrainController.EMDF9)
            {
                BufferMinDistance += 9.4f;
            }
            else if (trainController.SelectedEngine == TrainController.MalardPeckett)
            {
                BufferMinDistance += 5.1f;
            }
            else if (trainController.SelectedEngine == TrainController.ChallengerSteam)
            {
                BufferMinDistance += 9.2f;
            }
            else if (trainController.SelectedEngine == TrainController.NorthernSteam694)
            {
                BufferMinDistance += 11f;
            }
            else if (trainController.SelectedEngine == TrainController.JinpengSteamJClass484)
            {
                BufferMinDistance += 8.2f;
            }
            else if (trainController.SelectedEngine == TrainController.EMD9176)
            {
                BufferMinDistance += 9.4f;
            }
            else if (trainController.SelectedEngine == 46)
            {
                BufferMinDistance += 1.1f;
            }
            else if (trainController.SelectedEngine == TrainController.SP4449)
            {
                BufferMinDistance += 7.1f;
            }
            else
            {
                BufferMinDistance += 8.8f;
            }
        }

        // A speed of exactly zero takes the front-coupling branch. This check runs on every frame
        // that the cart is within the buffer, and each time it sets the flag and plays the sound.
        if (trainController.SplineCurvy.Speed <= 0)
        {

            if (Vector3.Distance( Carts[0].transform.position, trainController.transform.position) < BufferMinDistance)
            {

                coupleController.IsCoupled = true;

                coupleController.PlayCoupleSound();
                Debug.Log("Front Couple");
                foreach (SplineWalkerDistance walker in Carts)
                {
                    if (!TrainController.Crashed)
                    {
                        walker.enabled = true;
                    }
                }
            }
        }
        else if (trainController.SplineCurvy.Speed > 0)
        {

            // Back coupling uses a per-engine threshold from TrainInformation instead of the
            // computed buffer, and BackCouple leaves IsCoupled false.
            if (Vector3.Distance(trainController.transform.position, RearCoupler.position) <= trainController.TrainInformation.TrainInformation[trainController.SelectedEngine].BackCoupleDistance)
            {

                coupleController.BackCouple();

                Debug.Log("Back Couple");

                foreach (SplineWalkerDistance walker in Carts)
                {
                    if (!TrainController.Crashed)
                    {
                        walker.enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opposite and helper trains always copy the engine's speed. A main train stops its carts when
    /// uncoupled at both ends and copies the speed when either coupling flag is set.
    /// </summary>
    private void AdjustSpeed()
    {
        if (trainController.IsOppositeTrain || DoubleEngine)
        {
            foreach (SplineWalkerDistance walker in Carts)
            {
                walker.Speed = trainController.SplineCurvy.Speed;
            }
        }
        else if (!coupleController.IsCoupled && !coupleController.IsBackCoupled)
        {
            foreach (SplineWalkerDistance walker in Carts)
            {
                walker.Speed = 0;
            }

        }
        else if (coupleController.IsCoupled || coupleController.IsBackCoupled)
        {
            foreach (SplineWalkerDistance walker in Carts)
            {
                walker.Speed = trainController.SplineCurvy.Speed;
            }
        }
    }


    private void SpaceCars()
    {
        // A main train that is only back-coupled, with IsCoupled false, is not spaced here at all.
        if (!trainController.IsOppositeTrain && !DoubleEngine)
        {

            if (!coupleController.IsCoupled)
            {
                return;
            }

        }

        float CustomDistance = GetCustomDistance(Distance);
        float TenderOffset = 8.8f;

        foreach(SplineWalkerDistance walker in Carts)
        {
            // Every cart takes the engine walker's tags, so carts and engine carry the same tags
            // when the spline evaluates them.
            walker.AdditionalTags = trainController.gameObject.GetComponent<SplineWalkerDistance>().AdditionalTags;
        }


        Init = true;

        if (trainController.GetTenderActive())
        {
            // The tender sits a fixed 8.8 behind the engine, and the first cart is then placed
            // behind the tender.
            CartDistance(trainController.TenderController, trainController.SplineCurvy, TenderOffset);

            // Example: Distance 15, SizeOffset 2, InitDistanceOffset 1 and a custom length of 5.4
            // give d = 8.6, which places the first cart 8.45 behind the tender.
            float d = Distance - trainController.TrainInformation.TrainInformation[trainController.SelectedEngine].SizeOffset + InitDistanceOffset - CustomDistance;
            CartDistance(Carts[0], trainController.TenderController, d);
        }
        else
        {
            float d = Distance - trainController.TrainInformation.TrainInformation[trainController.SelectedEngine].SizeOffset + InitDistanceOffset;

            if (doubleEngineController.DoubleEngineEnabled && !DoubleEngine && !trainController.IsOppositeTrain)
            {
                // With a helper engine running, the main train's first cart hangs off that helper
                // engine and not off the engine itself.
                CartDistance(Carts[0], doubleEngineController.ActiveDoubleEngine, d);
            }
            else
            {
                CartDistance(Carts[0], trainController.SplineCurvy, d);
            }
        }



        // The loop must run in index order, because each cart is placed from its predecessor's
        // distance as set on the step before.
        for (int i = 0; i < Carts.Length - 1; i++)
        {
            CartDistance(Carts[i + 1], Carts[i], Distance);
        }
    }
}
