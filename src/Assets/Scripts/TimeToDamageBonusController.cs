/*
 * Counts down a stored bonus-damage duration in real time and stays alive across scene loads.
 * Every 61st frame, if the timeToBonusDamageActive pref exists, the unscaled time gathered since
 * the last check is subtracted from it. Once the value drops below zero, the key is deleted and
 * accumulation stops. The first check only arms accumulation, because nothing has been gathered
 * yet.
 */
using UnityEngine;

public class TimeToDamageBonusController : MonoBehaviour
{
    int countToUpdate0 = 60;
    int countToUpdate;
    float timeToUpdate;
    bool isInit;
    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        timeToUpdate = 0;
        isInit = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (isInit) {
            timeToUpdate += Time.unscaledDeltaTime;
        }
        if (countToUpdate > countToUpdate0) countToUpdate = 0;
        if (countToUpdate == countToUpdate0) {
            if (PrefManager.HasPref(PrefManager.timeToBonusDamageActive)) {
                isInit = true;
                PrefManager.SetPref(PrefManager.timeToBonusDamageActive, PrefManager.GetFloatPref(PrefManager.timeToBonusDamageActive) - timeToUpdate);
                timeToUpdate = 0;
                if (PrefManager.GetFloatPref(PrefManager.timeToBonusDamageActive) < 0) {
                    PlayerPrefs.DeleteKey(PrefManager.timeToBonusDamageActive);
                    isInit = false;
                }
            }
        }
        countToUpdate++;
    }
}
