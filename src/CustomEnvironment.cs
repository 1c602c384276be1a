/*
 * Runs a track editor in which the player places prefab items, saves them per track in
 * PlayerPrefs, and switches between editing and driving. Each frame Update awards achievements and
 * runs the two-frame save or mode switch driven by LoadRequested. Only in edit mode does it move
 * the held item (CurrentItem) to the point under the pointer and place it when the click is
 * released. Placed items are kept in three parallel lists, which SaveEnvironment writes and
 * LoadEnvironment reads under keys ending in TrackIndex. A ten-slot undo stack lets the newest
 * placements be removed. Start selects track and terrain before loading, because every key and the
 * active terrain depend on TrackIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CustomEnvironment : MonoBehaviour {

    public GameObject[] EnvironmentItems;
    public GameObject CurrentItem;

    public GameObject EmptyPrefabItem;
    public int PrefabID;
    public Sprite[] PrefabPreview;
    public Image CurrentPrefabPreview;

    public Material GroundMaterial;
    public Texture[] GroundTextures;
    int groundTextureIndex;

    public GameObject[] CanvasItemsPlay;
    public GameObject[] CanvasItemsEdit;
    public GameObject[] CanvasTerrainEdit;

    public Transform StartingPrefabPos;
    public GameObject CustomEnvironmentObject;
    public Transform EnvironmentParentObject;

    /// <summary>
    /// Parallel lists in placement order: entry n of the position, rotate and index lists all
    /// describe the same placed item. SaveEnvironment and UndoPlacement both rely on this
    /// alignment.
    /// </summary>
    public List<Vector3> PlacedObjectsPosition;
    public List<bool> PlacedObjectsRotate;
    public List<int> PlacedObjectsIndex;
    /// <summary>
    /// Holds the newest placed items, newest at StackIndex. Update and LoadEnvironment write slots
    /// 0 to 9, so the array needs at least ten slots.
    /// </summary>
    public GameObject[] UndoStack;
    /// <summary>
    /// -1 means the undo stack is empty; otherwise this indexes the newest entry and never exceeds
    /// 9.
    /// </summary>
    public int StackIndex = -1;

    /// <summary>
    /// Last ground or platform point hit by the pointer ray. It is kept between frames, so a miss
    /// leaves the held item where it was.
    /// </summary>
    Vector3 Target;

    public bool EditMode;

    public FollowCamera followCamera;

    public DistanceCull[] PrefabsDistanceScripts;

    public Text ObjectCounter;

    public Button RotateButton;
    bool RotationOn;

    public TrainController MyTrain;

    public GameObject DeleteQuestion;

    public CurvySpline[] MainSplines;
    public CurvySpline[] OppositeSplines;

    public GameObject[] PremadeTracks;

    public GameObject[] Terrains;

    public SplineWalkerDistance[] SplineWalkers;
    public SplineWalkerDistance[] OppositeSplineWalkers;

    public int TrackIndex;

    public Transform startingPosition;

    public SceneManager scenemanager;

    public Button EditButton;

    public GameObject Loading;
    /// <summary>
    /// Set by ToggleEditPlayMode; Update consumes it over two frames and LoadEnvironment clears it.
    /// </summary>
    public bool LoadRequested;

    public bool EditTerrain;

    public GUIController myGUIController;

    public ModifyTrack[] ModifyTrackControllers;

    public TerrainPainter MyTerrainPainter;
    public GameObject TerrainResetHeightQuestion;


    // Use this for initialization
    void Start()
    {
        Target = new Vector3();
        CustomEnvironmentObject.SetActive(true);
        groundTextureIndex = 0;
        RotationOn = false;


        // A saved track choice replaces TrackIndex before LoadEnvironment runs, because its keys
        // carry the TrackIndex suffix and its texture change targets the terrain activated here.
        if (PlayerPrefs.HasKey("TrackRequested"))
        {
            TrackIndex = PlayerPrefs.GetInt("TrackRequested");
            ChangeTrack();
        }

        // When the NewInterface preference is 1, the edit button is moved 30 units up in screen
        // space.
        if (PlayerPrefs.GetInt("NewInterface") == 1)
        {
            EditButton.transform.position = new Vector3(EditButton.transform.position.x, EditButton.transform.position.y + 30, EditButton.transform.position.z);
        }

        // SwitchToEdit applies ground texture 0 first; LoadEnvironment then applies this track's
        // saved texture if one exists.
        HideDeleteQuestion();
        SwitchToEdit();
        LoadEnvironment();
        // Terrain tools start hidden; ToggleTerrainEditMode shows them.
        foreach (GameObject go in CanvasTerrainEdit)
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// Only raises a flag. Update does the actual save or switch one frame after it shows the
    /// Loading overlay.
    /// </summary>
    public void ToggleEditPlayMode()
    {
        LoadRequested = true;
    }

    public void ToggleTerrainEditMode()
    {
        EditTerrain = !EditTerrain;
        if (CurrentItem != null && CurrentItem.tag == "BlankTarget")
            Destroy(CurrentItem);
        MyTerrainPainter.EditTerrainEnabled = EditTerrain;
        // Edit canvas items are swapped for the terrain tools, except those tagged MainCamera,
        // which keep their state.
        foreach (GameObject go in CanvasItemsEdit)
        {
            if(go.tag != "MainCamera")
            {
                go.SetActive(!EditTerrain);
            }
        }
        foreach (GameObject go in CanvasTerrainEdit)
        {
            go.SetActive(EditTerrain);
        }
        // Heights are saved only when leaving terrain editing.
        if (!EditTerrain)
        {
            MyTerrainPainter.SaveHeights();
        }
    }

    public void ChangeSplineWalkers()
    {
        // Main walkers always follow the chosen track's main spline, so MainSplines needs an entry
        // for every TrackIndex used.
        foreach (SplineWalkerDistance swd in SplineWalkers)
        {
            swd.Spline = MainSplines[TrackIndex];
        }
        // On tracks 2 and 3 the opposite walkers are deactivated. On other tracks each walker gets
        // the opposite spline only if OppositeSplines has an entry for this track; with two
        // opposite splines, track 4 leaves them on their current spline.
        if (TrackIndex == 2 || TrackIndex == 3)
        {
            foreach (SplineWalkerDistance swd in OppositeSplineWalkers)
            {
                swd.gameObject.SetActive(false);
            }
        }
        else
        {
            foreach (SplineWalkerDistance swd in OppositeSplineWalkers)
            {
                if(OppositeSplines.Length > TrackIndex)
                swd.Spline = OppositeSplines[TrackIndex];
            }
        }
        
    }

    public void ChangeTrack()
    {
        // Every other premade track is deactivated; the one at TrackIndex keeps whatever state it
        // already has.
        for (int i=0; i< PremadeTracks.Length; i++)
        {
            if (i != TrackIndex)
            {
                PremadeTracks[i].SetActive(false);
            }
        }
        // The terrain at TrackIndex is activated and its TerrainPainter becomes the target of the
        // terrain buttons. If TrackIndex is past the end of Terrains, all terrains end inactive
        // and the painter is unchanged.
        for (int i = 0; i < Terrains.Length; i++)
        {
            if (i != TrackIndex)
            {
                Terrains[i].SetActive(false);
            }
            else
            {
                Terrains[i].SetActive(true);
                MyTerrainPainter = Terrains[i].GetComponent<TerrainPainter>();
            }
        }
        ChangeSplineWalkers();
    }

    /// <summary>
    /// Creates the held item from EnvironmentItems[PrefabID] at StartingPrefabPos under
    /// EnvironmentParentObject, with the prefab's own rotation, and makes the camera follow it.
    /// With rotation mode on, the item turns 90 degrees about Z or about Y as its
    /// PositionOffset.RotateOnZ says, so the item needs a PositionOffset in that case.
    /// </summary>
    void NewCurrentItem()
    {
        CurrentItem = Instantiate(EnvironmentItems[PrefabID], StartingPrefabPos.position, EnvironmentItems[PrefabID].gameObject.transform.rotation, EnvironmentParentObject);
        followCamera.target = CurrentItem.transform;

        if (RotationOn)
        {
            if (CurrentItem.GetComponent<PositionOffset>().RotateOnZ)
                CurrentItem.transform.Rotate(0, 0, 90);
            else
                CurrentItem.transform.Rotate(0, 90, 0);
            RotateButton.transform.localScale = new Vector3(-1, 1, 1);
        }

        Debug.Log("Custom Environment New Item");
    }

    void Update()
    {
        // Drive achievements apply only in the CustomEnvironment scene, in play mode, while the
        // train's spline distance is below 50 and its Dir is 1. TrackIndex 0 to 2 each set one
        // flag, and Custom Master needs all three; other track indices earn only Custom Driver.
        if(MyTrain.SplineCurvy.Distance < 50)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "CustomEnvironment" && EditMode == false && MyTrain.SplineCurvy.Dir == 1)
            {
                AchievementStatus.EarnAchievements("Custom Driver");
                if (TrackIndex == 0){
                    AchievementStatus.DriveTrack1 = true;
                }
                else if (TrackIndex == 1){
                    AchievementStatus.DriveTrack2 = true;
                }
                else if (TrackIndex == 2){
                    AchievementStatus.DriveTrack3 = true;
                }
                if(AchievementStatus.DriveTrack1 && AchievementStatus.DriveTrack2 && AchievementStatus.DriveTrack3){
                    AchievementStatus.EarnAchievements("Custom Master");
                }
            }
        }
        // More than 49 recorded items (50 or more) earns Customizer and, on tracks 0 to 2, sets a
        // per-track flag; all three flags earn Custom Man. These checks and the tag counts below
        // run every frame in both modes.
        if(PlacedObjectsPosition.Count > 49)
        {
            AchievementStatus.EarnAchievements("Customizer");
            if (TrackIndex == 0){
                AchievementStatus.Track1 = true;
            }
            else if (TrackIndex == 1){
                AchievementStatus.Track2 = true;
            }
            else if (TrackIndex == 2){
                AchievementStatus.Track3 = true;
            }
            if(AchievementStatus.Track1 && AchievementStatus.Track2 && AchievementStatus.Track3){
                AchievementStatus.EarnAchievements("Custom Man");
            }
        }
        if(GameObject.FindGameObjectsWithTag("StationSpawnTrigger").Length >= 10){
            AchievementStatus.EarnAchievements("Station Man");
        }
        if(GameObject.FindGameObjectsWithTag("Tree").Length >= 20){
            AchievementStatus.EarnAchievements("Forest Caretaker");
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackToMenu();
        }

        // Two-frame sequence: the first frame with LoadRequested shows the Loading overlay. The
        // next frame saves (in edit mode, which then switches to play) or switches to edit, then
        // clears the flag. The overlay is therefore active for at least one frame before the work
        // runs.
        if (LoadRequested && !Loading.activeInHierarchy)
        {
            Loading.SetActive(true);
        }
        else if (LoadRequested && Loading.activeInHierarchy)
        {
            if (EditMode)
                SaveEnvironment();
            else
                SwitchToEdit();
            LoadRequested = false;
        }

        // Everything below is placement input, skipped during terrain editing, in play mode, and
        // while the delete question is shown.
        if (EditTerrain)
        {
            return;
        }
        
        if (!EditMode)
        {
            return;
        }

        if (DeleteQuestion.activeInHierarchy == true)
        {
            return;
        }

        CurrentPrefabPreview.sprite = PrefabPreview[PrefabID];
        Vector3 screenMousePosition = Input.mousePosition;

        // Pointer positions left of r.xMin end the frame's placement handling, so the held item
        // neither moves nor spawns.
        Rect r = GUIHelper.screenRect(0.1f, 0.0f, 0.9f, 0.85f);
        if (screenMousePosition.x < r.xMin)
        {
            return;
        }

        // The right button or a second touch creates a blank target the camera follows, but only
        // when nothing is held. Releasing the right button, or lifting every finger, destroys a
        // held item tagged BlankTarget.
        if (Input.GetMouseButtonUp(1))
        {
            if (CurrentItem != null && CurrentItem.tag == "BlankTarget")
                Destroy(CurrentItem);
        }
        else if ((Input.touchCount > 1 || Input.GetMouseButtonDown(1)) && CurrentItem == null)
        {
            CurrentItem = Instantiate(EmptyPrefabItem, StartingPrefabPos.position, EnvironmentItems[PrefabID].gameObject.transform.rotation, EnvironmentParentObject);
            followCamera.target = CurrentItem.transform;
        }
        else if (Input.touchCount == 0 && CurrentItem != null && CurrentItem.tag == "BlankTarget")
        {
            Destroy(CurrentItem);
        }

        // A left click replaces a blank target with a real item of the current PrefabID; a real
        // item already held is kept.
        if (Input.GetButtonDown("MouseClick"))
        {
            if (CurrentItem != null && CurrentItem.tag == "BlankTarget")
                Destroy(CurrentItem);
            if (CurrentItem == null)
            {
                NewCurrentItem();
            }
        }

        // Same as screenMousePosition.x > r.width. For example, on a 1000-pixel screen with
        // r.width 900, x = 950 gives 50 < 100 and returns, so the right-hand strip neither moves
        // nor places the item.
        if (Screen.width - screenMousePosition.x < Screen.width - r.width)
        {
            return;
        }

        if (CurrentItem != null)
        {
            RaycastHit hit = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // The ray reaches at most 1200 units. Ground hits move Target, and so do Platform hits
            // unless the hit object's name equals the held item's name. Any other hit leaves
            // Target unchanged.
            if (Physics.Raycast(ray, out hit, 1200.0f))
            {
                if (hit.transform.gameObject.tag == "Ground")
                {
                    Target = hit.point;
                }
                if (hit.transform.gameObject.tag == "Platform" && CurrentItem.name != hit.transform.gameObject.name)
                {
                    Target = hit.point;
                }
                else
                {
                }

                // Releasing places the item, but a blank target is never recorded. The item loses
                // its outline and gets ModifyPrefab enabled so it can be picked up again, and the
                // camera stops following it.
                if (Input.GetButtonUp("MouseClick"))
                {
                    if (Screen.width - screenMousePosition.x < Screen.width - r.width)
                    {
                        return;
                    }
                    if (screenMousePosition.x < r.xMin)
                    {
                        return;
                    }
                    if(CurrentItem.tag == "BlankTarget")
                    {
                        return;
                    }
                    CurrentItem.GetComponent<cakeslice.Outline>().RemoveOutline();
                    CurrentItem.GetComponent<cakeslice.Outline>().enabled = false;
                    CurrentItem.GetComponent<ModifyPrefab>().enabled = true;

                    followCamera.target = null;
                    // Undo push: when StackIndex passes 9, slots 1 to 9 shift down one, dropping
                    // slot 0, and StackIndex is capped at 9. The new item then lands in slot 9, so
                    // the stack keeps the ten newest.
                    StackIndex++;
                    if (StackIndex > 9)
                    {
                        UndoStack[0] = UndoStack[1];
                        UndoStack[1] = UndoStack[2];
                        UndoStack[2] = UndoStack[3];
                        UndoStack[3] = UndoStack[4];
                        UndoStack[4] = UndoStack[5];
                        UndoStack[5] = UndoStack[6];
                        UndoStack[6] = UndoStack[7];
                        UndoStack[7] = UndoStack[8];
                        UndoStack[8] = UndoStack[9];
                        StackIndex = 9;
                    }
                    UndoStack[StackIndex] = CurrentItem;
                    // The three list entries are appended together; UndoPlacement removes them as
                    // a group from the end.
                    PlacedObjectsPosition.Add(CurrentItem.transform.position);
                    PlacedObjectsIndex.Add(PrefabID);
                    PlacedObjectsRotate.Add(RotationOn);
                    UpdateScreenCounter();
                    
                    // Clearing CurrentItem releases the item; the next left click creates a fresh
                    // one.
                    CurrentItem = null;
                }
                else if (PrefabID == 9)
                {
                    // While held, the item follows Target. Prefab 9 is set to a fixed height
                    // instead of the hit height, the listed IDs below get a fixed lift above the
                    // hit point, and all others sit exactly at Target.
                    CurrentItem.transform.position = new Vector3(Target.x, -18.85f, Target.z);
                }
                else if (PrefabID == 38)
                {
                    CurrentItem.transform.position = new Vector3(Target.x, Target.y + 0.2f, Target.z);
                }
                else if (PrefabID == 39)
                {
                    CurrentItem.transform.position = new Vector3(Target.x, Target.y + 0.2f, Target.z);
                }
                else if (PrefabID == 42)
                {
                    CurrentItem.transform.position = new Vector3(Target.x, Target.y + 10f, Target.z);
                }
                else if (PrefabID == 43)
                {
                    CurrentItem.transform.position = new Vector3(Target.x, Target.y + 5.5f, Target.z);
                }
                else if (PrefabID == 57)
                {
                    CurrentItem.transform.position = new Vector3(Target.x, Target.y + 0.1f, Target.z);
                }
                else if (PrefabID == 58)
                {
                    CurrentItem.transform.position = new Vector3(Target.x, Target.y + 0.1f, Target.z);
                }
                else if (PrefabID == 59)
                {
                    CurrentItem.transform.position = new Vector3(Target.x, Target.y + 1.1f, Target.z);
                }
                else if (PrefabID == 60)
                {
                    CurrentItem.transform.position = new Vector3(Target.x, Target.y + 0.2f, Target.z);
                }
                else
                {
                    CurrentItem.transform.position = new Vector3(Target.x, Target.y, Target.z);
                }
            }
        }

    }

    public void NextPrefab()
    {
        // Cycles forward with wrap-around: with 60 items, 59 becomes 0. A held item is destroyed
        // so the next click creates the new type, and the choice is stored per track under
        // ItemIndex-<TrackIndex>.
        PrefabID++;
        if (PrefabID > EnvironmentItems.Length - 1)
        {
            PrefabID = 0;
        }
        if (CurrentItem != null)
        {
            Destroy(CurrentItem);
        }
        CurrentItem = null;
        PlayerPrefs.SetInt("ItemIndex-" + TrackIndex, PrefabID);
    }

    public void PrevPrefab()
    {
        // Cycles backward, with 0 wrapping to EnvironmentItems.Length - 1; otherwise it matches
        // NextPrefab.
        PrefabID--;
        if (PrefabID < 0)
        {
            PrefabID = EnvironmentItems.Length - 1;
        }
        if (CurrentItem != null)
        {
            Destroy(CurrentItem);
        }
        CurrentItem = null;
        PlayerPrefs.SetInt("ItemIndex-" + TrackIndex, PrefabID);
    }

    public void SwitchToEdit()
    {
        // Edit mode pauses audio, swaps play UI for edit UI, and disables every DistanceCull while
        // activating its direct children, so all culled objects show during editing. SwitchToPlay
        // re-enables the culling.
        EditMode = true;
        AudioListener.pause = true;
        myGUIController.ResetCamera();
        foreach (GameObject go in CanvasItemsPlay)
        {
            go.SetActive(false);
        }
        foreach (GameObject go in CanvasItemsEdit)
        {
            go.SetActive(true);
        }
        foreach (DistanceCull dc in PrefabsDistanceScripts)
        {
            dc.enabled = false;
            foreach (Transform child in dc.gameObject.transform)
             { 
                child.gameObject.SetActive(true);
             }
        }
        // Applies the current ground texture and hides the Loading overlay, which ends the
        // two-frame switch started in Update.
        ChangeTerrainTexture();
        Loading.SetActive(false);
    }

    public void SwitchToPlay()
    {
        // Play mode destroys any held item, resumes culling, flips the UI and refreshes quality
        // settings before clearing EditMode.
        AudioListener.pause = false;
        if (CurrentItem != null)
        {
            Destroy(CurrentItem);
        }
        CurrentItem = null;
        foreach (DistanceCull dc in PrefabsDistanceScripts)
        {
            dc.enabled = true;
        }
        foreach (GameObject go in CanvasItemsPlay)
        {
            go.SetActive(true);
        }

        foreach (GameObject go in CanvasItemsEdit)
        {
            go.SetActive(false);
        }
        scenemanager.UpdateQualitySettings();
        myGUIController.ResetCamera();
        EditMode = false;
        Loading.SetActive(false);
    }

    /// <summary>
    /// Rewrites this track's save. It first deletes every key up to the previous count, so entries
    /// from a longer earlier save do not survive, then writes the current lists.
    /// </summary>
    public void SaveEnvironment()
    {
        //Deleted Saved Keys, every index of the last save
        for(int i = 0; i < PlayerPrefs.GetInt("PlacedObjectsCount-" + TrackIndex); i++)
        {
            if(PlayerPrefs.HasKey("PlacedObjectsPosition" + i + "-" + TrackIndex))
            {
                PlayerPrefs.DeleteKey("PlacedObjectsPosition" + i + "-" + TrackIndex);
            }
            if (PlayerPrefs.HasKey("PlacedObjectsIndex" + i + "-" + TrackIndex))
            {
                PlayerPrefs.DeleteKey("PlacedObjectsIndex" + i + "-" + TrackIndex);
            }
            if (PlayerPrefs.HasKey("PlacedObjectsRotate" + i + "-" + TrackIndex))
            {
                PlayerPrefs.DeleteKey("PlacedObjectsRotate" + i + "-" + TrackIndex);
            }
        }

        //Serialize
        int listIndex = 0;
        // Items at startingPosition are skipped but listIndex still advances, leaving gaps. For
        // example, three items with the middle one at the start point write keys 0 and 2 and a
        // count of 3, and LoadEnvironment's HasKey checks step over 1. listIndex also indexes the
        // parallel lists, keeping them aligned.
        foreach (Vector3 v3 in PlacedObjectsPosition)
        {
            if (v3 != startingPosition.position)
            {
                PlayerPrefsX.SetVector3("PlacedObjectsPosition" + listIndex + "-" + TrackIndex, v3);
                PlayerPrefs.SetInt("PlacedObjectsIndex" + listIndex + "-" + TrackIndex, PlacedObjectsIndex[listIndex]);
                PlayerPrefsX.SetBool("PlacedObjectsRotate" + listIndex + "-" + TrackIndex, PlacedObjectsRotate[listIndex]);
            }
            listIndex++;
        }
        PlayerPrefs.SetInt("PlacedObjectsCount-" + TrackIndex, listIndex);
        PlayerPrefs.SetInt("TerrainID-" + TrackIndex, groundTextureIndex);

        //Save Curvy Spline Modifier
        foreach (ModifyTrack MT in ModifyTrackControllers)
        {
            // Only active ModifyTrack controllers save. Station triggers are then refreshed and
            // the editor switches to play mode.
            if (MT.gameObject.activeInHierarchy)
                MT.SaveEnvironment();
        }

        //Find Custom Environment Station
        MyTrain.FindStationTriggers();
        SwitchToPlay();
    }

    /// <summary>
    /// Shows the count out of 100 and turns red only above 100; placement itself is not capped.
    /// </summary>
    void UpdateScreenCounter()
    {
        ObjectCounter.text = PlacedObjectsPosition.Count + "/100";
        if (PlacedObjectsPosition.Count > 100)
        {
            ObjectCounter.color = new Color(255, 0, 0);
        }
        else
        {
            ObjectCounter.color = new Color(255, 255, 255);
        }
    }

    /// <summary>
    /// Reads this track's ground texture and placed items. An item is restored only when both its
    /// index and position keys exist and the index lies inside EnvironmentItems; a missing rotate
    /// key counts as false. Restored items are appended to the lists and pushed on the undo stack
    /// as in Update, so after loading 15 items only the last ten can be undone.
    /// </summary>
    public void LoadEnvironment()
    {
        //Deserialize
        if (PlayerPrefs.HasKey("TerrainID-" + TrackIndex))
        {
            groundTextureIndex = PlayerPrefs.GetInt("TerrainID-" + TrackIndex);
            ChangeTerrainTexture();
        }
        bool RotationWasOn = false;
        if (PlayerPrefs.HasKey("PlacedObjectsCount-" + TrackIndex))
        {
            int count = PlayerPrefs.GetInt("PlacedObjectsCount-" + TrackIndex);
            for (int i = 0; i < count; i++)
            {
                if (PlayerPrefs.HasKey("PlacedObjectsIndex" + i + "-" + TrackIndex))
                {
                    int index = PlayerPrefs.GetInt("PlacedObjectsIndex" + i + "-" + TrackIndex);
                    if (PlayerPrefs.HasKey("PlacedObjectsPosition" + i + "-" + TrackIndex))
                    {
                        Vector3 v = PlayerPrefsX.GetVector3("PlacedObjectsPosition" + i + "-" + TrackIndex);
                        if (PlayerPrefs.HasKey("PlacedObjectsRotate" + i + "-" + TrackIndex))
                        {
                            RotationWasOn = PlayerPrefsX.GetBool("PlacedObjectsRotate" + i + "-" + TrackIndex);
                        }
                        else
                        {
                            RotationWasOn = false;
                        }
                        if (index < EnvironmentItems.Length)
                        {
                            GameObject tempObject = Instantiate(EnvironmentItems[index], v, EnvironmentItems[index].gameObject.transform.rotation, EnvironmentParentObject);
                            tempObject.GetComponent<cakeslice.Outline>().RemoveOutline();
                            tempObject.GetComponent<cakeslice.Outline>().enabled = false;
                            tempObject.GetComponent<ModifyPrefab>().enabled = true;
                            // Loaded rotation picks the axis by prefab index (0, 9 and 34 turn
                            // about Z, others about Y) rather than reading PositionOffset as
                            // NewCurrentItem does.
                            if (RotationWasOn)
                            {
                                if (index == 0)
                                    tempObject.transform.Rotate(0, 0, 90);
                                else if (index == 9)
                                    tempObject.transform.Rotate(0, 0, 90);
                                else if (index == 34)
                                    tempObject.transform.Rotate(0, 0, 90);
                                else
                                    tempObject.transform.Rotate(0, 90, 0);
                            }
                            PlacedObjectsIndex.Add(index);
                            // The position recorded is the instantiated transform's position,
                            // which SaveEnvironment later writes back.
                            PlacedObjectsPosition.Add(tempObject.transform.position);
                            PlacedObjectsRotate.Add(RotationWasOn);

                            StackIndex++;
                            if (StackIndex > 9)
                            {
                                UndoStack[0] = UndoStack[1];
                                UndoStack[1] = UndoStack[2];
                                UndoStack[2] = UndoStack[3];
                                UndoStack[3] = UndoStack[4];
                                UndoStack[4] = UndoStack[5];
                                UndoStack[5] = UndoStack[6];
                                UndoStack[6] = UndoStack[7];
                                UndoStack[7] = UndoStack[8];
                                UndoStack[8] = UndoStack[9];
                                StackIndex = 9;
                            }
                            UndoStack[StackIndex] = tempObject;
                        }
                    }
                }
            }
        }
        UpdateScreenCounter();
        LoadRequested = false;
    }

    /// <summary>
    /// Destroys the newest stacked item and drops the last entry of each list, relying on the stack
    /// top matching the list tail. Nothing happens when the stack is empty or its top slot is null.
    /// </summary>
    public void UndoPlacement()
    {
        if (StackIndex >= 0 && UndoStack[StackIndex] != null)
        {
            Object.DestroyObject(UndoStack[StackIndex]);
            PlacedObjectsIndex.RemoveAt(PlacedObjectsIndex.Count - 1);
            PlacedObjectsPosition.RemoveAt(PlacedObjectsPosition.Count - 1);
            PlacedObjectsRotate.RemoveAt(PlacedObjectsRotate.Count - 1);
            UpdateScreenCounter();

            StackIndex--;
            if (StackIndex < -1)
            {
                StackIndex = -1;
            }
        }
    }

    /// <summary>
    /// Empties the lists and resets the undo index, then destroys every transform
    /// GetComponentsInChildren returns, including inactive ones and EnvironmentParentObject itself,
    /// except any named PrefabContainer. The counter text resets while its colour is left as it
    /// was.
    /// </summary>
    public void ClearAll()
    {
        HideDeleteQuestion();
        PlacedObjectsIndex.Clear();
        PlacedObjectsPosition.Clear();
        PlacedObjectsRotate.Clear();
        StackIndex = -1;
        var allChildren = EnvironmentParentObject.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in allChildren)
        {
            if(child.name != "PrefabContainer")
            {
                Destroy(child.gameObject);
            }
            
        }
        
        ObjectCounter.text = PlacedObjectsPosition.Count + "/100";
    }

    /// <summary>
    /// Sets the ground material's _MainTex, and the texture of every splat layer except layer 0, to
    /// the current ground texture. Assigning the array back applies the change to the active
    /// terrain's data; the as cast yields null for a texture that is not a Texture2D.
    /// </summary>
    void ChangeTerrainTexture()
    {
        GroundMaterial.SetTexture("_MainTex", GroundTextures[groundTextureIndex]);
        SplatPrototype[] splats = Terrain.activeTerrain.terrainData.splatPrototypes;
        for(int i = 0; i < splats.Length; i++)
        {
            if(i>0)
                splats[i].texture = GroundTextures[groundTextureIndex] as Texture2D;
        }
        Terrain.activeTerrain.terrainData.splatPrototypes = splats;
    }

    /// <summary>
    /// Cycles the ground texture with wrap-around; with 4 textures, index 3 goes to 0.
    /// </summary>
    public void ChangeTerrain()
    {
        groundTextureIndex++;
        if(groundTextureIndex > GroundTextures.Length - 1)
        {
            groundTextureIndex = 0;
        }
        ChangeTerrainTexture();
    }

    /// <summary>
    /// Stores LevelRequested 0, unpauses the audio edit mode paused, and loads build scene 13.
    /// </summary>
    public void BackToMenu()
    {
        PlayerPrefs.SetInt("LevelRequested", 0);
        AudioListener.pause = false;
        Application.LoadLevel(13);
    }

    public void ShowDeleteQuestion()
    {
        DeleteQuestion.SetActive(true);
    }

    public void HideDeleteQuestion()
    {
        DeleteQuestion.SetActive(false);
    }

    public void ClickOnPrefabs()
    {
        if(CurrentItem == null)
        {
            NewCurrentItem();
        }
    }
    public void ToggleTerrainPainterQeustion()
    {
        TerrainResetHeightQuestion.SetActive(!TerrainResetHeightQuestion.activeInHierarchy);
    }
    /// <summary>
    /// Resets heights, then toggles the question, which closes it when it was open.
    /// </summary>
    public void TerrainPainterResetHeight()
    {
        MyTerrainPainter.ResetHeights();
        TerrainResetHeightQuestion.SetActive(!TerrainResetHeightQuestion.activeInHierarchy);
    }
    public void TerrainPainterSwitchUp()
    {
        MyTerrainPainter.SwitchToUp();
    }
    public void TerrainPainterSwitchDown()
    {
        MyTerrainPainter.SwitchToDown();
    }
    public void TerrainPainterSwitchDownMore()
    {
        MyTerrainPainter.SwitchToDownMore();
    }
    /// <summary>
    /// Flips rotation mode and destroys any held item, so the next item NewCurrentItem creates gets
    /// the new rotation. RotateButton is mirrored horizontally (x scale -1) while the mode is on.
    /// </summary>
    public void ChangeRotation()
    {
        RotationOn = !RotationOn;
        if (CurrentItem != null)
        {
            Destroy(CurrentItem);
        }
        if (RotationOn)
        {

            if (CurrentItem != null)
            {
                if (CurrentItem.GetComponent<PositionOffset>().RotateOnZ)
                    CurrentItem.transform.Rotate(0, 0, 90);
                else
                    CurrentItem.transform.Rotate(0, 90, 0);
            }
            RotateButton.transform.localScale = new Vector3(-1, 1, 1);

        }
        else
        {

            if (CurrentItem != null)
            {
                if (CurrentItem.GetComponent<PositionOffset>().RotateOnZ)
                    CurrentItem.transform.Rotate(0, 0, -90);
                else
                    CurrentItem.transform.Rotate(0, -90, 0);
            }
            RotateButton.transform.localScale = new Vector3(1, 1, 1);

        }
    }

}
