/*
 * Singleton that shows only the levels owned in the shop. It accumulates score from the effects
 * and passes it to BestScore every autosaveTime seconds, on pause and on quit.
 */
using UnityEngine;

public class LuxGameScript : MonoBehaviour
{
    public static LuxGameScript Instance;

    public GameObject[] levels;

	public int currentScore;
    public float autosaveTime = 10f;

    private float autosaveTimer;

    private void Awake()
    {
        Instance = this;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Level 0 is always marked as owned, so it is active after the check below.
        PlayerPrefs.SetInt("shopitem_0_quantity", 1);

        ChechForAvailable();
    }

    private void Update()
    {
        UpdateAutosaveTimer();
    }

    public void ChechForAvailable()
    {
        for (int i = 0; i < levels.Length; i++)
        {
            // A level is shown when its shop quantity is nonzero. A missing key counts as 0, so
            // that level is hidden.
            if (PlayerPrefs.GetInt("shopitem_" + i + "_quantity", 0) != 0)
            {
                levels[i].SetActive(true);
            }
            else
            {
                levels[i].SetActive(false);
            }
        }
    }

    private void UpdateAutosaveTimer()
    {
        if (currentScore > 0)
        {
            autosaveTimer += Time.deltaTime;
            if (autosaveTimer >= autosaveTime)
            {
                autosaveTimer = 0f;
                // Each autosave is followed by resetting the score, so BestScore receives only
                // what was gained since the last autosave. Pause and quit saves do not reset it.
                SaveRecords();
                currentScore = 0;
            }
        }
    }

    public void UpdateCurrentScore(int value)
    {
        currentScore += value;
    }

    public void SaveRecords()
    {
        if (BestScore.Instance)
        {
            BestScore.Instance.SaveRecords(currentScore);
        }
    }

    private void OnApplicationPause()
    {
        SaveRecords();   
    }

    private void OnApplicationQuit()
    {
        SaveRecords();
    }
}
