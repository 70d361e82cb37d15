/*
 * Scrolls this renderer's main texture along U and V at a steady rate per second.
 */
using UnityEngine;

public class UVoffset : MonoBehaviour {
	
	public Renderer rend;
	public float scrollSpeed_U = 0.5f;
	public float scrollSpeed_V = 0.5f;
 
	private float time;
	void Start () 
	{
		// Replaces any renderer assigned in the Inspector with the one on this object.
		rend = GetComponent<Renderer>();
	}
	void Update () 
	{
		time += Time.deltaTime;
		float offset_u = time * scrollSpeed_U;
		float offset_v  = time * scrollSpeed_V;
		rend.material.SetTextureOffset("_MainTex",new Vector2(offset_u , offset_v));
	}
}
