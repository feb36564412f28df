using UnityEngine;

public class MaterialFade : MonoBehaviour {
	
	private float fFadeSpeed;
	private Color targetColor;
	
	/// <summary>
	/// Starts fully transparent and raises the alpha by fSpeed per second up to the colour's own.
	/// </summary>
	public void FadeIn(float fSpeed, Color color){
		fFadeSpeed = fSpeed;
		targetColor = color;
		renderer.material.color = new Color(color.r, color.g, color.b, 0);
	}
	
	// Update is called once per frame
	void Update () {
		Color current = renderer.material.color;
		renderer.material.color = new Color(targetColor.r, targetColor.g, targetColor.b, Mathf.MoveTowards(current.a, targetColor.a, fFadeSpeed * Time.deltaTime));
		if (renderer.material.color.a == targetColor.a){
			Destroy(this);
		}
	}
}
