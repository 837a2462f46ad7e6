using UnityEngine;

public class BestScore : MonoBehaviour
{
    public static BestScore Instance;

    public UILabel bestScoreLabel;

    private int bestScore;

    private void Awake()
    {
        Instance = this;
        bestScore = PlayerPrefs.GetInt("bestscore", 0);
        UpdateBestScoreLabel();
    }

    /// <summary>
    /// Keeps the higher of the saved best and the given score, saves and shows it, and reports it
    /// to the leaderboard.
    /// </summary>
    public void SaveRecords(int score)
    {
        if (score > bestScore)
        {
            bestScore = score;
        }
        PlayerPrefs.SetInt("bestscore", bestScore);
        PlayerPrefs.Save();
        UpdateBestScoreLabel();

        Social.ReportScore(bestScore, GPGSIds.leaderboard_infinity_glove_shot_simulator, success =>
        {
            if (!success)
            {
                Debug.LogWarning("Can't report the best score");
            }
        });
    }

    private void UpdateBestScoreLabel()
    {
        bestScoreLabel.text = bestScore.ToString();
    }
}
