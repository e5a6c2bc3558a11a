/*
 * Shows an item's level, damage and speed and colours how previewed values compare with a
 * baseline. SetStartParametrs records the baseline and resets every text to baseColor.
 * SetTempParametrs then colours each value goodColor when higher, wrongColor when lower and
 * baseColor when equal, and writes the new numbers. Each method comes as three ints or as a list
 * read as level, damage, speed at indices 0, 1 and 2. SetStartParametrs must run first, or the
 * comparison is against zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MagazineInfoPanelController_2 : MonoBehaviour {

    /// <summary>
    /// Baseline from the last SetStartParametrs call; all three stay 0 until then.
    /// </summary>
    private int levelStart;
    private int damageStart;
    private int speedStart;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI damageText;
    public TextMeshProUGUI speedText;
    public Color baseColor;
    public Color wrongColor;
    public Color goodColor;

    public void SetStartParametrs(int level, int damage, int speed)
    {
        levelText.color = baseColor;
        damageText.color = baseColor;
        speedText.color = baseColor;
        levelStart = level;
        damageStart = damage;
        speedStart = speed;
        levelText.text = level.ToString();
        // Damage and speed are shown as percentage bonuses, e.g. damage 15 reads "+15%"; level is
        // a bare number.
        damageText.text = "+" + damage.ToString() + "%";
        speedText.text = "+" + speed.ToString() + "%";
    }

    /// <summary>
    /// The list needs at least three elements; a shorter one throws after the colours are reset but
    /// before the baseline is stored.
    /// </summary>
    public void SetStartParametrs(List<int> parametr)
    {
        levelText.color = baseColor;
        damageText.color = baseColor;
        speedText.color = baseColor;
        levelStart = parametr[0];
        damageStart = parametr[1];
        speedStart = parametr[2];
        levelText.text = parametr[0].ToString();
        damageText.text = "+" + parametr[1].ToString() + "%";
        speedText.text = "+" + parametr[2].ToString() + "%";
    }

    public void SetTempParametrs(int level, int damage, int speed)
    {
        // Level has no lower case: a level below the baseline keeps whatever colour the text
        // already had.
        if (level > levelStart)
        {
            levelText.color = goodColor;
        }
        if(level == levelStart)
        {
            levelText.color = baseColor;
        }

        // With a baseline of 20, a damage of 15 turns the text wrongColor and shows "+15%".
        if (damage > damageStart)
        {
            damageText.color = goodColor;
        }
        if (damage < damageStart)
        {
            damageText.color = wrongColor;
        }
        if (damage == damageStart)
        {
            damageText.color = baseColor;
        }

        if (speed > speedStart)
        {
            speedText.color = goodColor;
        }
        if (speed < speedStart)
        {
            speedText.color = wrongColor;
        }
        if (speed == speedStart)
        {
            speedText.color = baseColor;
        }

        levelText.text = level.ToString();
        damageText.text = "+" + damage.ToString() + "%";
        speedText.text = "+" + speed.ToString() + "%";
    }

    /// <summary>
    /// A list shorter than three throws at the first missing index, after the colours for earlier
    /// values have already changed.
    /// </summary>
    public void SetTempParametrs(List<int> parametr)
    {
        if (parametr[0] > levelStart)
        {
            levelText.color = goodColor;
        }
        if (parametr[0] == levelStart)
        {
            levelText.color = baseColor;
        }

        if (parametr[1] > damageStart)
        {
            damageText.color = goodColor;
        }
        if (parametr[1] < damageStart)
        {
            damageText.color = wrongColor;
        }
        if (parametr[1] == damageStart)
        {
            damageText.color = baseColor;
        }

        if (parametr[2] > speedStart)
        {
            speedText.color = goodColor;
        }
        if (parametr[2] < speedStart)
        {
            speedText.color = wrongColor;
        }
        if (parametr[2] == speedStart)
        {
            speedText.color = baseColor;
        }

        levelText.text = parametr[0].ToString();
        damageText.text = "+" + parametr[1].ToString() + "%";
        speedText.text = "+" + parametr[2].ToString() + "%";
    }
}
