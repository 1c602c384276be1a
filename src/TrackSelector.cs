/*
 * Drives a track selection screen. NextTrack and PrevTrack cycle TrackIndex through TrackSprites
 * and show the matching preview, StartCustomizationLevel saves the choice to PlayerPrefs and loads
 * a scene, and Escape returns to the menu scene. ClearAllEnvironments erases stored placed-object,
 * track-marker and terrain-height keys by rebuilding every key name in fixed ranges, then calls
 * DeleteTerrainHeights.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TrackSelector : MonoBehaviour
{
    public Image PreviewImage;
    public Sprite[] TrackSprites;
    /// <summary>
    /// Starts at 0 and, for a non-empty TrackSprites, stays within 0 to TrackSprites.Length - 1
    /// after either cycling method.
    /// </summary>
    private int TrackIndex;
    
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            BackToMenu();
        }
    }

    public void NextTrack()
    {
        TrackIndex++;

        // Wraps past the last sprite: with three sprites, index 2 steps to 3 and becomes 0. An
        // empty array makes the indexing below throw.
        if (TrackIndex > (TrackSprites.Length - 1))
        {
            TrackIndex = 0;
        }

        PreviewImage.sprite = TrackSprites[TrackIndex];
    }

    public void PrevTrack()
    {
        TrackIndex--;

        // Wraps below zero to the last sprite: with three sprites, 0 becomes 2.
        if (TrackIndex < 0)
        {
            TrackIndex = (TrackSprites.Length - 1);
        }

        PreviewImage.sprite = TrackSprites[TrackIndex];
    }


    public void StartCustomizationLevel()
    {
        // Both values are written before the scene load so they persist into the next scene
        // through PlayerPrefs.
        PlayerPrefs.SetInt("LevelRequested", 14);
        PlayerPrefs.SetInt("TrackRequested", TrackIndex);
        UnityEngine.SceneManagement.SceneManager.LoadScene("AdScene");
    }

    public void BackToMenu()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu3d");
    }

    public void DeleteTerrainHeights()
    {
        int CurrentXValue;
        int CurrentYValue;
        int TerrainHeightMarkerInt = 0;

        // Deletes keys named TER<n>-<y>-<x> for n from 1 to 4 and y and x from 0 to 255, such as
        // TER2-10-5, which makes 262,144 deletions.
        for (CurrentYValue = 0; CurrentYValue < 256; CurrentYValue++)
        {
            for (CurrentXValue = 0; CurrentXValue < 256; CurrentXValue++)
            {
                PlayerPrefs.DeleteKey("TER" + 1 + "-" + CurrentYValue + "-" + CurrentXValue);
                PlayerPrefs.DeleteKey("TER" + 2 + "-" + CurrentYValue + "-" + CurrentXValue);
                PlayerPrefs.DeleteKey("TER" + 3 + "-" + CurrentYValue + "-" + CurrentXValue);
                PlayerPrefs.DeleteKey("TER" + 4 + "-" + CurrentYValue + "-" + CurrentXValue);
            }
        }

        Debug.Log("Heightmap to save:" + TerrainHeightMarkerInt);
    }

    public void ClearAllEnvironments()
    {
        int LevelIndex;
        int MarkerIndex;

        // Placed-object keys end with the marker and then the level, such as
        // PlacedObjectsPosition5-3 for marker 5 in level 3. This loop covers levels 0 to 8 and
        // markers 0 to 98.
        for (LevelIndex = 0; LevelIndex < 9; LevelIndex++)
        {
            for (MarkerIndex = 0; MarkerIndex < 99; MarkerIndex++)
            {
                if (PlayerPrefs.HasKey("PlacedObjectsPosition" + MarkerIndex + "-" + LevelIndex) == true)
                {
                    PlayerPrefs.DeleteKey("PlacedObjectsPosition" + MarkerIndex + "-" + LevelIndex);
                }

                if (PlayerPrefs.HasKey("PlacedObjectsIndex" + MarkerIndex + "-" + LevelIndex) == true)
                {
                    PlayerPrefs.DeleteKey("PlacedObjectsIndex" + MarkerIndex + "-" + LevelIndex);
                }

                if (PlayerPrefs.HasKey("PlacedObjectsRotate" + MarkerIndex + "-" + LevelIndex) == true)
                {
                    PlayerPrefs.DeleteKey("PlacedObjectsRotate" + MarkerIndex + "-" + LevelIndex);
                }
            }
        }

        // Track-marker keys use the same format but cover levels 0 to 98.
        for (LevelIndex = 0; LevelIndex < 99; LevelIndex++)
        {
            for (MarkerIndex = 0; MarkerIndex < 99; MarkerIndex++)
            {
                if (PlayerPrefs.HasKey("TrackMarkerPosition" + MarkerIndex + "-" + LevelIndex) == true)
                {
                    PlayerPrefs.DeleteKey("TrackMarkerPosition" + MarkerIndex + "-" + LevelIndex);
                }

                if (PlayerPrefs.HasKey("TrackMarkerSplineName" + MarkerIndex + "-" + LevelIndex) == true)
                {
                    PlayerPrefs.DeleteKey("TrackMarkerSplineName" + MarkerIndex + "-" + LevelIndex);
                }

                if (PlayerPrefs.HasKey("TrackMarkerSegmentName" + MarkerIndex + "-" + LevelIndex) == true)
                {
                    PlayerPrefs.DeleteKey("TrackMarkerSegmentName" + MarkerIndex + "-" + LevelIndex);
                }
            }
        }

        DeleteTerrainHeights();


    }

}
