/*
 * Marks a circular strike zone for a bonus air attack, sends planes over it and, when the marker
 * is disabled, gives aim damage to every tank and ship inside its radius. Init must run once
 * first: it parents the marker, reads the plane index and stats from PrefManager and
 * level_loader.planeParametrs, scales the radius sprite and has level_factory create one attack
 * plane per plane. Each Refresh then moves the marker, picks a random approach angle, passes each
 * plane its points and heading, and activates the marker. The time_life timer gets attackTime + 1
 * seconds, and OnDisable runs the damage pass.
 */
using UnityEngine;

public class AimAttackPlanes : MonoBehaviour
{
    public SpriteRenderer radiusSr;
    public time_life timer;
    public float pogreshnostPlanePosition;
    private Vector3 startPlanePosition;

    private float r;
    private float ang;
    private float damage;
    private int numPlanes;

    private int idPlane;

    /// <summary>
    /// Damage is dealt on disable, so the hit lands when the marker's lifetime ends, not when it
    /// appears.
    /// </summary>
    private void OnDisable()
    {
        AttackEnemies();
    }

    public void Init()
    {
        transform.parent = level_factory.aimAttackPlanes.GetChild(0);
        ReadParametrs();
        SetRadius();
        // Creates one plane per plane in the attack so CreatePlanes later has numPlanes planes to
        // hand out.
        for (int i = 0; i < numPlanes; i++)
        {
            level_factory.createNewAttackPlane(idPlane);
        }
    }

    private void ReadParametrs()
    {
        idPlane = PrefManager.GetIntPref(PrefManager.PlaneBonus);
        // The marker outlives the attack by one second, e.g. attackTime 3 gives timeLife 4.
        timer.timeLife = level_loader.planeParametrs[idPlane].attackTime + 1;
        r = level_loader.planeParametrs[idPlane].radius;
        // Bonuses are summed as a float, so the division by 100 below is not integer division;
        // e.g. player bonus 10 and plane bonus 15 give 25, and damage 40 becomes 40 * 1.25 = 50.
        float planeDamageKoef = 0;
        if (PrefManager.HasPref(PrefManager.PlayerBonus, 1))
        {
            planeDamageKoef += PrefManager.GetIntPref(PrefManager.PlayerBonus, 1);
        }
        if (PrefManager.HasPref(PrefManager.PlaneDamageBonus, 0))
        {
            planeDamageKoef += PrefManager.GetIntPref(PrefManager.PlaneDamageBonus, 0);
        }
        damage = level_loader.planeParametrs[idPlane].damage * (1 + planeDamageKoef / 100);
        numPlanes = level_loader.planeParametrs[idPlane].num;
    }

    public void Refresh(Vector2 position)
    {
        transform.position = new Vector3(position.x, position.y, transform.position.z);
        // Must run before CreatePlanes, which reads the ang and startPlanePosition set here.
        SetStartPlanePosition();
        CreatePlanes();
        gameObject.SetActive(true);
    }

    private void CreatePlanes()
    {
        // Several planes are spread evenly on a circle of radius / 2 around the marker, each
        // pushed out by up to ±pogreshnostPlanePosition; e.g. 3 planes with ang 90 sit at 90, 210
        // and 330 degrees.
        if (numPlanes > 1)
        {
            for (int i = 0; i < numPlanes; i++)
            {
                float currentAng = ang + 360/numPlanes*i;
                float currentPogreshnost = pogreshnostPlanePosition * Random.Range(-1f, 1f);

                Quaternion q = Quaternion.Euler(0, 0, currentAng);
                Vector3 v = new Vector3(level_loader.planeParametrs[idPlane].radius / 2 + currentPogreshnost, 0);
                Vector3 currentVector = q * v;

                // The same offset is added to the marker-side point and to the start point, so all
                // planes fly parallel paths with the shared heading ang.
                level_factory.createAttackPlane(idPlane, transform.position + currentVector, startPlanePosition + currentVector, ang,
                    level_loader.planeParametrs[idPlane].v,
                    level_loader.planeParametrs[idPlane].radius,
                    damage,
                    level_loader.planeParametrs[idPlane].attackTime);
            }
        }
        else
        {
            // A single plane flies from startPlanePosition straight over the marker centre.
            level_factory.createAttackPlane(idPlane, transform.position, startPlanePosition, ang,
                    level_loader.planeParametrs[idPlane].v,
                    level_loader.planeParametrs[idPlane].radius,
                    damage,
                    level_loader.planeParametrs[idPlane].attackTime);
        }
    }

    private void SetStartPlanePosition()
    {
        // Random.Range with int arguments returns an int in 0..359.
        ang = Random.Range(0, 360);
        Quaternion q = Quaternion.Euler(0, 0, ang);
        // The start lies attackTime * v * 100 units away, the same 100 * v per second that
        // AttackPlaneController moves, so a plane needs about attackTime seconds to reach the
        // marker.
        Vector3 v = new Vector3(level_loader.planeParametrs[idPlane].attackTime * level_loader.planeParametrs[idPlane].v * 100, 0);
        Vector3 currentVector = q * v;
        // Turning by 180 points the heading from the start point back toward the marker; e.g. ang
        // 30 gives heading 210.
        ang += 180;        
        startPlanePosition = transform.position + currentVector;
    }

    private void SetRadius()
    {
        // Scales the sprite so its width becomes twice the radius: radius 3 and a width of 2 give
        // k = 3 and a width of 6.
        float k = level_loader.planeParametrs[idPlane].radius / radiusSr.bounds.size.x * 2;
       radiusSr.transform.localScale = new Vector3(k, k, 1);
    }

    private void AttackEnemies()
    {
        // Compares squared distances to avoid square roots; the per-axis checks first drop enemies
        // outside the bounding square.
        float sqR = r * r;        
        // Going backwards keeps the loop correct if SetAimDamage removes an entry from the list.
        for (int i = tank_controller.currentTanks.Count - 1; i >= 0; i--)
        {
            Transform enemyTransform = tank_controller.currentTanks[i];
            if (Mathf.Abs(enemyTransform.position.x - transform.position.x) < r)
            {
                if (Mathf.Abs(enemyTransform.position.y - transform.position.y) < r)
                {
                    float sqDist = (transform.position - enemyTransform.position).sqrMagnitude;
                    if (sqDist < sqR)
                    {
                        enemyTransform.GetComponent<enemies_controller>().SetAimDamage();

                    }
                }
            }

        }
        // Ships get the same circle test as tanks.
        for (int i = ship_controller.currentShips.Count - 1; i >= 0; i--)
        {
            Transform enemyTransform = ship_controller.currentShips[i];
            if (Mathf.Abs(enemyTransform.position.x - transform.position.x) < r)
            {
                if (Mathf.Abs(enemyTransform.position.y - transform.position.y) < r)
                {
                    float sqDist = (transform.position - enemyTransform.position).sqrMagnitude;
                    if (sqDist < sqR)
                    {
                        enemyTransform.GetComponent<enemies_controller>().SetAimDamage();

                    }
                }
            }

        }
    }
}
