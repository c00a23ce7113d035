/*
 * Scrolls the renderer's main and normal-map textures together, setting both offsets from
 * Time.time on each physics step; at 0.005 per second they have moved 0.5 after 100 seconds.
 */
using UnityEngine;

public class RealisticWater : MonoBehaviour {
	public float scrollSpeedX = 0.005f;
	public float scrollSpeedY = 0.005f;

	void Start () {
	
	}
	
	void FixedUpdate () {
                float offsetX = Time.time * scrollSpeedX;
                float offsetY = Time.time * scrollSpeedY;

		GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", new Vector2(offsetX,offsetY));
		GetComponent<Renderer>().material.SetTextureOffset ("_BumpMap", new Vector2(offsetX,offsetY));
	}
	

	
	

	
}
