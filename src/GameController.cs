/*
 * Handles scene navigation, the game-over screen and ad hooks, reached through the static self.
 * GoMenu and GoLevel store a target index under PendingScene and load scene 1. LoadPending then
 * reads that index, waits two seconds and loads it asynchronously, while FixedUpdate copies the
 * load progress onto the slider. A rewarded ad runs its action only when the ad finishes, and the
 * ShowRewarded methods use this to feed, heal or give resources to holder.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using UnityEngine.Advertisements; 

public class GameController : MonoBehaviour
{
    public static GameController self;

    public GameObject GUIGameover;

    public Interaction holder;

    private AsyncOperation async;
    public Slider progressbar;

    public string AdsZone = "video";
    public string RewardedAdsZone = "rewardedVideo";

    void Awake()
    {
        // The last instance to wake becomes self.
        self = this;
    }

    public void GoMenu()
    {
        PlayerPrefs.SetInt("PendingScene", 0);
        SceneManager.LoadScene(1);
    }

    public void Erase()
    {
        SaveManager.self.Erase();
    }

    public void GameOver()
    {
        GUIGameover.SetActive(true);
    }

    private void FixedUpdate()
    {
        if(progressbar && (async != null))
        {
            // async stays null until LoadALevel starts a load, so the bar is left untouched before
            // then.
            progressbar.value = async.progress;    
        }
    }

    IEnumerator LoadALevel(int level)
    {
        yield return new WaitForSeconds(2.0f);
        async = SceneManager.LoadSceneAsync(level);
        yield return async;
    }

    public void GoLevel()
    {
        PlayerPrefs.SetInt("PendingScene", 2);
        SceneManager.LoadScene(1);
    }

    public void LoadPending()
    {
        // If no index has been stored, scene 0 is loaded.
        StartCoroutine(LoadALevel(PlayerPrefs.GetInt("PendingScene", 0)));
    }

    public void ShowAd()
    {
        if (Advertisement.IsReady(AdsZone))
        {
            Advertisement.Show(AdsZone);
        }
    }

    public void ShowRewardedAd(UnityAction action)
    {
        // If no ad is ready, nothing is shown and the action never runs.
        if (Advertisement.IsReady(RewardedAdsZone))
        {
            var options = new ShowOptions { resultCallback = r => HandleShowResult(r, action)};
            Advertisement.Show(RewardedAdsZone, options);
        }
    }

    private void HandleShowResult(ShowResult result, UnityAction action)
    {
        // Skipped and failed ads only log, so the reward is withheld.
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                action();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

    public void ShowProbablyAd(float p)
    {
        // p is the chance per call: p = 0.25 shows an ad on about a quarter of calls, and p <= 0
        // never shows one.
        if(Random.Range(0f,1f) < p)
        {
            ShowAd();
        }
    }

    public void ShowRewardedFood()
    {
        ShowRewardedAd(delegate { holder.Feed(); });
    }

    public void ShowRewardedHP()
    {
        ShowRewardedAd(delegate { holder.Heal(); });
    }

    public void ShowRewardedWood()
    {
        // The reward is 20 Wood here and 10 Stone in the next method.
        ShowRewardedAd(delegate { holder.AddResources(new Inventory.Container(new[] { new Inventory.Slot("Wood", 20) })); });
    }

    public void ShowRewardedStone()
    {
        ShowRewardedAd(delegate { holder.AddResources(new Inventory.Container(new[] { new Inventory.Slot("Stone", 10) })); });
    }

    public void Review()
    {
        // Both store links are built at runtime from the app's bundle identifier or company name.
        Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
    }

    public void More()
    {
        Application.OpenURL("market://search?q=pub:" + Application.companyName);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
