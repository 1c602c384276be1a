using GoogleMobileAds.Api;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads an interstitial on start. The next scene loads when the ad closes, fails to load, or after
/// 20 seconds.
/// </summary>
public class AdController : MonoBehaviour
{
    public string AdmobID;
    private InterstitialAd interstitial;

    public bool ShownAd;

    /// <summary>
    /// -1 means no level was requested, which sends the player to the main menu. The stored value
    /// is read only in Start.
    /// </summary>
    private int LevelRequested = -1;

    // Use this for initialization
    void Start ()
    {
        if (PlayerPrefs.HasKey("LevelRequested"))
        {
            LevelRequested = PlayerPrefs.GetInt("LevelRequested");
        }

        RequestInterstitial();
        // Keeps the level flow moving if no ad event ever arrives.
        StartCoroutine(FailSafe());
    }

    private void RequestInterstitial()
    {
        interstitial = new InterstitialAd(AdmobID);

        interstitial.OnAdClosed += HandleOnAdClosed;
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;

        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    public void ShowAd()
    {
        interstitial.Show();
        ShownAd = true;
        Debug.Log("Ad Shown");
    }


    // Update is called once per frame
    void Update ()
    {
        // Test if ad loaded, and play it
        if (!ShownAd && interstitial != null && interstitial.IsLoaded())
        {
            // This handler takes the place of HandleOnAdClosed, so the next level loads once.
            interstitial.OnAdClosed -= HandleOnAdClosed;
            interstitial.OnAdClosed +=
                (object sender, EventArgs e) => {
                LoadNextLevel();
                };
            ShowAd();
        }

        // Back Button goes to levelselector
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            LoadMainMenu();
        }
    }

    public void LoadMainMenu()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
        }

        UnityEngine.SceneManagement.SceneManager.LoadScene("Menu3d");
    }

    private void Interstitial_OnAdClosed(object sender, EventArgs e)
    {
        LoadNextLevel();
    }

    private IEnumerator FailSafe()
    {
        yield return new WaitForSeconds(20f);
        LoadNextLevel();
    }

    #region Handler

    private void HandleOnAdClosed(object sender, EventArgs args)
    {
        Debug.Log("Ad Closed");
        LoadNextLevel();
    }

    private void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Debug.Log("Ad Failed");
        LoadNextLevel();
    }
    #endregion

    public void LoadNextLevel()
    {
        Debug.Log("Load Next Level");

        // The ad is destroyed whether or not it is still loaded, as a shown one no longer is.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }

        // Used by EndCredit Screen to load main menu
        if (LevelRequested >= 0)
        {
            Debug.Log("Level Requested: " + LevelRequested);
            UnityEngine.SceneManagement.SceneManager.LoadScene(LevelRequested);
        }
        else // Load Main Menu
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu3d");
        }
    }
}
