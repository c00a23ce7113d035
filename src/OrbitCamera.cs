/*
 * Orbits the camera around a target from mouse movement. Start seeds the angles from the camera's
 * current rotation. LateUpdate runs after targets have moved; it adds scaled mouse deltas,
 * optionally clamps one angle, and places the camera at a fixed offset rotated around the target.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class OrbitCamera : MonoBehaviour {
    #region Public Members

    public Transform target;
    public float Height;

    [Range(0.0f, 100.0f)]
    public float Sensitivity;
    public Axis axis = Axis.XAxis;
    [SerializeField]
    public bool Clamp = false;
    public float Min;
    public float Max;
    [SerializeField]
    public bool InvertAxis = false;

    #endregion

    #region Private Members

    public float distance = 5.0f;
    Rigidbody rigidbody;
    /// <summary>
    /// x holds yaw about the vertical axis and y holds pitch, which is why they feed
    /// Quaternion.Euler as (y, x, 0).
    /// </summary>
    float x = 0.0f;
    float y = 0.0f;

    private void Start() {
        Vector3 angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
        rigidbody = GetComponent<Rigidbody>();

        // make the rigid body not change rotation
        if(rigidbody != null) {
            rigidbody.freezeRotation = true;
        }
    }

    private void LateUpdate() {
        if(target) {
            if(!InvertAxis) {
                // With Sensitivity 50, a mouse delta of 1 turns the yaw by 1 degree this frame.
                x += Input.GetAxis("Mouse X") * Sensitivity * 0.02f;
                y -= Input.GetAxis("Mouse Y") * Sensitivity * 0.02f;
            }

            if(InvertAxis) {
                x -= Input.GetAxis("Mouse X") * Sensitivity * 0.02f;
                y += Input.GetAxis("Mouse Y") * Sensitivity * 0.02f;
            }

            if(Clamp == true) {
                switch(axis) {
                    case Axis.XAxis:
                        x = ClampAngle(x, Min, Max);
                        break;
                    case Axis.YAxis:
                        y = ClampAngle(y, Min, Max);
                        break;
                }
            }

            Quaternion rotation = Quaternion.Euler(y, x, 0);
            // This is the offset before rotation: Height up and distance back along negative Z,
            // which is then rotated and added to the target position.
            Vector3 position = new Vector3(0.0f, Height, -distance);

            transform.position = rotation * position + target.position;
            transform.rotation = rotation;
        }
    }

    /// <summary>
    /// Wraps the angle by at most one turn, so -370 becomes -10, then clamps it to the range from
    /// min to max.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max) {
        if(angle < -360) {
            angle += 360;
        }

        if(angle > 360) {
            angle -= 360;
        }

        return Mathf.Clamp(angle, min, max);
    }

    #endregion

    #region Enum

    public enum Axis {
        XAxis,
        YAxis
    }

    #endregion
}
