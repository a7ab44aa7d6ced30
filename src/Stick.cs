/*
 * A touch joystick over a screen rectangle. The first finger to press inside the GUITexture's
 * pixelInset claims the stick, and other touches are ignored while it is held. While that finger
 * stays down, position is its offset from the press point divided by the radius and clamped to
 * -1..1 on each axis. Lifting or cancelling the finger frees the stick. Disable only stops updates
 * and leaves position and the claimed finger as they are.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(GUITexture))]
public class Stick : MonoBehaviour {
	public Vector2 position = Vector2.zero;
	public bool isTouched = false;
	public Vector2 guiCenter = Vector2.zero;
	// 0 means half the width of the touch zone.
	public float radius = 0;
	private GUITexture zone;
	private int lastFingerId = -1;
	private bool isDisabled = false;

	public virtual void Start () {
		zone = GetComponent(typeof(GUITexture)) as GUITexture;
	}

	public virtual void Update () {
		if(isDisabled) return;
		int count = Input.touchCount;
		for(int i = 0; i < count; i++){
			Touch touch = Input.GetTouch(i);
			if(lastFingerId == -1){
				// A free stick is taken by a touch that begins in its zone; guiCenter is that
				// press point.
				if(touch.phase == TouchPhase.Began && zone.pixelInset.Contains(touch.position)){
					lastFingerId = touch.fingerId;
					isTouched = true;
					guiCenter = touch.position;
					position = Vector2.zero;
				}
			}
			else if(touch.fingerId == lastFingerId){
				if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled){
					ResetJoystick();
				}
				else{
					float r = radius > 0 ? radius : zone.pixelInset.width/2;
					// With radius 100 and a press at (200, 300), a finger at (260, 150) gives
					// (0.6, -1.5), which is clamped to (0.6, -1).
					position = (touch.position - guiCenter) / r;
					position.x = Mathf.Clamp(position.x, -1, 1);
					position.y = Mathf.Clamp(position.y, -1, 1);
				}
			}
		}
	}

	public virtual void ResetJoystick () {
		position = Vector2.zero;
		isTouched = false;
		lastFingerId = -1;
	}

	public virtual void Disable () {
		isDisabled = true;
	}

	public virtual void Onable () {
		isDisabled = false;
	}
}
