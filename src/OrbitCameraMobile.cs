/*
 * Orbits a camera around a target from touch pad input, with a toggled zoom, pinch or scroll
 * distance, obstacle avoidance and a short shake. Update refreshes settings from GameSettings and
 * casts a ray from a pivot above the target towards the camera to find blocking geometry.
 * LateUpdate then applies input and places the camera using that result. Start wires the zoom
 * button only for the local player's view in a Photon room.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[RequireComponent (typeof (PhotonView))]
public class OrbitCameraMobile : MonoBehaviour {

    #region Public Members
    [Tooltip("Target to Orbit")]
    public Transform Target;
    public ETCTouchPad TouchPad;
    [Tooltip("Distance From Target")]
    public float Distance;
    public float Height;
    public float ZoomedOutDistance;
    public float ZoomedInHeight;
    [Tooltip("Touch Sensitivity")]
    [Range(0.0f, 1.0f)]
    public float Sensitivity;
    private float CurrentX = 0.0f;
    private float CurrentY = 0.0f;
    private Camera MainCamera;
    public bool ZoomedIn = false;
    public float ShakeDuration;
    public float ShakeAmount;
    bool IsShaking = false;
    public Axis axis = Axis.XAxis;
    public bool Clamp = false;
    public float Min;
    public float Max;
    public bool InvertAxis = false;
    public bool PinchToZoom = false;
    GameObject PivotTar;
    /// <summary>
    /// This is how much of ZoomedOutDistance a blocking hit takes away; it is 0 when the ray hits
    /// nothing.
    /// </summary>
    float OCCDist = 0f;
    public LayerMask Mask;
    #endregion

    #region Functions
    void Start() {
        MainCamera = transform.GetComponent<Camera>();
        Vector3 angles = transform.eulerAngles;
        CurrentY = angles.y;
        CurrentX = angles.x;
        Sensitivity = GameSettings.Sensitivity;
        //Pivot Target for Collisions
        PivotTar = new GameObject("Pivot");

        // TouchPad is assigned here only for the owning player; otherwise it must be set in the
        // Inspector, because Update and LateUpdate dereference it.
        if (PhotonNetwork.inRoom && GetComponentInParent<PhotonView>().isMine)
        {
            TouchPad = TankControls.Controls.Touchpad;
            // Removing the listeners first keeps repeated starts from stacking Zoom calls on the
            // shared button.
            TankControls.Controls.CameraZoomButton.onUp.RemoveAllListeners();
            TankControls.Controls.CameraZoomButton.onUp.AddListener(() => { Zoom(); });
        }
    }

    void Update() {
        if (Target == null) {
            return;
        }
        Sensitivity = GameSettings.Sensitivity;
        InvertAxis = GameSettings.InvertAxis;
        TouchPad.axisX.invertedAxis = InvertAxis;
        TouchPad.axisY.invertedAxis = InvertAxis;

        PivotTar.transform.position = new Vector3(Target.transform.position.x, Target.transform.position.y + Height, Target.transform.position.z);
        // The pivot faces the camera, so its forward axis is the ray direction from the target's
        // head height to the camera.
        PivotTar.transform.LookAt(transform);
        RaycastHit hit;
        if (Physics.Raycast(PivotTar.transform.position, PivotTar.transform.TransformDirection(Vector3.forward), out hit, ZoomedOutDistance, Mask))
        {
            // With ZoomedOutDistance 10 and a hit at 4, OCCDist is 6, so LateUpdate keeps the
            // camera within 4 units.
            OCCDist = Mathf.Lerp(ZoomedOutDistance, 0, (hit.distance/ZoomedOutDistance));
        }
        else {
            OCCDist = 0;
            // With pinch zoom off, the toggle eases the field of view toward 20 or 60 degrees and
            // snaps Distance, but only on frames where the ray hits nothing.
            if (PinchToZoom == false) {
                if (ZoomedIn == true) {
                    MainCamera.fieldOfView = Mathf.Lerp(MainCamera.fieldOfView, 20f, 10 * Time.deltaTime);
                    Distance = 0;                               
                }
                else
                {
                    MainCamera.fieldOfView = Mathf.Lerp(MainCamera.fieldOfView, 60f, 10 * Time.deltaTime);
                    Distance = ZoomedOutDistance;
                    
                }
            }
        }
    }

    void LateUpdate() {
        if (Target == null) {
            return;
        }

        if (Application.isMobilePlatform)
        {
            if (PinchToZoom == true && Input.touchCount == 2)
            {
                Touch TouchZero = Input.GetTouch(0);
                Touch TouchOne = Input.GetTouch(1);
                // This is last frame's finger spread minus the current spread. Pinching in gives a
                // positive value and moves the camera out; spreading the fingers pulls it in.
                float OldMag = (TouchZero.position - TouchZero.deltaPosition - (TouchOne.position - TouchOne.deltaPosition)).magnitude;
                float NewMag = (TouchZero.position - TouchOne.position).magnitude;
                float TouchDelt = OldMag - NewMag;
                Distance += (TouchDelt) * 2;
                // Pinch and scroll both keep Distance between 0.7 and 1.5 units.
                Distance = Mathf.Clamp(Distance, 0.7f, 1.5f);
            }
        }
        else {
            if (PinchToZoom == true) {
                Distance += -Input.GetAxis("Mouse ScrollWheel") * 5;
                Distance = Mathf.Clamp(Distance, 0.7f, 1.5f);
            }
        }
        // With Sensitivity 1 and a full axis value at 60 fps, the angle changes by about 0.17
        // degrees per frame.
        CurrentY += TouchPad.axisX.axisValue * Sensitivity * Time.smoothDeltaTime * 10;
        CurrentX -= TouchPad.axisY.axisValue * Sensitivity * Time.smoothDeltaTime * 10;
        CurrentX = OrbitCamera.ClampAngle(CurrentX, Min, Max);

        if (IsShaking == false) {
            if (ZoomedIn == false) {
                // A wall between the target and the camera keeps the camera on the near side of it:
                // ZoomedOutDistance - OCCDist is how far away the wall stands.
                Vector3 Pos = new Vector3(0.0f, Height, -Mathf.Min(Distance, ZoomedOutDistance - OCCDist));
                Quaternion Rot = Quaternion.Euler(CurrentX, CurrentY, 0);

                transform.position = Target.position + Rot * Pos;
                transform.rotation = Rot;
            }
            else if(ZoomedIn == true) {
                Vector3 Pos = new Vector3(0.0f, Height, 0f);
                Quaternion Rot = Quaternion.Euler(CurrentX, CurrentY, 0);

                transform.position = Target.position + Rot * Pos;
                transform.rotation = Rot;
            }
        }else if (ShakeDuration > 0) {
            transform.localPosition += Random.insideUnitSphere * ShakeAmount;
            ShakeDuration -= 1f * Time.deltaTime;
        }else {
            ShakeDuration = 0f;
            IsShaking = false;
        }
    }

    public void Zoom() {
        if (ZoomedIn == false) {
            ZoomIn();
        }
        else {
            ZoomOut();
        }
    }

    private void ZoomIn() {
        ZoomedIn = true;       
    }

    private void ZoomOut() {
       ZoomedIn = false;  
    }

    /// <summary>
    /// Adds t to a and caps the sum at b, so (2, 3, 5) gives 3.
    /// </summary>
    public float Lerp(float a, float b, float t) {
        a += t;
        if (a >= b) {
            a = b;
            }
        return a;
    }

    /// <summary>
    /// Starts a 0.1 second shake of up to 0.1 units per frame; calling it again restarts the timer.
    /// </summary>
    public void Shake()
    {
        IsShaking = true;
        ShakeDuration = 0.1f;
        ShakeAmount = 0.1f;
    }

    // The pivot is this camera's own helper, so it goes with the camera.
    void OnDestroy() {
        Destroy(PivotTar);
    }
    #endregion

    #region Enum
    public enum Axis {
        XAxis,
        YAxis
    }
    #endregion
}
