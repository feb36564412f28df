using UnityEngine;

public class Scroller : MonoBehaviour {
	
	private bool bGrabbed;
	private Vector3 grabPos;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		Debug.DrawLine(grabPos,grabPos);
	}
	
	void OnMouseDown () {
		// A new grab position is taken only after the previous press has been released.
		if (!bGrabbed){
			bGrabbed = true;
			grabPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
	}
	
	void OnMouseUp () {
		if (bGrabbed){
			bGrabbed = false;
		}
	}

}
