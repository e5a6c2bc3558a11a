/*
 * Stores stage progress in preferences. Both save paths number the active towers under
 * level_factory.towers in the same three-level hierarchy order and pass each tower its index.
 * SaveProgressStage keys money and tower count by the current level id. AutoSaveProgressStage,
 * reached through Activate, writes a single autosave record that holds the level id, wave numbers,
 * difficulty and player resources, then lets the bonus menu save its own values.
 */
using UnityEngine;

public class SaveSemiStageProgress : MonoBehaviour
{
    public GameBonusMenuController bonusMenu;
    public bool isActive = true;
    /// <summary>
    /// Only active towers get an index, so indices run 0, 1, 2 and so on with no gaps, and the
    /// final count is stored so the same number of towers can be read back.
    /// </summary>
    public void SaveProgressStage()
    {
        PrefManager.SetPref(PrefManager.StageMoney, PreLoadSceneController.idLevel, interface_controller.money);
        int towerNum = 0;
        for (int i = 0; i < level_factory.towers.childCount; i++) {
            for (int k = 0; k < level_factory.towers.GetChild(i).childCount; k++) {
                for (int q = 0; q < level_factory.towers.GetChild(i).GetChild(k).childCount; q++) {
                    if (level_factory.towers.GetChild(i).GetChild(k).GetChild(q).gameObject.activeSelf) {
                        level_factory.towers.GetChild(i).GetChild(k).GetChild(q).GetComponent<tower_controller>().SaveInProgressStage(towerNum);
                        towerNum++;
                    }
                }
            }
        }
        PrefManager.SetPref(PrefManager.TowerNumInStage, PreLoadSceneController.idLevel, towerNum);
    }

    public void DeleteProgressStage()
    {
        // Removes only the tower count entry for this level; money and per-tower entries are left
        // in place.
        PlayerPrefs.DeleteKey(PrefManager.TowerNumInStage + "_" + PreLoadSceneController.idLevel);
    }

    public void Activate(int numWave, int numWaveTotal)
    {
        // When isActive is false, no autosave is written and the object is not shown.
        if (isActive) { 
            gameObject.SetActive(true);
            AutoSaveProgressStage(numWave, numWaveTotal);
        }
    }

    private void AutoSaveProgressStage(int numWave, int numWaveTotal)
    {
        // These keys carry no level suffix, so each autosave overwrites the previous one, and the
        // level id is stored as a value.
        PrefManager.SetPref(PrefManager.AutoSaveIdLevel, PreLoadSceneController.idLevel);
        PrefManager.SetPref(PrefManager.AutoSaveNumWave, numWave);
        PrefManager.SetPref(PrefManager.AutoSaveNumWaveTotal, numWaveTotal);
        PrefManager.SetPref(PrefManager.AutoSavePercentToCurentLevelDiff, level_loader.PERCENTTOCURRENTLEVELDIFF);
        PrefManager.SetPref(PrefManager.AutoSavePercentToCurentLevelWaveDiff, level_loader.PERCENTTOCURRENTWAVE);
        PrefManager.SetPref(PrefManager.AutoSaveSpendMoney, interface_controller.spendMoney);
        PrefManager.SetPref(PrefManager.AutoSaveEarnLifeByBonus, interface_controller.earnLifeByBonus);
        PrefManager.SetPref(PrefManager.AutoSaveMoney, interface_controller.money);
        PrefManager.SetPref(PrefManager.AutoSaveLife, interface_controller.life);
        PrefManager.SetPref(PrefManager.AutoSaveStageDifficult, GameParametrs.DIFFICULT);

        int towerNum = 0;
        for (int i = 0; i < level_factory.towers.childCount; i++) {
            for (int k = 0; k < level_factory.towers.GetChild(i).childCount; k++) {
                for (int q = 0; q < level_factory.towers.GetChild(i).GetChild(k).childCount; q++) {
                    if (level_factory.towers.GetChild(i).GetChild(k).GetChild(q).gameObject.activeSelf) {
                        level_factory.towers.GetChild(i).GetChild(k).GetChild(q).GetComponent<tower_controller>().AutoSaveInProgressStage(towerNum);
                        towerNum++;
                    }
                }
            }
        }
        PrefManager.SetPref(PrefManager.AutoSaveTowerNum, towerNum);
        // The bonus menu saves after the towers, as the last step of the autosave.
        bonusMenu.AutoSaveValues();
    }
}
