using UnityEngine;

namespace GarnoNo.Obsolete
{
    /// <summary>
    /// The player's data kept in PlayerPrefs: the best score.
    /// </summary>
    public class RGUserDataManager : MonoSingleton<RGUserDataManager>
    {
        protected static readonly string HighScoreKey = "HighScore";

        private int highScore;

        public int HighScore => highScore;

        protected void Start()
        {
            highScore = PlayerPrefs.GetInt(HighScoreKey, 0);
        }

        /// <summary>
        /// Keeps score when it beats the best.
        /// </summary>
        public void AddNewScore(int score)
        {
            if (score > highScore)
            {
                highScore = score;
                PlayerPrefs.SetInt(HighScoreKey, score);
            }
        }
    }
}
