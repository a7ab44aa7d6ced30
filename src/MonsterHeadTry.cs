/*
 * Moves this object diagonally up across the GUICamera view from the bottom-left screen corner,
 * ten units beyond the near clip plane, while slowly enlarging it.
 */
using UnityEngine;

public class MonsterHeadTry : MonoBehaviour {
	
	
	public Camera GUICamera;
	
	public float headSpeed=10;
	
	private Transform _transform;
	private Vector3 headPosition;
	
	private float guiScreenX=0f;
	private float guiScreenY=0f;
	
	// Use this for initialization
	void Start () {
		headPosition = GUICamera.ScreenToWorldPoint(new Vector3(0, 0,  GUICamera.nearClipPlane+10));
		
		_transform=(Transform)gameObject.GetComponent(typeof(Transform));
		_transform.position =headPosition;
	}
	
	// Update is called once per frame
	void Update () {
		// Screen x grows twice as fast as y: with headSpeed 10 at 60 fps, x rises by about 0.33
		// pixels and y by about 0.17 per frame.
		guiScreenX=guiScreenX+2*headSpeed*Time.deltaTime;
		guiScreenY=guiScreenY+headSpeed*Time.deltaTime;
		
		headPosition = GUICamera.ScreenToWorldPoint(new Vector3(guiScreenX, guiScreenY,  GUICamera.nearClipPlane+10));
		_transform.position =headPosition;
		// Growth is per frame, not per second, so the object enlarges faster at higher frame
		// rates.
		_transform.localScale=_transform.localScale+new Vector3(0.001f,0.001f,0.001f);
	}
	
}
