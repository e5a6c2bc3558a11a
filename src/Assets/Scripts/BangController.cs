/*
 * Drives one pooled explosion sprite. Init runs once: it files the object under the child of
 * level_factory.bangs at the given type and caches its animator, optional audio source and base
 * sprite width. Refresh then places, scales and activates it for each blast, and DeActivate hides
 * it again. Playback gets faster as the target frame rate from fps_Controller falls, and Update
 * freezes the animator while GameParametrs.ISPLAY is false. A static counter shared by all
 * instances gives each new blast a slightly lower z so overlapping blasts do not share a depth.
 */
using UnityEngine;

/// <summary>
/// Этот скрипт управляет подведомственными взрывом объектами
/// </summary>
public class BangController : MonoBehaviour
{
    public static int idMiniStart;
    public static int idMidleStart = 2;
    public static int idBigStart = 6;

    private Transform cashTransform;
    public float maxRandomRotation = 360;
    private float size0;
    private Animator animator;
    private AudioSource audioSource;
    public bool isRndRotation = false;
    private float speed;
    public float minRandomRotation = 0;
    private float sourceVolume0;

    public void Init(int type)
    {
        cashTransform = transform;
        cashTransform.parent = level_factory.bangs.GetChild(type);
        animator = GetComponent<Animator>();
        if (GetComponent<AudioSource>() != null)
        {
            audioSource = GetComponent<AudioSource>();
        }

        size0 = GetComponent<SpriteRenderer>().sprite.bounds.size.x;
    }

    static float bangPosNoIntersaction;
    float offsetPosZ;
    public void Refresh(Vector3 pos, float sizeNew)
    {
        // Sizes above 200 are capped, so the scale factor never exceeds 200 / size0.
        if (sizeNew > 200)
        {
            sizeNew = 200;
        }
        // Lower target frame rates get faster animation; e.g. a target of 48 fails the first two
        // tests and plays at 1.15.
        if (fps_Controller.GetTargetFPS() >= 55)
        {
            speed = 1f;
        } else if (fps_Controller.GetTargetFPS() >= 50)
        {
            speed = 1.1f;
        } else if (fps_Controller.GetTargetFPS() >= 45)
        {
            speed = 1.15f;
        }
        else
        {
            speed = 1.2f;
        }

        animator.speed = speed;

        if (audioSource != null)
        {
            // Pitch is divided by the animation speed, from a base of 1.6 at time scale 2; any
            // other time scale leaves the pitch as it was.
            if (Time.timeScale == 1f)
            {
                audioSource.pitch = (1f / speed);
            }
            else if (Time.timeScale == 2f)
            {
                audioSource.pitch = (1.6f / speed);
            }
        }

        // Each call takes the current shared offset, then advances it by 0.0001 and wraps it back
        // to 0.0001 at 0.1, so about a thousand successive blasts get distinct depths.
        offsetPosZ = bangPosNoIntersaction;
        bangPosNoIntersaction += 0.0001f;
        if (bangPosNoIntersaction >= 0.1f)
        {
            bangPosNoIntersaction = 0.0001f;
        }

        cashTransform.position = new Vector3(pos.x, pos.y, pos.z - 1 - offsetPosZ);
        // Maps the sprite's native width size0 to sizeNew world units; e.g. size0 2 and sizeNew 80
        // give scale 40.
        cashTransform.localScale = new Vector3((sizeNew / size0), (sizeNew / size0), 1);
        if (isRndRotation)
        {
            cashTransform.localRotation = Quaternion.Euler(0, 0, Random.Range(minRandomRotation, maxRandomRotation));
        }
        gameObject.SetActive(true);
    }

    public void DeActivate()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Re-applying the stored speed every frame lets resuming play restore the speed Refresh chose
    /// after a pause set it to zero.
    /// </summary>
    private void Update()
    {
        if (animator != null)
        {
            if (GameParametrs.ISPLAY)
            {
                animator.speed = speed;
            }
            else
            {
                animator.speed = 0f;
            }
        }
    }
}
