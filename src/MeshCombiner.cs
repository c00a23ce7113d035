using UnityEngine;

/// <summary>
/// It only gathers child renderers.
/// </summary>
public class MeshCombiner : MonoBehaviour {
	public MeshRenderer[] Renderer;
	// Use this for initialization
	void Start () {
		Renderer = GetComponentsInChildren<MeshRenderer> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
