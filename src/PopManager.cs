using UnityEngine;

/// <summary>
/// Shows a floating label, such as the damage of a hit, above a target for a while.
/// </summary>
public class PopManager : MonoBehaviour {
	public static PopManager Instance;
	public GameObject ParentCanvas;
	public GameObject PopPrefab;

	void Awake () {
		Instance = this;
	}

	public void Pop (Transform target, float height, float seconds, string text, Color colour) {
		GameObject pop = NGUITools.AddChild (ParentCanvas, PopPrefab);
		UILabel label = pop.GetComponent<UILabel> ();
		label.text = text;
		label.color = colour;
		pop.transform.position = Camera.main.WorldToScreenPoint (target.position + Vector3.up * height);
		Destroy (pop, seconds);
	}
}
