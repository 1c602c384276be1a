using UnityEngine;

/// <summary>
/// Sits on each placeable scenery item; RotateOnZ makes the editor's rotation turn the item about Z
/// instead of Y.
/// </summary>
public class PositionOffset : MonoBehaviour
{
    public bool RotateOnZ;
}
