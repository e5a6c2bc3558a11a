/*
 * Gives a sprite a half-transparent black copy, offset by shadowDist and 0.01 on z, that follows
 * the sprite's position and rotation. The copy is a child GameObject built by Start or by an
 * earlier Init call. Update syncs it once every four frames while GameParametrs.ISPLAY is set.
 */
using UnityEngine;

public class shadow : MonoBehaviour
{
    Transform cashTransform;
    Transform shadowTransform;
    public Vector2 shadowDist;
    Vector3 shadowDistToWorld;
    bool isInit;

    int countUpdate;
    int countUpdate0 = 3;    

    /// <summary>
    /// The z part moves the shadow slightly apart in depth from the sprite it copies.
    /// </summary>
    Vector3 zShadowDist = new Vector3(0, 0, 0.01f);
    Color startColor = new Color(0, 0, 0, 0.5f);

    void Start()
    {
    	if (!isInit)
        {
        	cashTransform = transform;
        	shadowDistToWorld = shadowDist;
        	shadowDistToWorld += zShadowDist;
        	createShadow();
        }
    }

    public void Init()
    {
        if (!isInit)
        {
            cashTransform = transform;
            shadowDistToWorld = shadowDist;
            shadowDistToWorld += zShadowDist;
            createShadow();
            isInit = true;
        }
    }
  
    private void OnEnable()
    {
    	// Setting the counter to its limit makes the first Update after enabling sync the shadow
    	// at once.
    	countUpdate = countUpdate0;
    }

    private void createShadow()
    {
    	Sprite initsprite = GetComponent<SpriteRenderer>().sprite;
        GameObject shadowObj = new GameObject();
        shadowTransform = shadowObj.transform;
        // As a child the shadow moves with its parent, but the offset would then turn with the
        // parent; shadowUpdate puts the offset back in world space.
        shadowTransform.parent = cashTransform;
        shadowTransform.position = cashTransform.position + shadowDistToWorld;
        shadowTransform.rotation = cashTransform.rotation;        
        shadowObj.name = "shadow";        
        shadowObj.AddComponent<SpriteRenderer>();
        SpriteRenderer shadowSr = shadowObj.GetComponent<SpriteRenderer>();
        shadowSr.sprite = initsprite;
        shadowSr.flipX = GetComponent<SpriteRenderer>().flipX;
        shadowSr.flipY = GetComponent<SpriteRenderer>().flipY;
        shadowSr.color = startColor;
        // Scale one keeps the shadow the same size as the parent's sprite.
        shadowTransform.localScale = Vector3.one;
    }

    void shadowUpdate()
    {
        shadowTransform.position = cashTransform.position + shadowDistToWorld;
        shadowTransform.rotation = cashTransform.rotation;
    }

    void Update()
    {
        if (GameParametrs.ISPLAY)
        {
            // countUpdate goes 3, 4→0, 1, 2, 3, so after enabling the sync runs on frames 1, 5, 9
            // and so on.
            if (countUpdate > countUpdate0)
            {
                countUpdate = 0;
            }
            if (countUpdate == countUpdate0)
            {
                shadowUpdate();
            }
        countUpdate++;
        }
    }
}
