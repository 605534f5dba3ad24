/*
 * Turns player input into game events. On desktop, UpdateInputInPc pushes GE_START_MOVE with the
 * axis values or GE_STOP_MOVE every frame, and a roll when left Shift is released. On mobile,
 * finger callbacks split the screen: a finger going down on the left half starts a move touch, one
 * on the right half takes the camera, and two downs within 500 ms push a roll. While a move touch
 * is held, Update pushes GE_START_MOVE with the offset from where the touch started. Escape is
 * checked every frame, even when the game is not running.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Milliseconds between two finger-downs that count as a double tap, measured from the previous
    /// down outside the UI, whichever finger made it.
    /// </summary>
    const int DoubleClickTime = 500;
    /// <summary>
    /// A value of -1 means no finger owns movement. At most one finger is tracked for movement and
    /// one for the camera.
    /// </summary>
    private int moveFingerIndex = -1;
    Vector2 currentTouchPos = Vector2.zero;
    Vector2 clickCenterPos = Vector2.zero;

    private int cameraFingerIndex = -1;
    Vector2 currCamTouchPos = Vector2.zero;
    Vector2 clickCamCenterPos = Vector2.zero;

    System.DateTime lastFingerDownTime = System.DateTime.MinValue;

    float HALF_SCREEN_WIDTH;

    float btnWidth = 300;
    float btnHeight = 300;
    bool isInTouch;
    float touchStartTime;

    static float IGNORE_MOVE_RANGE = 0.1f;
    static float IGNORE_CAM_MOVE_RANGE = 50f;

    static int CheckRollMinDistance = 40000;
    static float CheckRollMinTime = 0.2f;
    
    bool isControlCamera;

    // Use this for initialization
    void Start()
    {
        // Screen.width / 2 is integer division before it becomes a float, so a width of 1081 gives
        // 540. The value is read once in Start.
        HALF_SCREEN_WIDTH = Screen.width / 2;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameInfoManager.Instance.IsGameRuning())
        {
            if (Application.platform == RuntimePlatform.Android
                || Application.platform == RuntimePlatform.IPhonePlayer
                || Application.platform == RuntimePlatform.WP8Player)
            {
                if(Application.platform == RuntimePlatform.WindowsEditor){
                  UpdateInputInPc();
                }else{
                  if (isInTouch)
                  {
                      DealFingerMove(currentTouchPos);
                  }
                }
            }
            else
            {
                UpdateInputInPc();
            }
        }
        CheckEscape();
    }

    void CheckEscape()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_ESCAPE_KEY);
        }
    }
  void UpdateInputInPc()
    {
        float h = Input.GetAxis("Horizontal");
        float v = Input.GetAxis("Vertical");

        float deadZone = 0.1f;
        // During bullet time the dead zone shrinks to 0.01, so very small axis values still move
        // the player.
        if (BulletTimeSystem.Instance.IsPlaying)
        {
            deadZone *= 0.1f;
        }

        if (Mathf.Abs(h) >= deadZone || Mathf.Abs(v) >= deadZone)
        {
            List<string> eventParams = new List<string>();
            eventParams.Add(h.ToString());
            eventParams.Add(v.ToString());
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_START_MOVE, eventParams);
        }
        else
        {
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_STOP_MOVE);
        }

        // The roll fires when the key is released, not when it is pressed.
        if (Input.GetKeyUp(KeyCode.LeftShift))
        {
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_START_ROLL);
        }
    }

    void OnFingerDown(FingerDownEvent e)
    {
        var fingerIndex = e.Finger.Index;
        var fingerPos = e.Position;

        // Touches that hit the UI camera are ignored entirely and leave lastFingerDownTime
        // unchanged, so they cannot be half of a double tap.
        if (ClickInUI(fingerPos))
            return;

        System.TimeSpan sinceLastDown = System.DateTime.Now - lastFingerDownTime;
        // A double tap only rolls. The second finger is not given the move or camera slot, even if
        // one is free.
        if (sinceLastDown.TotalMilliseconds < DoubleClickTime)
        {
            //双击
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_START_ROLL);
        }
        else
        {
            // The move range is checked first. A touch exactly on the midline falls in both ranges
            // and goes to movement unless a move finger is already active.
            if (IsInMoveRange(fingerPos) && moveFingerIndex == -1)
            {
                moveFingerIndex = fingerIndex;
                clickCenterPos = fingerPos;
                currentTouchPos = fingerPos;
                isInTouch = true;
                touchStartTime = TimeSystem.Instance.GetTimeNow();

                List<string> eventParams = new List<string>();
                eventParams.Add(fingerPos.x.ToString());
                eventParams.Add(fingerPos.y.ToString());
                CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_FINGER_DOWN, eventParams);
            }
            else if (IsInCameraRange(fingerPos) && cameraFingerIndex == -1)
            {
                cameraFingerIndex = fingerIndex;
                isControlCamera = true;
                currCamTouchPos = clickCamCenterPos = fingerPos;
            }
        }
        lastFingerDownTime = System.DateTime.Now;
    }

    bool ClickInUI(Vector2 fingerPos)
    {
        RaycastHit hit;
        if (UICamera.Raycast(fingerPos, out hit))
        {
            return true;
        }
        return false;
    }

    void OnFingerUp(FingerUpEvent e)
    {
        var fingerIndex = e.Finger.Index;
        var fingerPos = e.Position;

        // Only the finger that owns a slot releases it. Lifting any other finger has no effect.
        if (moveFingerIndex == fingerIndex)
        {
            moveFingerIndex = -1;
            clickCenterPos = Vector2.zero;
            currentTouchPos = Vector2.zero;

            isInTouch = false;
            touchStartTime = 0;

            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_STOP_MOVE);
            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_FINGER_UP);
        }
        else if (cameraFingerIndex == fingerIndex)
        {
            cameraFingerIndex = -1;
            currCamTouchPos = clickCamCenterPos = Vector2.zero;
            isControlCamera = false;
        }
    }

    void OnFingerMove(FingerMotionEvent e)
    {
        var fingerIndex = e.Finger.Index;
        var fingerPos = e.Position;
        if (fingerIndex == moveFingerIndex)
        {
            if (CheckInRange(clickCenterPos, fingerPos, 150))
            {
                currentTouchPos = fingerPos;
                isInTouch = true;
            }
            else
            {
                isInTouch = false;
                CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_STOP_MOVE);
            }
        }
        else if (fingerIndex == cameraFingerIndex)
        {
            if (CheckInRange(currCamTouchPos, fingerPos, 200))
            {
                currCamTouchPos = fingerPos;
            }
        }
    }

    bool CheckInRange(Vector2 pos1, Vector2 pos2, float range)
    {
        return true;
    }

    void DealFingerMove(Vector2 fingerPos)
    {
        if (isInTouch)
        {
            // A zero start point, as left by OnFingerUp, is replaced with (100,100) so that the
            // offset is still measured from a fixed spot.
            if (clickCenterPos == Vector2.zero)
            {
                clickCenterPos = new Vector2(100, 100);
            }

            Vector2 start = clickCenterPos;
            Vector2 end = fingerPos;
            Vector2 diff = end - start;

            // Offsets with a squared length of 0.1 or less push nothing. For example, a touch that
            // starts at (100,100) and is dragged to (160,130) pushes "60" and "30".
            if (diff.sqrMagnitude <= 0.1f)
            {
                return;
            }

            List<string> eventParams = new List<string>();
            eventParams.Add(diff.x.ToString());
            eventParams.Add(diff.y.ToString());

            CEventSystem.Instance.PushEvent(GAME_EVENT_ID.GE_START_MOVE, eventParams);
        }
    }

    bool CheckIsSwipe(Vector2 distance)
    {
        if (distance.SqrMagnitude() >= CheckRollMinDistance)
        {
            touchStartTime = 0;
            return true;
        }

        return false;
    }

    void DelaMoveCamera(Vector2 currCamTouchPos)
    {
        if (clickCamCenterPos != Vector2.zero)
        {
            float diffX = currCamTouchPos.x - clickCamCenterPos.x;
            float diffY = currCamTouchPos.y - clickCamCenterPos.y;

            if (Mathf.Abs(diffX) > Mathf.Abs(diffY))
            {
                if (Mathf.Abs(diffX) > IGNORE_MOVE_RANGE)
                {
                }
            }
            else
            {
                if (Mathf.Abs(diffY) > IGNORE_CAM_MOVE_RANGE)
                {
                    SceneCamera.Instance.UpDown(diffY / Screen.height);
                    SceneCamera.Instance.Zoom(diffY / 10000);
                }
            }
        }
    }

    /// <summary>
    /// Left half including the midline, over the full height, with y in [0, Screen.height).
    /// </summary>
    bool IsInMoveRange(Vector2 pos)
    {
        return pos.x <= HALF_SCREEN_WIDTH && pos.y >= 0 && pos.y < Screen.height;
    }

    bool IsInTabRollRange(Vector2 pos)
    {
        return pos.x <= HALF_SCREEN_WIDTH && pos.y >= 0 && pos.y < Screen.height / 2;
    }

    bool IsInActionRange(Vector2 pos)
    {
        return !IsInMoveRange(pos);
    }

    /// <summary>
    /// Right half including the midline, over the same height range as the move area.
    /// </summary>
    bool IsInCameraRange(Vector2 pos)
    {
        return pos.x >= HALF_SCREEN_WIDTH && pos.y >= 0 && pos.y < Screen.height;
    }

    bool IsInBtnRange(Vector2 fingerPos)
    {
        if (fingerPos.y <= btnHeight && (Screen.width - fingerPos.x) <= btnWidth)
        {
            return true;
        }
        return false;
    }
}
