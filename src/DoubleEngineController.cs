/*
 * Shows one extra engine model matching the train's selected engine and updates the two
 * double-engine buttons every frame. The player's train changes the state through
 * ToggleDoubleEngine. A controller on an opposite train instead copies its
 * MasterDoubleEngineController's on/off state every frame. DoubleEngines is indexed by
 * trainController.SelectedEngine, so it needs an entry for every selectable engine, and a "Blank"
 * tag marks an engine that has no double engine.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DoubleEngineController : MonoBehaviour
{
    public TrainController trainController;
    public bool DoubleEngineEnabled;
    public Transform[] DoubleEngines;
    public SplineWalkerDistance ActiveDoubleEngine;
    public Button DoubleEngineButton;
    public Button NewDoubleEngineButton;
    public DoubleEngineController MasterDoubleEngineController;

    // Start is called before the first frame update
    void Start()
    {
        // The game starts with every double engine hidden and the flag cleared.
        TurnOffDoubleEngine();
    }
    public void TurnOnDoubleEngine() {
        DoubleEngineEnabled = true;
        // Hides every entry first so that only the selected engine's double can remain visible.
        foreach (Transform dbEngines in DoubleEngines) {
            dbEngines.gameObject.SetActive(false);
        }
        // A "Blank"-tagged entry has no double engine, so turning on falls back to turning off and
        // the flag ends up false.
        if (DoubleEngines[trainController.SelectedEngine].gameObject.tag != "Blank") {
            DoubleEngines[trainController.SelectedEngine].gameObject.SetActive(true);
            // Caches the walker found on the shown engine or on one of its children.
            ActiveDoubleEngine = DoubleEngines[trainController.SelectedEngine].GetComponentInChildren<SplineWalkerDistance>();
        }
        else
        {
            TurnOffDoubleEngine();
        }
    }
    public void TurnOffDoubleEngine()
    {
        DoubleEngineEnabled = false;
        foreach (Transform dbEngines in DoubleEngines){
            dbEngines.gameObject.SetActive(false);
        }
    }
    public void ToggleDoubleEngine()
    {
        if (DoubleEngineEnabled){
            TurnOffDoubleEngine();
        }
        else {
            TurnOnDoubleEngine();
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (!trainController.IsOppositeTrain) {
            // Turns the feature off once the selected double engine is no longer active in the
            // hierarchy, for example when it or a parent was disabled elsewhere.
            if (!DoubleEngines[trainController.SelectedEngine].gameObject.activeInHierarchy) {
                TurnOffDoubleEngine();
            }
            // Tracing the branches: a Blank entry always hides both buttons, and a passenger train
            // standing still hides them. In every other case they show, including a moving
            // passenger train.
            if (DoubleEngines[trainController.SelectedEngine].gameObject.tag == "Blank" || trainController.SplineCurvy.Speed == 0) {
                if (trainController.IsPassengerTrain()) {
                    DoubleEngineButton.gameObject.SetActive(false);
                    NewDoubleEngineButton.gameObject.SetActive(false);
                }
                else if (DoubleEngines[trainController.SelectedEngine].gameObject.tag != "Blank") {
                    DoubleEngineButton.gameObject.SetActive(true);
                    NewDoubleEngineButton.gameObject.SetActive(true);
                }
                else {
                    DoubleEngineButton.gameObject.SetActive(false);
                    NewDoubleEngineButton.gameObject.SetActive(false);
                }
            }
            else {
                DoubleEngineButton.gameObject.SetActive(true);
                NewDoubleEngineButton.gameObject.SetActive(true);
            }

        }   
        else {
            // An opposite train follows its master's state every frame. Calling TurnOnDoubleEngine
            // each frame also fetches ActiveDoubleEngine again.
            if (MasterDoubleEngineController != null) {
                if (MasterDoubleEngineController.DoubleEngineEnabled) {
                    TurnOnDoubleEngine();
                }
                else if (!MasterDoubleEngineController.DoubleEngineEnabled) {
                    TurnOffDoubleEngine();
                }
            }
        }
    }
}
