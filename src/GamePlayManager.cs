/*
 * Holds the chosen difficulty level, stage and three public flags, reached by other code through
 * the Singleton instance.
 */
using UnityEngine;

public class GamePlayManager : Singleton<GamePlayManager> 
{
    public int level;
    public int stage;

    public bool IsBackFromGame = false;
    public bool is_play_check = false;
    public bool is_play_star = false;

    /// <summary>
    /// Maps level to a display name; any value other than EASY, NORMAL or HARD yields "Easy".
    /// </summary>
    public string LevelStr
    {
        get
        {
            string str = "Easy";

            switch (level)
            {
                case (int)Define.EDifficultyLevel.EASY:
                    str = "Easy";
                    break;
                case (int)Define.EDifficultyLevel.NORMAL:
                    str = "Normal";
                    break;
                case (int)Define.EDifficultyLevel.HARD:
                    str = "Hard";
                    break;
            }

            return str;
        }
    }

}
