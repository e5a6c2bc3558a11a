/*
 * Marks a circular zone for a bonus bomb strike, launches the bomb helpers that fly over it and,
 * when the marker is disabled, gives aim damage to every tank and ship inside its radius. Init
 * runs once to parent the marker, read the bomb index and stats from PrefManager and
 * level_loader.bombHelpParametrs, scale the radius sprite and have level_factory create numBombs
 * helpers of type 0. Each Refresh moves the marker, picks a random approach angle, passes every
 * helper its points and heading, and activates the marker. The time_life timer gets attackTime
 * seconds, and OnDisable runs the damage pass.
 */
using UnityEngine;

public class AimBombHelp : MonoBehaviour
{
    public SpriteRenderer radiusSr;
    public time_life timer;
    public float pogreshnostBombHelpPosition;
    private Vector3 startPlanePosition;

    private float r;
    private float ang;
    private float damage;
    private int numBombs;

    private int idBomb;

    /// <summary>
    /// Damage is dealt on disable, at the end of the marker's lifetime.
    /// </summary>
    private void OnDisable()
    {
        AttackEnemies();
    }

    public void Init()
    {
        transform.parent = level_factory.aimBombHelp.GetChild(0);
        ReadParametrs();
        SetRadius();
        // Every helper is created as type 0, whatever idBomb is.
        for (int i = 0; i < numBombs; i++)
        {
            level_factory.createNewBombHelp(0);
        }
    }

    private void ReadParametrs()
    {
        idBomb = PrefManager.GetIntPref(PrefManager.RocketBonus);
        // Unlike the plane marker, the lifetime is attackTime with no extra second.
        timer.timeLife = level_loader.bombHelpParametrs[idBomb].attackTime;
        r = level_loader.bombHelpParametrs[idBomb].radius;
        // Same percent sum as for planes: bonuses 10 and 20 turn damage 50 into 50 * 1.3 = 65.
        float bombHelpDamageKoef = 0;
        if (PrefManager.HasPref(PrefManager.PlayerBonus, 1))
        {
            bombHelpDamageKoef += PrefManager.GetIntPref(PrefManager.PlayerBonus, 1);
        }
        if (PrefManager.HasPref(PrefManager.RocketDamageBonus, 0))
        {
            bombHelpDamageKoef += PrefManager.GetIntPref(PrefManager.RocketDamageBonus, 0);
        }
        damage = level_loader.bombHelpParametrs[idBomb].damage * (1 + bombHelpDamageKoef / 100);
        numBombs = level_loader.bombHelpParametrs[idBomb].num;
    }

    public void Refresh(Vector2 position)
    {
        transform.position = new Vector3(position.x, position.y, transform.position.z);
        // Must run before CreatePlanes, which uses ang and startPlanePosition.
        SetStartPlanePosition();
        CreatePlanes();
        gameObject.SetActive(true);
    }

    private void CreatePlanes()
    {
        // The ring layout is used even for one bomb: with numBombs 1 the bomb sits radius / 2 from
        // the centre at angle ang, not on the centre; with 4 bombs they are 90 degrees apart. With
        // numBombs 0 the loop does not run.
        for (int i = 0; i < numBombs; i++)
        {
            float currentAng = ang + 360 / numBombs * i;
            float currentPogreshnost = pogreshnostBombHelpPosition * Random.Range(-1f, 1f);

            Quaternion q = Quaternion.Euler(0, 0, currentAng);
            Vector3 v = new Vector3(level_loader.bombHelpParametrs[idBomb].radius / 2 + currentPogreshnost, 0);
            Vector3 currentVector = q * v;
            // Each helper gets the offset on both its marker-side point and its start point, so
            // all fly parallel with heading ang.
            level_factory.createBombHelp(0, transform.position + currentVector, startPlanePosition + currentVector, ang,
                level_loader.bombHelpParametrs[idBomb].v,
                level_loader.bombHelpParametrs[idBomb].radius,
                damage,
                level_loader.bombHelpParametrs[idBomb].attackTime);
        }
    }

    private void SetStartPlanePosition()
    {
        ang = Random.Range(0, 360);
        Quaternion q = Quaternion.Euler(0, 0, ang);
        // Places the start attackTime * v * 100 units out, matching the 100 * v per second that
        // BombHelpController moves.
        Vector3 v = new Vector3(level_loader.bombHelpParametrs[idBomb].attackTime * level_loader.bombHelpParametrs[idBomb].v * 100, 0);
        Vector3 currentVector = q * v;
        // Turning by 180 makes the heading point from the start back toward the marker.
        ang += 180;        
        startPlanePosition = transform.position + currentVector;
    }

    private void SetRadius()
    {
        // k = radius / width * 2 makes the sprite as wide as the zone's diameter.
        float k = level_loader.bombHelpParametrs[idBomb].radius / radiusSr.bounds.size.x * 2;
        radiusSr.transform.localScale = new Vector3(k, k, 1);
    }

    private void AttackEnemies()
    {
        // Squared distances avoid square roots; per-axis checks first drop enemies outside the
        // bounding square.
        float sqR = r * r;        
        // Going backwards keeps the loop correct if SetAimDamage removes an entry.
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
