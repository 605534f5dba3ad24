/*
 * The gameplay camera: a plain follow camera that keeps Camera.main at a distance and pitch
 * behind the point the current hero hands it through lookAt each frame. Tick places it and adds
 * the short shake of a hit, the sway of a wave skill, the turn of a camera animation started by a
 * trigger, the orbit that opens bullet time (timed in real seconds, since time is slowed), and
 * the close-up on a dead hero. Distances and the shake come from the camera config table;
 * InitCamera reads them when a level has loaded and creates the camera if the scene has none.
 */
using UnityEngine;
using DBC;
using DBSystem;

public class SceneCamera
{
    private static readonly SceneCamera instance = new SceneCamera();

    public static SceneCamera Instance
    {
        get { return instance; }
    }

    const int CameraCfgId = 0;
    const float DefaultPitch = 45f;
    const float MinPitch = 10f;
    const float MaxPitch = 80f;
    /// <summary>
    /// Degrees of pitch for a drag over the whole screen height.
    /// </summary>
    const float UpDownDegrees = 60f;
    /// <summary>
    /// How fast the distance follows its target, per second.
    /// </summary>
    const float ZoomSpeed = 4f;
    /// <summary>
    /// Bullet time brings the camera to this share of its normal distance.
    /// </summary>
    const float BulletTimeZoom = 0.6f;
    const float WaveFreq = 1.5f;

    Camera cam;
    Vector3 target;
    float pitch;
    float yaw;

    float minDis;
    float maxDis;
    float defaultZoom;
    float shakeFreq;
    float shakeDis;
    float shakeTime;

    float zoom;
    float distance;
    float targetDistance;

    float shakeLeft;
    bool waving;
    float waveTime;

    bool bulletTime;
    float bulletAnimStart;

    bool animating;
    Quaternion animFrom;
    Quaternion animTo;
    float animTime;
    float animElapsed;

    Player deadPlayer;
    float lastRealTime;

    public void InitCamera()
    {
        cam = Camera.main;
        if (cam == null)
        {
            GameObject go = new GameObject("SceneCamera");
            go.tag = "MainCamera";
            cam = go.AddComponent<Camera>();
        }

        COMMON_DBC dbc = CDataBaseSystem.Instance.GetDataBase((int)DB_TABLE_STRUCT.TABLE_CAMERA);
        DBC_CAMERA_CFG cfg = dbc.Search_Index_EQU<DBC_CAMERA_CFG>(CameraCfgId);
        minDis = cfg.minDis;
        maxDis = cfg.maxDis;
        defaultZoom = cfg.defaultZoom;
        shakeFreq = cfg.shakeFreq;
        shakeDis = cfg.shakeDis;
        shakeTime = cfg.shakeTime;

        pitch = DefaultPitch;
        yaw = 0f;
        lastRealTime = Time.realtimeSinceStartup;
        zoom = defaultZoom;
        distance = targetDistance = zoom;
        shakeLeft = 0f;
        waving = false;
        bulletTime = false;
        animating = false;
        deadPlayer = null;
    }

    public void lookAt(ref Vector3 pos)
    {
        target = pos;
    }

    public void Tick()
    {
        if (cam == null)
        {
            return;
        }
        float dt = Time.deltaTime;
        float realDt = Time.realtimeSinceStartup - lastRealTime;
        lastRealTime = Time.realtimeSinceStartup;

        // A hero that got up again, or that another hero replaced, ends the close-up.
        if (deadPlayer != null && (!deadPlayer.IsDead() || deadPlayer != PlayerManager.Instance.CurrentPlayer))
        {
            deadPlayer = null;
        }
        targetDistance = deadPlayer != null ? minDis : (bulletTime ? zoom * BulletTimeZoom : zoom);
        distance = Mathf.Lerp(distance, targetDistance, Mathf.Clamp01(ZoomSpeed * realDt));

        Quaternion rotation = Quaternion.Euler(pitch, yaw, 0f);
        if (animating)
        {
            animElapsed += dt;
            float t = animTime > 0f ? Mathf.Clamp01(animElapsed / animTime) : 1f;
            rotation = Quaternion.Slerp(animFrom, animTo, t);
            if (t >= 1f)
            {
                animating = false;
                Vector3 euler = animTo.eulerAngles;
                pitch = euler.x;
                yaw = euler.y;
            }
        }
        if (IsPlayingBulletTimeAnim())
        {
            // One full turn around the hero over the animation's length.
            float t = (Time.realtimeSinceStartup - bulletAnimStart) / Define.MaxBulletTimeAnim;
            rotation = Quaternion.Euler(pitch, yaw + 360f * t, 0f);
        }

        Vector3 offset = Vector3.zero;
        if (shakeLeft > 0f)
        {
            // A side-to-side shake at shakeFreq that fades out over shakeTime.
            shakeLeft -= dt;
            offset += rotation * Vector3.right * Mathf.Sin(shakeLeft * shakeFreq * 2f * Mathf.PI) * shakeDis * Mathf.Clamp01(shakeLeft / shakeTime);
        }
        if (waving)
        {
            waveTime += dt;
            offset += Vector3.up * Mathf.Sin(waveTime * WaveFreq * 2f * Mathf.PI) * shakeDis;
        }

        cam.transform.rotation = rotation;
        cam.transform.position = target - rotation * Vector3.forward * distance + offset;
    }

    public void shake()
    {
        shakeLeft = shakeTime;
    }

    public void StartWave()
    {
        waving = true;
        waveTime = 0f;
    }

    public void StopWave()
    {
        waving = false;
    }

    public void StopWaveCameraBySkill()
    {
        StopWave();
    }

    public void Set2BulletTimeCamera()
    {
        bulletTime = true;
        bulletAnimStart = Time.realtimeSinceStartup;
    }

    public bool IsPlayingBulletTimeAnim()
    {
        return bulletTime && Time.realtimeSinceStartup - bulletAnimStart < Define.MaxBulletTimeAnim;
    }

    public void ExitBulletTimeCamera()
    {
        bulletTime = false;
    }

    /// <summary>
    /// Turns the camera to rotation over time seconds; the zoom stays (the caller's distance is -1).
    /// </summary>
    public void SetCameraAnimation(Quaternion rotation, int distance, float time)
    {
        animFrom = cam.transform.rotation;
        animTo = rotation;
        animTime = time;
        animElapsed = 0f;
        animating = true;
    }

    public void PlayerDead(Player player)
    {
        deadPlayer = player;
        target = player.getRealPosition();
    }

    public void UpDown(float screenPart)
    {
        pitch = Mathf.Clamp(pitch + screenPart * UpDownDegrees, MinPitch, MaxPitch);
    }

    public void Zoom(float delta)
    {
        zoom = Mathf.Clamp(zoom - delta * (maxDis - minDis), minDis, maxDis);
    }
}
