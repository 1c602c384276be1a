/*
 * Lets an already placed editor item be picked up and moved again by the CustomEnvironment editor.
 * On mouse down inside the editing region the item becomes the editor's CurrentItem and the camera
 * follows it. The editor's PrefabID is swapped for this item's, with the old value kept in
 * PreviousPrefabID. On mouse up the old PrefabID is restored and the item released. The editor and
 * camera are found by the CustomEnvironment and MainCamera tags.
 */
using UnityEngine;

public class ModifyPrefab : MonoBehaviour {

    public CustomEnvironment CustomEnvironmentController;
    public FollowCamera FollowCameraController;
    public int PrefabID;
    /// <summary>
    /// -1 means no swap is pending, so OnMouseUp leaves the editor's PrefabID alone.
    /// </summary>
    public int PreviousPrefabID = -1;

    void Start()
    {
        CustomEnvironmentController = GameObject.FindGameObjectWithTag("CustomEnvironment").GetComponent<CustomEnvironment>();
        FollowCameraController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<FollowCamera>();
    }

    void Update()
    {
        if(CustomEnvironmentController == null)
        {
            CustomEnvironmentController = GameObject.FindGameObjectWithTag("CustomEnvironment").GetComponent<CustomEnvironment>();
            FollowCameraController = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<FollowCamera>();
        }

        // When the editor's prefab differs from this item's, the outline is switched off and any
        // pending restore is cancelled. For example, choosing another prefab while this item is
        // held makes the release keep the new choice.
        if(CustomEnvironmentController.PrefabID != PrefabID)
        {
            GetComponent<cakeslice.Outline>().enabled = false;
            PreviousPrefabID = -1;
        }
    }

    void OnMouseDown()
    {
        
        Vector3 screenMousePosition = Input.mousePosition;
        
        Rect r = GUIHelper.screenRect(0.1f, 0.0f, 0.9f, 0.85f);
        // Same pointer region test as CustomEnvironment.Update: presses left of r.xMin or right of
        // r.width are ignored.
        if (screenMousePosition.x < r.xMin)
        {
            return;
        }

        if (Screen.width - screenMousePosition.x < Screen.width - r.width)
        {
            return;
        }

        Debug.Log("Move Object");
        GetComponent<cakeslice.Outline>().enabled = true;
        if (CustomEnvironmentController != null)
        {
            if (CustomEnvironmentController.CurrentItem != null && CustomEnvironmentController.CurrentItem != gameObject)
            {
                // Any other held item is destroyed before this one is taken over, so the editor
                // never holds two at once; this one, still held, is kept.
                Destroy(CustomEnvironmentController.CurrentItem);
            }
            CustomEnvironmentController.CurrentItem = gameObject;
            FollowCameraController.target = transform;
            // The editor's choice is saved before being overwritten, so a release can hand it
            // back.
            PreviousPrefabID = CustomEnvironmentController.PrefabID;
            CustomEnvironmentController.PrefabID = PrefabID;
        }
    }

    void OnMouseUp()
    {

        Vector3 screenMousePosition = Input.mousePosition;

        Rect r = GUIHelper.screenRect(0.1f, 0.0f, 0.9f, 0.85f);
        if (screenMousePosition.x < r.xMin)
        {
            return;
        }

        if (Screen.width - screenMousePosition.x < Screen.width - r.width)
        {
            return;
        }

        Debug.Log("Release Object");
        GetComponent<cakeslice.Outline>().enabled = false;
        // Only a pending swap is undone; CurrentItem is then cleared and the camera stops
        // following.
        if (CustomEnvironmentController != null && PreviousPrefabID >= 0)
        {
            if (CustomEnvironmentController.CurrentItem != null)
            {
                CustomEnvironmentController.CurrentItem = null;
            }
            CustomEnvironmentController.PrefabID = PreviousPrefabID;
            FollowCameraController.target = null;
            PreviousPrefabID = -1;
        }
    }
}
