/*
 * Animates one pooled trail sprite. Each refresh places it, can give it a random rotation, spin,
 * growth and vertical flip, and sets a lifetime scaled by fps_Controller.TRAILRELATIONCOEF. While
 * GameParametrs.ISPLAY is set, Update adds up frame time every frame but applies fading, growth,
 * spin and lifetime only every third frame, so the totals still match elapsed time. When the
 * lifetime runs out the object disables itself for reuse. init must run once before either
 * refresh, because it caches the renderer, transform, base scale and colour that refresh restores.
 */
using UnityEngine;

public class trail_life : MonoBehaviour {

    Transform cashTransform;
    SpriteRenderer spriteRenderer;
    GameObject cashGameObject;

    public float timeLife;
    float timeLife0;
    float timeLife0ByFps;
    public bool isRandomRotation;

    public bool isHasSpeedRotation;
    public bool isHasSpeedScale;
    public float minSpeedScale = 0.4f;
    public float maxSpeedScale = 0.6f;

    float speedRotation;
    float speedScale;

    Color32 colorBase;
    Vector3 scaleBase;

    Vector3 speedScaleVector;
    Vector3 speedRotationVector;

    public bool isRandomFlip;

    /// <summary>
    /// Alpha fraction gathered since the last colour change.
    /// </summary>
    float deltaAlpha;
    float timeToChangeColor;
    /// <summary>
    /// Allows at most 20 colour changes per second, one every 0.05 s.
    /// </summary>
    float numChangeColorToSec = 20;

    /// <summary>
    /// These temp values hold per-frame amounts gathered between applied frames; each is cleared
    /// once applied.
    /// </summary>
    Vector3 tempSpeedScaleVectorCount = Vector3.zero;
    Vector3 tempSpeedRotateVectorCount = Vector3.zero;
    float tempDeltaAlphaCount;
    float tempTimeToChangeColorCount;
    float tempTimeLifeCount;

    Color tempColor = new Color();
    int countNumMove;
    /// <summary>
    /// countNumMove runs 0, 1, 2, and the work happens on 2, every third frame.
    /// </summary>
    int countNumMove0 = 2;
   
    public void init(int type)
    {
        spriteRenderer = GetComponent<SpriteRenderer>();        
        cashTransform = transform;
        cashTransform.parent = level_factory.trails.GetChild(type);
        // Base scale and colour are captured here and restored by every refresh.
        scaleBase = cashTransform.localScale;
        cashGameObject = gameObject;
        cashGameObject.SetActive(false);
        timeLife0 = timeLife;
        colorBase = GetComponent<SpriteRenderer>().color;
    }

    public void refresh(Vector3 pos, float ang)
    {
        cashGameObject.SetActive(true);
        cashTransform.position = pos;

        cashTransform.localScale = scaleBase;

        // A random rotation replaces the ang passed in; spin speed is set only in this branch, so
        // isHasSpeedRotation alone keeps the last speedRotationVector, which starts at zero.
        if (isRandomRotation)
        {
            ang = Random.Range(0, 360);            
            if (isHasSpeedRotation)
            {
                speedRotation = Random.Range(-60f, 60f);
                speedRotationVector = new Vector3(0, 0, speedRotation);
            }
        }

        if (isHasSpeedScale)
        {
            speedScale = Random.Range(minSpeedScale, maxSpeedScale);
            speedScaleVector = new Vector3(speedScale, speedScale);
        }

        if (isRandomFlip)
        {
            bool flipFlag = false;
            // Random.Range(0, 2) with ints returns 0 or 1, so the flip happens half the time.
            if (Random.Range(0, 2) == 1)
            {
                flipFlag = true;
            }
            spriteRenderer.flipY = flipFlag;
        }
                               
        cashTransform.rotation = Quaternion.Euler(0, 0, ang);
        spriteRenderer.color = colorBase;        
        // Lifetime is scaled by the frame-rate coefficient: timeLife0 0.5 and coefficient 2 give 1
        // second.
        timeLife0ByFps = timeLife0 * fps_Controller.TRAILRELATIONCOEF;
        timeLife = timeLife0ByFps;
        countNumMove = countNumMove0;
        tempDeltaAlphaCount = 0;
        tempTimeToChangeColorCount = 0;
        tempSpeedScaleVectorCount = Vector3.zero;
        tempSpeedRotateVectorCount = Vector3.zero;
    }

    /// <summary>
    /// Same as the other refresh, but colour and lifetime come from the caller.
    /// </summary>
    public void refresh(Vector3 pos, Color color, float timeLife)
    {
        cashGameObject.SetActive(true);
        cashTransform.position = pos;

        cashTransform.localScale = scaleBase;

        if (isRandomRotation)
        {
            // Without isRandomRotation the rotation stays as it was.
            cashTransform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
            if (isHasSpeedRotation)
            {
                speedRotation = Random.Range(-60f, 60f);
                speedRotationVector = new Vector3(0, 0, speedRotation);
            }
        }

        if (isHasSpeedScale)
        {
            speedScale = Random.Range(minSpeedScale, maxSpeedScale);
            speedScaleVector = new Vector3(speedScale, speedScale);
        }

        if (isRandomFlip)
        {
            bool flipFlag = false;
            if (Random.Range(0, 2) == 1)
            {
                flipFlag = true;
            }
            spriteRenderer.flipY = flipFlag;
        }

        spriteRenderer.color = color;
        timeLife0ByFps = timeLife * fps_Controller.TRAILRELATIONCOEF;
        // timeLife0 now holds the scaled value, so a later refresh(pos, ang) scales it again: 0.5
        // with coefficient 2 becomes 1 here, then 2.
        timeLife0 = timeLife0ByFps;
        this.timeLife = timeLife0ByFps;
        countNumMove = countNumMove0;
        tempDeltaAlphaCount = 0;
        tempTimeToChangeColorCount = 0;
        tempSpeedScaleVectorCount = Vector3.zero;
        tempSpeedRotateVectorCount = Vector3.zero;
    }

    public void Destroy()
    {        
        gameObject.SetActive(false);                
    }

    void Update() {
        
        if (GameParametrs.ISPLAY)
        {
            // An exact timeLife of -1 stops all animation and expiry.
            if (timeLife != -1)
            {
                // Adds this frame's share of the lifetime, so the alpha removed over the whole
                // life adds up to about 1.
                tempDeltaAlphaCount += Time.deltaTime / timeLife0ByFps;
                tempTimeToChangeColorCount += Time.deltaTime;
                if (isHasSpeedScale)
                {
                    tempSpeedScaleVectorCount += speedScaleVector*Time.deltaTime;
                }
                if (isHasSpeedRotation)
                {
                    tempSpeedRotateVectorCount += speedRotationVector*Time.deltaTime;
                }
                tempTimeLifeCount += Time.deltaTime;
                if (countNumMove == countNumMove0)
                {
                    deltaAlpha += tempDeltaAlphaCount;
                    timeToChangeColor -= tempTimeToChangeColorCount;
                    if (timeToChangeColor < 0)
                    {
                        timeToChangeColor = 1 / numChangeColorToSec;
                        // If the remaining alpha is not above the gathered step, the step is
                        // dropped and alpha is left as it is.
                        if (spriteRenderer.color.a > deltaAlpha)
                        {
                            tempColor.r = 0;
                            tempColor.g = 0;
                            tempColor.b = 0;
                            tempColor.a = deltaAlpha;
                            spriteRenderer.color -= tempColor;
                        }
                        deltaAlpha = 0;
                    }
                    if (isHasSpeedScale)
                    {
                        cashTransform.localScale += tempSpeedScaleVectorCount;
                    }
                    if (isHasSpeedRotation)
                    {
                        // Applies the spin gathered over the last three frames in one rotation.
                        cashTransform.Rotate(tempSpeedRotateVectorCount);                    
                    }
                    // Counts the lifetime down by the time gathered over the last three frames; on
                    // expiry it is reset to the scaled lifetime for reuse.
                    timeLife -= tempTimeLifeCount;
                    if (timeLife < 0)
                    {
                        gameObject.SetActive(false);
                        timeLife = timeLife0ByFps;
                    }
                    tempDeltaAlphaCount = 0;
                    tempTimeToChangeColorCount = 0;
                    tempSpeedScaleVectorCount = Vector3.zero;
                    tempSpeedRotateVectorCount = Vector3.zero;
                    tempTimeLifeCount = 0;
                }                
                countNumMove++;
                // Wraps the counter so the work repeats every third frame.
                if (countNumMove > countNumMove0)
                {
                    countNumMove = 0;
                }                            
            }
        }
    }
}
