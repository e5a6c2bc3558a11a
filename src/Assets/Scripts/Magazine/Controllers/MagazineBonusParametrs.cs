/*
 * Holds one shop bonus tier as three integers: increase, price and steps.
 */
using UnityEngine;

public class MagazineBonusParametrs : MonoBehaviour
{
    public int increase;
    public int price;
    public int steps;

    public MagazineBonusParametrs(int increase, int price, int steps)
    {
        this.increase = increase;
        this.price = price;
        this.steps = steps;
    }
}
