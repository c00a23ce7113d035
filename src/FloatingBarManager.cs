using UnityEngine;

public class FloatingBarManager : MonoBehaviour
{

    public static FloatingBarManager Instance;

    public GameObject ParentCanvas;

    public GameObject FloatingPrefab;

    void Awake()
    {
        // Set in Awake so other scripts' Start can use it.
        Instance = this;
    }
    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }

    public GameObject CreateFloatingBar()
    {
        // Each call adds a new bar under ParentCanvas. The caller sets its target and values.
        return NGUITools.AddChild(ParentCanvas, FloatingPrefab);
    }

}
