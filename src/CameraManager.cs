/*
 * Moves the main camera up by one camera height per target. OnSetUpKnife raises the goal, either
 * snapping the camera there or starting a delayed climb through a coroutine. Update then steps the
 * camera toward the goal at a fixed per-frame rate. At startup the orthographic size is also
 * fitted to targetAspect. The climb's progress is reported as a 0 to 1 fraction, and the goal plus
 * a random offset is used as the knife's height.
 */
using System.Collections;
using UnityEngine;

public class CameraManager : MonoBehaviour {

    [HideInInspector]
    public float CurrentCamTranslate;

    [HideInInspector]
    public bool _needToTranslateCamera;
    public float CameraTranslateDelay; // delay
    [Range(0.001f, 1f)]
    public float CameraUpMovementSlowDown; // speed

    [HideInInspector]
    public Camera MainCamera;
    [HideInInspector]
    public float CamHeight;

    public float targetAspect; // set this to the aspect ratio you want

    public BoxCollider2D BottomCollider;

    void Start()
    {
        MainCamera = GetComponent<Camera>();
        // CamHeight is captured before the aspect adjustment below, so it keeps the scene's
        // unadjusted full height.
        CamHeight = MainCamera.orthographicSize * 2;

        // Camera aspect set for all platforms
        float screenAspect = (float)Screen.width / Screen.height;
        float scaleHeight = screenAspect / targetAspect;
        // Example: a 0.5 screen with a 0.5625 target gives scaleHeight 0.889, so the size grows by
        // 1.125. This keeps the target width visible on narrower screens.
        MainCamera.orthographicSize = (MainCamera.orthographicSize / scaleHeight);
    }
    public void Init()
    {
        MainCamera.transform.position = new Vector3(0, CamHeight, -10);
    }


    IEnumerator WaitBeforeCameraTranslate()
    {
        yield return new WaitForSeconds(CameraTranslateDelay);
        // Runs CameraTranslateDelay seconds after OnSetUpKnife and lets Update start the climb.
        _needToTranslateCamera = true;
    }


    void Update()
    {

        if (_needToTranslateCamera)
        {
            Vector3 pos = MainCamera.transform.position; // pos

            if (pos.y < CurrentCamTranslate) // translating y from knife throw point
            {
                pos.y += GetCameraTranslationSpeed();
            }

            // A step can overshoot the goal, so the camera snaps to it and the climb stops.
            if (pos.y >= CurrentCamTranslate)
            {
                pos.y = CurrentCamTranslate;
                _needToTranslateCamera = false;
            }

            MainCamera.transform.position = pos;
        }


    }

    public float OnGetCameraTranslationPercent()
    {
        // Over a one-height climb this goes from 0 to 1. For example, with goal 20 and height 10,
        // y = 10 gives 0, y = 15 gives 0.5 and y = 20 gives 1.
        float percent = Mathf.Abs(((CurrentCamTranslate - MainCamera.transform.position.y) - CamHeight) / CamHeight);
        if (percent < 0)
            percent = 0;
        if (percent > 1)
            percent = 1;

        return percent;
    }

    /// <summary>
    /// The step is a fixed fraction of CamHeight, so a climb takes 1/(speed*slowdown) frames
    /// whatever the height. For example, 0.05 and 0.5 give 40 frames.
    /// </summary>
    public float GetCameraTranslationSpeed()
    {
        // CamHeight for constant speed translation
        return CamHeight * GameManager.instance.KnifeAnimBetweenTargetsSpeed * CameraUpMovementSlowDown; // player speed to smooth lerp position y translate
    }


    public float GetCurrentCameraTranslate()
    {
        return CurrentCamTranslate + GameManager.instance.GetCurrentRandomYOffset();
    }

    public void OnSetUpKnife(bool isInstante)
    {
        if (!isInstante)
        {
            // Clearing the flag halts any climb in progress until the new delay runs out.
            CurrentCamTranslate += CamHeight; // update camera translation point CamHeight for constant speed
            _needToTranslateCamera = false;
            StartCoroutine(WaitBeforeCameraTranslate());
        }
        else
        {
            CurrentCamTranslate += CamHeight; // update camera translation point CamHeight for constant speed
            var pos = MainCamera.transform.position;
            pos.y = CurrentCamTranslate;
            MainCamera.transform.position = pos;
        }
    }
}
