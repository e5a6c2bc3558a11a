/*
 * Controls the orthographic main camera over the level's background sprite. One finger drags the
 * view, two fingers pinch-zoom around an anchored point, and FocusToPosition pans just far enough
 * to keep an area around a position on screen. Start derives the zoom limit and pan bounds from
 * the background size and screen aspect, then sets the time scale and frame-rate budget. Each
 * Update, unless isCanChange blocks input, it handles touch or eases toward a focus target, and
 * outside tests it watches frame times to step the saved frame rate down or up by 5. Camera,
 * transform and focus state are static, so FocusToPosition needs Start to have run first.
 */
using UnityEngine;

/// <summary>
/// Этот скрипт управляет камерой
/// </summary>
public class camera_controller : MonoBehaviour
{
    /// <summary>
    /// True while a focus target is pending; during that time Update skips pan and zoom until the
    /// camera arrives or a touch cancels the focus.
    /// </summary>
    private static bool isHasFocus = false;
    /// <summary>
    /// World-space extent that FocusToPosition keeps visible around a position, compared with the
    /// camera's half-width and half-height.
    /// </summary>
    private static Vector2 sizeTowerInterface = new Vector2(300, 300);
    private static Vector3 tempCameraToFocusPosition = Vector3.zero;

    private static Transform cashTransform;
    private static Camera currentCamera;
    private float speedZoom = 60f;
    private int moveSpeed;
    public float ortoCurrent;
    public float ortoSizeMin;
    private Transform gun_ico;
    private Transform aim_air_ico;
    private Transform aim_bomb_help_ico;
    private float maxXleft;
    private float maxXright;
    private float maxYleft;
    private float maxYright;
    private float ortoSizeMax;
    private Vector3 dragOrigin;
    private Vector3 zoomTo;
    private float curWidthToNormal;
    private bool isPress;
    private static SpriteRenderer level;
    private static float aspectRatio;

    /// <summary>
    /// Seconds of slow frames accumulated; going above maxTimeToLag lowers the frame rate, and
    /// dropping below zero raises it.
    /// </summary>
    private float maxTimeToLag;
    private float currentTimeToLag;
    private int startFps;
    private int currentFps;

    /// <summary>
    /// Frame-time limits in seconds above which a frame counts as slow, at time scale 1 and 2;
    /// SetLagTimes sets them.
    /// </summary>
    private float minFPStoLagDeltaTimeScale1;
    private float minFPStoLagDeltaTimeScale2;


    void Start()
    {
        GameParametrs.ISPLAY = true;

        currentCamera = Camera.main;
        cashTransform = transform;
        level = GameObject.Find("level").transform.Find("bg").GetComponent<SpriteRenderer>();

        aspectRatio = (float)Screen.width / (float)Screen.height;


        // ortoSizeMax is the largest half-height that still fits the background both ways; e.g. a
        // 2000×1000 background on a 1.78 screen gives 500, and on a 2.5 screen gives 2000 / 2 /
        // 2.5 = 400.
        if ((level.bounds.size.x / level.bounds.size.y) >= aspectRatio)
        {
            ortoSizeMax = level.bounds.size.y / 2;
        }
        else
        {
            ortoSizeMax = level.bounds.size.x / 2 / aspectRatio;
        }

        // Inspector zoom values are clamped so the view can never be larger than the background.
        if (ortoSizeMin > ortoSizeMax)
        {
            ortoSizeMin = ortoSizeMax;
        }
        if (ortoCurrent > ortoSizeMax)
        {
            ortoCurrent = ortoSizeMax;
        }
        currentCamera.orthographicSize = ortoCurrent;
        // -1 is SleepTimeout.NeverSleep, which keeps the screen on.
        Screen.sleepTimeout = -1;

        gun_ico = GameObject.Find("gun_ico").transform;
        aim_air_ico = GameObject.Find("aim_air_ico").transform;
        aim_bomb_help_ico = GameObject.Find("aim_bomb_help_ico").transform;

        moveSpeed = 3600;
        
        // Pinch distances are in pixels, so this ratio scales them as if the screen were 1280
        // pixels wide, making zoom speed independent of resolution.
        curWidthToNormal = 1280f / Screen.width;
        zoomTo = Vector3.zero;

        // The bounds are half the background size minus the camera's half-extent, symmetric about
        // the origin; e.g. width 2000, size 400 and aspect 1.78 give ±(1000 − 712) = ±288.
        maxXright = level.bounds.size.x / 2 - currentCamera.orthographicSize * aspectRatio;
        maxXleft = -maxXright;
        maxYright = level.bounds.size.y / 2 - currentCamera.orthographicSize;
        maxYleft = -maxYright;



        Vector3 expPos = cashTransform.position;
        expPos.x = Mathf.Clamp(expPos.x, maxXleft, maxXright);
        expPos.y = Mathf.Clamp(expPos.y, maxYleft, maxYright);
        cashTransform.position = expPos;

        SetTimeScale(1f);
        fps_Controller.StartParametrs(false);
        // In tests the saved frame rate is fixed at 60, and Update never calls LagController.
        if (!level_loader.isTest)
        {
            SetLagTimes(0);
        } else
        {
            fps_Controller.SetGameSaveFps(60);
        }
    }

    /// <summary>
    /// Passing 0 resets the search to 5 below the target frame rate; other values step currentFps.
    /// A step that takes it above startFps + 5 changes nothing else, so the limits, the timer and
    /// the saved rate keep their values.
    /// </summary>
    void SetLagTimes(int deltaFps)
    {
        if (deltaFps == 0)
        {
            startFps = fps_Controller.GetTargetFPS() - 5;
            currentFps = startFps;
        }
        currentFps += deltaFps;
        if (currentFps <= startFps + 5)
        {
            currentFps = Mathf.Clamp(currentFps, fps_Controller.GetMinFPS(), startFps + 5);

            int fps;
            fps = startFps;
            fps = currentFps - 5;
            fps = Mathf.Clamp(fps, fps_Controller.GetSaveMinFPS(), startFps + 5);
            // The limit is the frame time at 5 fps below currentFps, scaled by GetNormalFPS /
            // currentFps; e.g. currentFps 55 with a normal rate of 60 gives (1/50)·(60/55) ≈
            // 0.0218 s, assuming GetSaveMinFPS is at most 50.
            minFPStoLagDeltaTimeScale1 = (1f / fps) * (fps_Controller.GetNormalFPS() / (float)currentFps);

            // At time scale 2 the allowance is wider: 8 fps below currentFps.
            fps = currentFps - 8;
            fps = Mathf.Clamp(fps, fps_Controller.GetSaveMinFPS(), startFps + 5);
            minFPStoLagDeltaTimeScale2 = (1f / fps) * (fps_Controller.GetNormalFPS() / (float)currentFps);

            maxTimeToLag = 8f;
            // The timer restarts at the midpoint, so about 4 s of net slow frames are needed
            // before the next step down.
            currentTimeToLag = maxTimeToLag / 2;
            fps_Controller.SetGameSaveFps(currentFps);
        }
    }

    void LagController()
    {
        // Only time scales 1 and 2 are watched; at any other scale, pause included, the timer
        // stays where it is.
        if (Time.timeScale == 1f)
        {
            if (Time.deltaTime > minFPStoLagDeltaTimeScale1)
            {
                currentTimeToLag += Time.deltaTime;
                if (currentTimeToLag > maxTimeToLag)
                {
                    SetLagTimes(-5);
                    
                }
            }
            else
            {
                // Good frames drain the timer 1.2 times faster than slow frames fill it, so about
                // 3.3 s of good frames from the midpoint raise the rate by 5.
                currentTimeToLag -= Time.deltaTime * 1.2f;
                if (currentTimeToLag < 0f)
                {
                    SetLagTimes(5);
                }
            }
        } else if (Time.timeScale == 2f)
        {
            // Raw frame time is compared at double speed, but the timer still grows by scaled
            // time, so it reaches the limit in about half the real time.
            if (Time.unscaledDeltaTime > minFPStoLagDeltaTimeScale2)
            {
                currentTimeToLag += Time.deltaTime;
                if (currentTimeToLag > maxTimeToLag)
                {
                    SetLagTimes(-5);
                }
            }
            else
            {
                currentTimeToLag -= Time.deltaTime;
                if (currentTimeToLag < 0f)
                {
                    SetLagTimes(5);
                }
            }
        }
    }

    /// <summary>
    /// Fixed and maximum steps shrink as the scale grows, so steps per real second keep pace with
    /// the game; both carry a 60 / target factor, e.g. target 60 at scale 2 gives a fixed step of
    /// 1/120 s.
    /// </summary>
    public static void SetTimeScale(float timeScale)
    {
        Time.timeScale = timeScale;
        // Dividing by a zero scale is impossible, so a paused game uses the scale-1 values.
        if (timeScale == 0f)
        {
            Time.fixedDeltaTime = (1f / fps_Controller.GetTargetFPS()) * (60f / fps_Controller.GetTargetFPS());
            Time.maximumDeltaTime = (1f / fps_Controller.GetMinFPS()) * (60f / fps_Controller.GetTargetFPS());
        }
        else
        {
            Time.fixedDeltaTime = (1f / (fps_Controller.GetTargetFPS() * timeScale)) * (60f / fps_Controller.GetTargetFPS());
            Time.maximumDeltaTime = (1f / (fps_Controller.GetMinFPS() * timeScale)) * (60f / fps_Controller.GetTargetFPS());
        }
    }


    void Update()
    {
        if (isCanChange())
        {
            if (!isHasFocus)
            {
                zoomCamera();
                moveCamera();
            }
            else
            {
                MoveToFocus();
            }
            if (!level_loader.isTest)
            {
                LagController();
            }
        }
    }

    /// <summary>
    /// Each axis moves only as far as needed to keep sizeTowerInterface of room around pos. E.g.
    /// with a half-width of 700 and pos 500 to the right, 200 &lt; 300, so the target shifts right
    /// by 300 − 700 + 500 = 100.
    /// </summary>
    public static void FocusToPosition(Vector3 pos)
    {
        tempCameraToFocusPosition = cashTransform.position;
        Vector2 d = cashTransform.position - pos;
        Vector2 sizeCroped = new Vector2(currentCamera.orthographicSize * aspectRatio, currentCamera.orthographicSize);
     
        float xv = sizeCroped.x - Mathf.Abs(d.x);
        float yv = sizeCroped.y - Mathf.Abs(d.y);

        if (xv < sizeTowerInterface.x)
        {
            tempCameraToFocusPosition.x = tempCameraToFocusPosition.x + (-Mathf.Sign(d.x)) * (sizeTowerInterface.x - sizeCroped.x + Mathf.Abs(d.x));
            isHasFocus = true;
        }
        if (yv < sizeTowerInterface.y)
        {
            tempCameraToFocusPosition.y = tempCameraToFocusPosition.y + (-Mathf.Sign(d.y)) * (sizeTowerInterface.y - sizeCroped.y + Mathf.Abs(d.y));
            isHasFocus = true;
        }
    }

    /// <summary>
    /// Any touch abandons the focus pan; otherwise the camera moves at 500 units per second and the
    /// focus clears when it arrives.
    /// </summary>
    private void MoveToFocus()
    {
        if (Input.touchCount > 0)
        {
            tempCameraToFocusPosition = Vector3.zero;
            isHasFocus = false;
            return;
        }
        float speed = 500f;
        cashTransform.position = Vector3.MoveTowards(cashTransform.position, tempCameraToFocusPosition, speed * Time.deltaTime);
        if (cashTransform.position == tempCameraToFocusPosition)
        {
            tempCameraToFocusPosition = Vector3.zero;
            isHasFocus = false;
        }
    }

    /// <summary>
    /// Pinching fingers together makes deltaMagDiff positive and enlarges orthographicSize, which
    /// zooms out; spreading them zooms in. The size stays within ortoSizeMin and ortoSizeMax, and
    /// the pan bounds are recomputed for the new size.
    /// </summary>
    void zoomCamera()
    {
        if (Input.touchCount == 2)
        {
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;
            float deltaMagDiff = prevTouchDeltaMag - touchDeltaMag;

            // zoomTo holds the world point under Input.mousePosition at the start of the pinch;
            // Vector3.zero means no anchor is set.
            if (zoomTo == Vector3.zero)
            {
                zoomTo = currentCamera.ScreenToWorldPoint(Input.mousePosition);
            }

            if (touchOne.phase == TouchPhase.Moved || touchZero.phase == TouchPhase.Moved)
            {
                if (currentCamera.orthographicSize != ortoSizeMin)
                {
                    // Shifts the camera by zoomTo minus the current world point under
                    // Input.mousePosition, so the anchored point drifts back under it; this is
                    // skipped once the camera is fully zoomed in.
                    cashTransform.position = Vector3.MoveTowards(cashTransform.position, (currentCamera.ScreenToWorldPoint(Input.mousePosition) * (-1)) + cashTransform.position + zoomTo, (moveSpeed * Time.deltaTime));
                }
            }

            currentCamera.orthographicSize += (curWidthToNormal * deltaMagDiff) * speedZoom * Time.deltaTime;
            currentCamera.orthographicSize = Mathf.Max(currentCamera.orthographicSize, ortoSizeMin);
            currentCamera.orthographicSize = Mathf.Min(currentCamera.orthographicSize, ortoSizeMax);

            maxXright = level.bounds.size.x / 2 - currentCamera.orthographicSize * aspectRatio;
            maxXleft = -maxXright;
            maxYright = level.bounds.size.y / 2 - currentCamera.orthographicSize;
            maxYleft = -maxYright;

            Vector3 pos = cashTransform.position;
            pos.x = Mathf.Clamp(pos.x, maxXleft, maxXright);
            cashTransform.position = pos;

            pos = cashTransform.position;
            pos.y = Mathf.Clamp(pos.y, maxYleft, maxYright);
            cashTransform.position = pos;

            // Resetting dragOrigin to the first finger makes a following one-finger drag measure
            // from here.
            dragOrigin = currentCamera.ScreenToWorldPoint(Input.GetTouch(0).position);
        }
        else
        {
            // When the pinch ends, the anchor clears, and if a finger is still down, dragOrigin is
            // taken from it.
            if (zoomTo != Vector3.zero)
            {
                zoomTo = Vector3.zero;
                if (Input.touchCount > 0)
                {
                    dragOrigin = currentCamera.ScreenToWorldPoint(Input.GetTouch(0).position);

                }
            }
        }
    }

    /// <summary>
    /// Keeps the world point grabbed at touch start under the finger. Each move shifts the camera
    /// by dragOrigin minus the finger's current world point, limited to moveSpeed × deltaTime, and
    /// then clamps it to the pan bounds.
    /// </summary>
    void moveCamera()
    {
        if (Input.touchCount == 1)
        {

            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                dragOrigin = currentCamera.ScreenToWorldPoint(Input.GetTouch(0).position);
                isPress = true;
            }

            // Only Canceled clears isPress; an Ended touch leaves it set until the next Began.
            if (Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                isPress = false;
            }

            if (isPress)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    cashTransform.position = Vector3.MoveTowards(cashTransform.position, cashTransform.position + (currentCamera.ScreenToWorldPoint(Input.GetTouch(0).position) * (-1)) + dragOrigin, (moveSpeed * Time.deltaTime));


                    Vector3 pos = cashTransform.position;
                    pos.x = Mathf.Clamp(pos.x, maxXleft, maxXright);
                    cashTransform.position = pos;

                    pos = cashTransform.position;
                    pos.y = Mathf.Clamp(pos.y, maxYleft, maxYright);
                    cashTransform.position = pos;

                }
            }
        }
    }

    /// <summary>
    /// Returning false also skips focus panning and LagController for that frame; an open menu
    /// additionally drops a pending drag.
    /// </summary>
    private bool isCanChange()
    {
        if (!PrefManager.HasPref(PrefManager.AdviceGameStartGame))
        {
            return false;
        }
        if (WinGameMenu.IsShow || LoseGameMenu.IsShow || game_menu_interface.isShow || GameBonusMenuController.IsShow)
        {
            isPress = false;
            return false;
        }
        for (int i = 0; i < gun_ico.childCount; i++)
        {
            if (gun_ico.GetChild(i).gameObject.activeSelf)
            {
                return false;
            }
        }
        for (int i = 0; i < aim_air_ico.childCount; i++)
        {
            if (aim_air_ico.GetChild(i).gameObject.activeSelf)
            {
                return false;
            }
        }
        for (int i = 0; i < aim_bomb_help_ico.childCount; i++)
        {
            if (aim_bomb_help_ico.GetChild(i).gameObject.activeSelf)
            {
                return false;
            }
        }
        return true;
    }

}
