/*
 * Keeps a coupled car's spline walker a fixed distance from the neighbour it is coupled to. When
 * the car is on the same spline as the train's lead walker, each frame it compares distances to
 * decide whether it trails or leads that walker. It then copies speed from the chosen neighbour
 * and tags from the train's lead walker, and when it shares the neighbour's spline it sets its own
 * distance one MyWidth away.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FlexibleCarSpacer : MonoBehaviour
{
    public SplineWalkerDistance MyWalker;
    public TrainController MyTrainController;
    public FlexibleCarSpacer FrontCoupledTo;
    public FlexibleCarSpacer BackCoupledTo;
    public Transform RearCoupler;
    public Transform FrontCoupler;
    public float MyWidth;
    public bool FrontCoupled;
    public bool BackCoupled;

    // Start is called before the first frame update
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {
        if (MyWalker.Spline.name == MyTrainController.SplineCurvy.Spline.name) {
            if (BackCoupledTo != null || FrontCoupledTo != null) {
                // A smaller distance than the lead walker means front-coupled. Equal distances
                // leave both flags unchanged.
                if (MyWalker.Distance < MyTrainController.SplineCurvy.Distance) {
                    FrontCoupled = true;
                    BackCoupled = false;
                }
                else if (MyWalker.Distance > MyTrainController.SplineCurvy.Distance) {
                    BackCoupled = true;
                    FrontCoupled = false;
                }
            }
        }

        if (BackCoupledTo != null && BackCoupled) {
            MyWalker.Speed = BackCoupledTo.MyWalker.Speed;
            MyWalker.AdditionalTags = MyTrainController.SplineCurvy.AdditionalTags;
            if (MyWalker.Spline.name == BackCoupledTo.MyWalker.Spline.name) {
                // For example, a back neighbour at distance 50 with MyWidth 8 places this car at
                // 58.
                MyWalker.Distance = BackCoupledTo.MyWalker.Distance + MyWidth;
            }
        }
        else if (FrontCoupledTo != null && FrontCoupled) {
            MyWalker.Speed = FrontCoupledTo.MyWalker.Speed;
            MyWalker.AdditionalTags = MyTrainController.SplineCurvy.AdditionalTags;
            if (MyWalker.Spline.name == FrontCoupledTo.MyWalker.Spline.name) {
                MyWalker.Distance = FrontCoupledTo.MyWalker.Distance - MyWidth;
            }
        }

        // When the train reverses and this car is moving on any spline other than "MainSpline"
        // within its first 100 units of distance, its tag is switched to "UpperTrack".
        if (MyTrainController.SplineCurvy.Speed < 0 && MyWalker.Speed != 0 && MyWalker.Spline.name != "MainSpline" &&  MyWalker.Distance <= 100) {
            Debug.Log("Backwards UperTrack");
            MyWalker.AdditionalTags = "UpperTrack";
        }
    }
}
