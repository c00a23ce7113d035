/*
 * Keeps a health bar one unit above its target's screen position and hides it when the target is
 * not in front of the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingBar : MonoBehaviour
{

    public Text Name;
    public Slider HealthBar;
    public Text HealthText;

    public Transform Target;

    public float Angle;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Target == null)
        {
            return;
        }

        GetComponent<RectTransform>().position = Camera.main.WorldToScreenPoint(new Vector3(Target.position.x, Target.position.y + 1, Target.position.z));


        // Points from the target to the camera, so its dot with the camera's forward is negative
        // when the target lies ahead.
        var PlayerForward = (Camera.main.transform.position - Target.position).normalized;
        
        Angle = Vector3.Dot(PlayerForward, Camera.main.transform.forward);

        if (Angle >= 0)
        {
            // Unity stops calling Update on an inactive object, so nothing in this class shows the
            // bar again.
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }

    public void SetTarget(Transform target)
    {
        Target = target;
    }

}
