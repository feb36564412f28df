/*
 * Scrolls the material's texture offset along v at fSpeed per second, using "_MainTex" when the
 * material has it and otherwise the "_Color" property name.
 */
using UnityEngine;

public class UVScroll : MonoBehaviour {
	
	private float fScrollState;
	private bool bMainTex = true;

	public  float fSpeed = 1.5f;
	
	// Use this for initialization
	void Start () {
		if (renderer.material.HasProperty("_MainTex"))
			bMainTex = true;
		else
			bMainTex = false;
	}
	
	// Update is called once per frame
	void Update () {
		fScrollState += fSpeed * Time.deltaTime;
		if (bMainTex)
			renderer.material.SetTextureOffset ("_MainTex", new Vector2(0,fScrollState));
		else
			renderer.material.SetTextureOffset ("_Color", new Vector2(0,fScrollState));
	}
}
