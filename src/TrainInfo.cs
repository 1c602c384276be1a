using UnityEngine;

/// <summary>
/// Holds the EngineInfo of every engine, indexed by TrainController.SelectedEngine.
/// </summary>
public class TrainInfo : MonoBehaviour
{
    public EngineInfo[] TrainInformation;
}
