/*
 * Drives one upgrade-tree panel of the shop. SetParametrs receives per-element bonus, price and
 * experience lists, pushes them into the TreeElement list, groups the elements in Load and then
 * recomputes the saved damage and speed totals in CountAdditionalBonus. Behaviour branches on
 * type: tower and skill panels sum bonuses from chosen elements, while plane and rocket panels sum
 * damage from bought ones. GetAdditionalBonus gives the same kind of totals as a preview for one
 * candidate element. CountPanelInfoParametr reads the saved prefs back to seed the shared info
 * panel each time this panel is enabled, and enabling or disabling also toggles the panel
 * animation and clears every element's choose state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SubMagazineController : MonoBehaviour {

    public TypeMagazine type;
    
    public int idMagazine;
    public MagazineController magazine;
    public List<TreeElement> magazineElement;

    /// <summary>
    /// Per-element bonus values in the same order as magazineElement; Load reads it to tell unlock
    /// entries (value 0) from bonus entries.
    /// </summary>
    private List<int> bonus;
    private List<int> price;
    private List<int> expirience;

    public GameObject adviceGameObject;

    public GameObject allStats;
    public GameObject allDmg;
    public GameObject allSpd;
    public GameObject towerLvl;
    public GameObject towerDmg;
    public GameObject towerSpd;

    public GameObject noMoney;
    public GameObject noXP;

    /// <summary>
    /// Seeds the shared info panel from saved prefs rather than from the tree, so it shows the last
    /// values CountAdditionalBonus stored. Plane and Rocket panels fall through the switch and
    /// leave the panel untouched.
    /// </summary>
    public void CountPanelInfoParametr() {
        int choose_tower = 0;
        int choose_damage = 0;
        int choose_attackSpeed = 0;

        switch (type) {
            case TypeMagazine.Tower:
                // Counts consecutive unlocked tower levels from index 0, up to 10, stopping at the
                // first gap: with prefs at 0 and 1 but not at 2 the count is 2.
                for (int i = 0; i < 10; i++) {
                    if (PrefManager.HasPref(PrefManager.TowerBonus, idMagazine, i))
                        choose_tower = i + 1;
                    else
                        break;
                }
                if (PrefManager.HasPref(PrefManager.TowerDamageBonus, idMagazine))
                    choose_damage = PrefManager.GetIntPref(PrefManager.TowerDamageBonus, idMagazine);
                if (PrefManager.HasPref(PrefManager.TowerAttackSpeedBonus, idMagazine))
                    choose_attackSpeed = PrefManager.GetIntPref(PrefManager.TowerAttackSpeedBonus, idMagazine);
                // The added 3 matches the three towers GetAdditionalBonus treats as always open,
                // so the example above shows 5.
                magazine.panelInfo.SetStartParametrs(choose_tower + 3, choose_damage, choose_attackSpeed);
                break;
            case TypeMagazine.SkillBonus:
                // Same consecutive count for the skill panel, passed on without the offset.
                for (int i = 0; i < 10; i++) {
                    if (PrefManager.HasPref(PrefManager.BonusSkillAll, i))
                        choose_tower = i + 1;
                    else
                        break;
                }
                if (PrefManager.HasPref(PrefManager.BonusSkillDamage))
                    choose_damage = PrefManager.GetIntPref(PrefManager.BonusSkillDamage);
                if (PrefManager.HasPref(PrefManager.BonusSkillSpeed))
                    choose_attackSpeed = PrefManager.GetIntPref(PrefManager.BonusSkillSpeed);
                magazine.panelInfo.SetStartParametrs(choose_tower, choose_damage, choose_attackSpeed);
                break;
        }
    }

    void OnEnable() {
        CountPanelInfoParametr();
        // Values are recomputed before the panel is animated in, so it appears with current
        // numbers.
        magazine.panelInfo.GetComponent<Animator>().SetBool("show", true);
    }

    void OnDisable() {
        // Clears every element's choose state so none is still shown when the panel is opened
        // again.
        CloseChoose();
    }

    /// <summary>
    /// Assigns each element a group index and passes it to TreeElement.Load, then recomputes the
    /// saved totals. bonus must hold at least as many entries as magazineElement.
    /// </summary>
    private void Load() {
        int bonus_count = 0;
        int k = 0;

        if (type != TypeMagazine.SkillBonus) {
            for (int i = 0; i < magazineElement.Count; i++) {
                // A zero entry that follows a run of non-zero entries starts a new group; k
                // remembers whether the previous entry was non-zero. Example: bonus [0,5,5,0,5,5]
                // gives groups 0,0,0,1,1,1.
                if (bonus[i] == 0) {
                    if (k == 1)
                        bonus_count++;
                    k = 0;

                } else {
                    k = 1;
                }
                magazineElement[i].Load(idMagazine, bonus_count);
            }
        } else {
            for (int i = 0; i < magazineElement.Count; i++) {
                // Skill elements are grouped in fixed threes: indices 0 to 2 get group 0, 3 to 5
                // get group 1, and so on.
                if (k == 3) {
                    k = 0;
                    bonus_count++;
                }   
                magazineElement[i].Load(idMagazine, bonus_count);                
                k++;
            }

            // Only the damage key is checked, but both skill keys are created with 0 when it is
            // absent.
            if(!PrefManager.HasPref(PrefManager.BonusSkillDamage)) {
                PrefManager.SetPref(PrefManager.BonusSkillDamage, 0);
                PrefManager.SetPref(PrefManager.BonusSkillSpeed, 0);
            }
        }
        // Runs last so totals and connecting lines reflect the states the elements just loaded.
        CountAdditionalBonus();
    }

    /// <summary>
    /// Previews totals as if element were taken, without saving anything. Returns three values in
    /// order: level count, added damage, added speed; Plane and Rocket previews fill only damage
    /// and leave the other two at 0.
    /// </summary>
    public List<int> GetAdditionalBonus(TreeElement element) {
        List<int> result = new List<int>();
        int currentBonus = 0;
        int addDamage = 0;
        int addSpeed = 0;

        switch (type) {
            case TypeMagazine.Tower:
                for (int i = 0; i < magazineElement.Count; i++) {
                    // Elements with a non-empty equal list are choices: a chosen one counts, and
                    // so does the candidate when it is not yet chosen, so the candidate is never
                    // counted twice.
                    if (magazineElement[i].equal.Count != 0) {
                        if (magazineElement[i].isChoose || (magazineElement[i] == element && element.isChoose == false)) {
                            if (magazineElement[i].ability == tower_controller.Bonuses.Damage)
                                addDamage += magazineElement[i].GetBonus();
                            if (magazineElement[i].ability == tower_controller.Bonuses.Speed)
                                addSpeed += magazineElement[i].GetBonus();
                        }

                        // If the candidate's first equal entry is already chosen, its bonus is
                        // taken back out, since the preview assumes the candidate takes its place.
                        if (element.equal.Count > 0 && element.equal[0] == magazineElement[i] && magazineElement[i].isChoose) {
                            if (magazineElement[i].ability == tower_controller.Bonuses.Damage)
                                addDamage -= magazineElement[i].GetBonus();
                            if (magazineElement[i].ability == tower_controller.Bonuses.Speed)
                                addSpeed -= magazineElement[i].GetBonus();
                        }
                    } else if (magazineElement[i].ability == tower_controller.Bonuses.Level) {
                        if (magazineElement[i].GetInfoBuy())
                            currentBonus++;
                        else if (magazineElement[i].chooseState.activeSelf && magazineElement[i].activeState.activeSelf)
                            currentBonus++;
                    }
                }
                // Количество открытых башен
                currentBonus += 3;
                break;
            case TypeMagazine.Plane:
            case TypeMagazine.Rocket:
                for (int i = 0; i < magazineElement.Count; i++) {
                    // The candidate's damage is added whether or not it is bought; the single
                    // condition means a bought candidate is still counted only once.
                    if ((magazineElement[i].GetInfoBuy() || magazineElement[i] == element) && magazineElement[i].ability == tower_controller.Bonuses.Damage)
                        addDamage += magazineElement[i].GetBonus();
                }
                break;
            case TypeMagazine.SkillBonus:
                for (int i = 0; i < magazineElement.Count; i++) {
                    // Every element other than the candidate adds its current state; the candidate
                    // is handled in the else branch as if taken.
                    if (magazineElement[i] != element) {
                        if (magazineElement[i].equal.Count != 0) {
                            if (magazineElement[i].isChoose) {
                                if (magazineElement[i].ability == tower_controller.Bonuses.Damage)
                                    addDamage += magazineElement[i].GetBonus();
                                if (magazineElement[i].ability == tower_controller.Bonuses.Speed)
                                    addSpeed += magazineElement[i].GetBonus();
                            }
                        } else if (magazineElement[i].ability == tower_controller.Bonuses.All && magazineElement[i].GetInfoBuy()) {
                            // A bought All element raises damage and speed by the same amount and
                            // counts toward the level total.
                            addDamage += magazineElement[i].GetBonus();
                            addSpeed += magazineElement[i].GetBonus();
                            currentBonus++;
                        }
                    } else {
                        if(element.equal.Count != 0) {
                            // The chosen equal entry was already added in the other branch, so it
                            // is subtracted before the candidate's bonus is added. Example: chosen
                            // equal damage 5, candidate damage 8 gives +5 -5 +8 = 8.
                            if (element.equal[0].isChoose) {
                                if (element.equal[0].ability == tower_controller.Bonuses.Damage)
                                    addDamage -= element.equal[0].GetBonus();
                                if (element.equal[0].ability == tower_controller.Bonuses.Speed)
                                    addSpeed -= element.equal[0].GetBonus();

                                if (element.ability == tower_controller.Bonuses.Damage)
                                    addDamage += element.GetBonus();
                                if (element.ability == tower_controller.Bonuses.Speed)
                                    addSpeed += element.GetBonus();
                            } else {
                                if (element.ability == tower_controller.Bonuses.Damage)
                                    addDamage += element.GetBonus();
                                if (element.ability == tower_controller.Bonuses.Speed)
                                    addSpeed += element.GetBonus();
                            }
                        } else if (element.ability == tower_controller.Bonuses.All) {
                            // A candidate All element is added even if already bought, because the
                            // other branch skips it.
                            addDamage += element.GetBonus();
                            addSpeed += element.GetBonus();
                            currentBonus++;
                        }
                    }
                }
                break;
        }
        result.Add(currentBonus);
        result.Add(addDamage);
        result.Add(addSpeed);
        return result;
    }

    /// <summary>
    /// Recomputes the real totals from current choose and buy states and writes them to prefs,
    /// where CountPanelInfoParametr reads them; then redraws the tree's connecting lines.
    /// </summary>
    public void CountAdditionalBonus() {

        int add_damage = 0;
        int add_speed = 0;

        switch (type) {
            case TypeMagazine.Tower:
                for (int i = 0; i < magazineElement.Count; i++) {
                    if (magazineElement[i].equal.Count != 0 && magazineElement[i].isChoose) {
                        if (magazineElement[i].ability == tower_controller.Bonuses.Damage)
                            add_damage += magazineElement[i].GetBonus();
                        if (magazineElement[i].ability == tower_controller.Bonuses.Speed)
                            add_speed += magazineElement[i].GetBonus();
                    }
                }
                // Tower totals are keyed by idMagazine, so each tower panel keeps its own values.
                PrefManager.SetPref(PrefManager.TowerDamageBonus, idMagazine, add_damage);
                PrefManager.SetPref(PrefManager.TowerAttackSpeedBonus, idMagazine, add_speed);
                break;
            case TypeMagazine.Plane:
                for (int i = 0; i < magazineElement.Count; i++) {
                    if (magazineElement[i].GetInfoBuy() && magazineElement[i].ability == tower_controller.Bonuses.Damage)
                        add_damage += magazineElement[i].GetBonus();
                }
                PrefManager.SetPref(PrefManager.PlaneDamageBonus, idMagazine, add_damage);
                break;
            case TypeMagazine.Rocket:
                for (int i = 0; i < magazineElement.Count; i++) {
                    if (magazineElement[i].GetInfoBuy() && magazineElement[i].ability == tower_controller.Bonuses.Damage)
                        add_damage += magazineElement[i].GetBonus();
                }
                PrefManager.SetPref(PrefManager.RocketDamageBonus, idMagazine, add_damage);
                break;
            case TypeMagazine.SkillBonus:                
                for (int i = 0; i < magazineElement.Count; i++) {
                    if (magazineElement[i].equal.Count != 0) {
                        if (magazineElement[i].isChoose) {
                            if (magazineElement[i].ability == tower_controller.Bonuses.Damage)
                                add_damage += magazineElement[i].GetBonus();
                            if (magazineElement[i].ability == tower_controller.Bonuses.Speed)
                                add_speed += magazineElement[i].GetBonus();
                        }
                    } else if (magazineElement[i].GetInfoBuy() && magazineElement[i].ability == tower_controller.Bonuses.All) {
                        add_damage += magazineElement[i].GetBonus();
                        add_speed += magazineElement[i].GetBonus();
                    }
                }
                // Skill totals use keys without an id, so every skill panel shares the same two
                // values.
                PrefManager.SetPref(PrefManager.BonusSkillDamage, add_damage);
                PrefManager.SetPref(PrefManager.BonusSkillSpeed, add_speed);
                break;
        }

        // Every line is switched off first, so lines from an earlier state don't stay lit.
        for (int i = 0; i < magazineElement.Count; i++) {
            for (int j = 0; j < magazineElement[i].lines.Count; j++) {
                magazineElement[i].lines[j].DeActivated();
            }
            if (magazineElement[i].equal.Count == 0) {
                // A bought element lights only the lines that lead to chosen elements.
                if (magazineElement[i].GetInfoBuy()) {
                    for (int j = 0; j < magazineElement[i].lines.Count; j++) {
                        if (magazineElement[i].lines[j].toTreeElement.isChoose) {
                            magazineElement[i].lines[j].Activated();
                        }
                    }
                }
            } else {
                if (magazineElement[i].isChoose) {
                    // A chosen choice element lights its first line, so it must have at least one
                    // line.
                    magazineElement[i].lines[0].Activated();
                }
            }
        }
    }

    /// <summary>
    /// Each list needs at least magazineElement.Count entries; entries past that are ignored.
    /// </summary>
    private void SetValues(List<int> bonus, List<int> price, List<int> expirience) {
        for(int i = 0; i < magazineElement.Count; i++) {
            magazineElement[i].SetValues(bonus[i], price[i], expirience[i]);
        }
    }

    public void CloseChoose() {
        for(int i = 0; i < magazineElement.Count; i++) {
            magazineElement[i].chooseState.SetActive(false);
        }
    }

    /// <summary>
    /// The lists are stored before Load runs, because Load reads this.bonus.
    /// </summary>
    public void SetParametrs(List<int> bonus, List<int> price, List<int> expirience) {
        this.bonus = bonus;
        this.price = price;
        this.expirience = expirience;
        SetValues(bonus, price, expirience);
        Load();
    }
}
