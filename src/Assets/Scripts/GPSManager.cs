/*
 * Sends progress to Google Play Games by unlocking achievements and posting leaderboard scores. It
 * decides what to send from static game state in PreLoadSceneController, GameParametrs and
 * interface_controller, and from values stored through PrefManager. Every method is static and
 * first checks ISAUTHENTICATE, so nothing reaches the service until that flag has been set to true
 * outside this class. Achievement unlocks go through PlayGamesPlatform.Instance, while scores go
 * through Unity's Social API. All completion callbacks are empty, so a failed unlock or report is
 * neither logged nor retried; another attempt happens only when a caller invokes the method again.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class GPSManager : MonoBehaviour
{

    #region Methods
    /// <summary>
    /// Gate for every call in this class. It starts false and no method here changes it, so every
    /// method below does nothing until other code sets it to true.
    /// </summary>
    public static bool ISAUTHENTICATE = false;

    /// <summary>
    /// Unlocks one fixed achievement with no condition beyond authentication, so the caller decides
    /// when it has been earned.
    /// </summary>
    public static void OpenAtom()
    {
        if(ISAUTHENTICATE)
        {
            PlayGamesPlatform.Instance.UnlockAchievement("CgkIx6KFouoHEAIQDg",(bool success)=>{});
        }
    }

    /// <summary>
    /// Maps ids 1 to 4 to four distinct achievements; any other id, including 0 or a negative
    /// value, unlocks nothing and raises no error.
    /// </summary>
    public static void TowerMagazine(int id)
    {
        if(ISAUTHENTICATE)
        {
            if(id == 1)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("CgkIx6KFouoHEAIQAw",(bool success)=>{});
            }else if(id == 2)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("CgkIx6KFouoHEAIQBA",(bool success)=>{});
            }else if(id == 3)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("CgkIx6KFouoHEAIQBQ",(bool success)=>{});
            }else if(id == 4)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("CgkIx6KFouoHEAIQBg",(bool success)=>{});
            }
        }
    }

    /// <summary>
    /// Reads the current level index, the difficulty, the life counters and the saved enemy total.
    /// Each check below is independent, so one call can unlock several achievements; the
    /// enemy-count chain is the exception and unlocks at most one.
    /// </summary>
    public static void UnlockAchivements()
    {
        if(ISAUTHENTICATE)
        {
            // The last level is detected by comparing the current index with
            // ChooseLevelController.MAXLEVELID (36), so raising that constant moves this
            // achievement to the new last level.
            if(PreLoadSceneController.idLevel == ChooseLevelController.MAXLEVELID)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("CgkIx6KFouoHEAIQDA",(bool success)=>{});
            }

            // Fires for the first level (index 0), whatever the difficulty or result.
            if(PreLoadSceneController.idLevel == 0)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("CgkIx6KFouoHEAIQAA",(bool success)=>{});
            }

            // Compares raw GameParametrs.DIFFICULT values: 0 and -1 each have their own
            // achievement, and any other value unlocks neither.
            if(GameParametrs.DIFFICULT == 0)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("CgkIx6KFouoHEAIQAQ",(bool success)=>{});
            }

            if(GameParametrs.DIFFICULT == -1)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("CgkIx6KFouoHEAIQAg",(bool success)=>{});
            }

            // These five indices are the same ones ChooseLevelController gives its special title
            // animation; keep the two lists in step when changing either one.
            if(PreLoadSceneController.idLevel == 6 ||
                PreLoadSceneController.idLevel == 10 ||
                PreLoadSceneController.idLevel == 15 ||
                PreLoadSceneController.idLevel == 20 ||
                PreLoadSceneController.idLevel == 25)
            {
                // Lives gained from bonuses are subtracted before comparing with the starting
                // count, so the check passes only when no net life was lost. Example: start 20,
                // current 23, bonus 3 gives 23 - 3 = 20, which passes; after losing one life, 22 -
                // 3 = 19 fails.
                if(GameParametrs.DIFFICULT == 0 && interface_controller.startLife == interface_controller.life - interface_controller.earnLifeByBonus)
                {
                    PlayGamesPlatform.Instance.UnlockAchievement("CgkIx6KFouoHEAIQDQ",(bool success)=>{});
                }
            }

            // Because of the else-if chain, a call unlocks only the highest tier reached: a total
            // of 2500 unlocks the 2000 tier alone, and a total below 100 unlocks nothing. Each
            // branch reads the preference again, so the value can be fetched up to five times.
            if(PrefManager.GetIntPref(PrefManager.TotalEnemies)>=10000)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("CgkIx6KFouoHEAIQCw",(bool success)=>{});
            }else if(PrefManager.GetIntPref(PrefManager.TotalEnemies)>=5000)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("CgkIx6KFouoHEAIQCg",(bool success)=>{});
            }else if(PrefManager.GetIntPref(PrefManager.TotalEnemies)>=2000)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("CgkIx6KFouoHEAIQCQ",(bool success)=>{});
            }else if(PrefManager.GetIntPref(PrefManager.TotalEnemies)>=500)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("CgkIx6KFouoHEAIQCA",(bool success)=>{});
            }else if(PrefManager.GetIntPref(PrefManager.TotalEnemies)>=100)
            {
                PlayGamesPlatform.Instance.UnlockAchievement("CgkIx6KFouoHEAIQBw",(bool success)=>{});
            }
        }
    }

    /// <summary>
    /// Posts one overall total to a single leaderboard. It sums saved level scores from index 0
    /// upward and stops at the first level with no saved score, so a gap excludes every later
    /// level. Example: scores of 100, 200 and 300 saved for levels 0 to 2, with none for level 3,
    /// report 600. At most indices 0 to 39 are checked.
    /// </summary>
    public static void ReportAllScores()
    {
        if(ISAUTHENTICATE)
        {
            int s = 0;
            for(int i = 0;i<40;i++){
                if(PrefManager.HasPref(PrefManager.LevelScore,i))
                {
                    s += PrefManager.GetIntPref(PrefManager.LevelScore,i);
                }else break;
            }
            // The total is posted even when it is 0, which happens when level 0 has no saved
            // score.
            Social.ReportScore(s,"CgkIx6KFouoHEAIQNg",(bool success)=>{});
        }
    }
    #endregion


    #region LeaderBoards

    /// <summary>
    /// Posts the saved score of the level in PreLoadSceneController.idLevel to that level's own
    /// leaderboard. Each index from 0 to 36 has a distinct leaderboard ID, and any index outside
    /// that range posts nothing. The score is read from PrefManager, so it must be stored before
    /// this method is called.
    /// </summary>
    public static void ReportScores()
    {
        if(ISAUTHENTICATE)
        {
            // The cases stop at 36, matching MAXLEVELID; adding a level means adding a case with
            // its own leaderboard ID here too.
            switch(PreLoadSceneController.idLevel)
            {
                case 0:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQDw", (bool success) => {});
                break;

                case 1:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQEA", (bool success) => {});
                break;

                case 2:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQEQ", (bool success) => {});
                break;

                case 3:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQEg", (bool success) => {});
                break;

                case 4:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQEw", (bool success) => {});
                break;

                case 5:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQFA", (bool success) => {});
                break;

                case 6:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQFQ", (bool success) => {});
                break;

                case 7:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQFg", (bool success) => {});
                break;

                case 8:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQFw", (bool success) => {});
                break;

                case 9:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQGA", (bool success) => {});
                break;

                case 10:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQGQ", (bool success) => {});
                break;

                case 11:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQGg", (bool success) => {});
                break;

                case 12:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQGw", (bool success) => {});
                break;

                case 13:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQHA", (bool success) => {});
                break;

                case 14:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQHQ", (bool success) => {});
                break;

                case 15:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQHg", (bool success) => {});
                break;

                case 16:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQHw", (bool success) => {});
                break;

                case 17:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQIA", (bool success) => {});
                break;

                case 18:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQIQ", (bool success) => {});
                break;

                case 19:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQIg", (bool success) => {});
                break;

                case 20:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQIw", (bool success) => {});
                break;

                case 21:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQJA", (bool success) => {});
                break;

                case 22:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQJQ", (bool success) => {});
                break;

                case 23:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQJg", (bool success) => {});
                break;

                case 24:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQJw", (bool success) => {});
                break;

                case 25:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQKA", (bool success) => {});
                break;

                case 26:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQKQ", (bool success) => {});
                break;

                case 27:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQKg", (bool success) => {});
                break;

                case 28:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQKw", (bool success) => {});
                break;

                case 29:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQLA", (bool success) => {});
                break;

                case 30:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQLQ", (bool success) => {});
                break;

                case 31:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQLg", (bool success) => {});
                break;

                case 32:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQLw", (bool success) => {});
                break;

                case 33:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQMA", (bool success) => {});
                break;

                case 34:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQMQ", (bool success) => {});
                break;

                case 35:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQNA", (bool success) => {});
                break;

                case 36:
                Social.ReportScore(PrefManager.GetIntPref(PrefManager.LevelScore,PreLoadSceneController.idLevel), "CgkIx6KFouoHEAIQNQ", (bool success) => {});
                break;
            }
        }
    }
    #endregion


}
