/*
 * Walks a CharacterController toward the point where the first touch's camera ray hits a collider,
 * turning it to face its horizontal motion.
 */
using UnityEngine;

[System.Serializable]
public class tapControl : MonoBehaviour {
	
	public float		Speed=3;
	public float		minumTimeTillMove=0.25f;
	public float		minumDistanceToMove=1.0f;
	public GameObject	CameraObject=null;
	public Transform	cameraPivot=null;
	
	private ZoomCamera			ZoomCam;
	private Transform			thisTransform=null;
	private CharacterController	Character=null;
	private Vector3				targetLocation;
	private bool				moving=false;
	private Vector3				Velocity=Vector3.zero;
	private Camera				cam=null;
	
	private enum controlState
	{
		WaitingForTouch,
		Moving	
	}
	private controlState state=controlState.WaitingForTouch;
	
	public void Start()
	{
		thisTransform=transform;
		Character=GetComponent(typeof(CharacterController)) as CharacterController;
		cam=CameraObject.camera;		
	}
	
	public void FaceMovementDirection()
	{
		var velocity = Character.velocity;
		velocity.y = 0;
		if (velocity.magnitude > 0.1f)
			thisTransform.forward=velocity;	
	}
	
	public void CharacterControl()
	{
		var count=	Input.touchCount;
		if(count>=1)
		{
			var touch=Input.GetTouch(0);
			// The press frame itself is skipped; the target follows the finger on later phases.
			if(touch.phase!=TouchPhase.Began)
			{
				var ray=cam.ScreenPointToRay(new Vector3(touch.position.x,touch.position.y));
				RaycastHit hitPos;
				if(	Physics.Raycast(ray,out hitPos))
				{
					var dist=(transform.position-hitPos.point).magnitude;
					// Hits closer than minumDistanceToMove keep the previous target but still set
					// moving.
					if(dist>minumDistanceToMove)
					{
						targetLocation=hitPos.point;
					}
					moving=true;
				}
				
			}
		}
		
		Vector3 directionMove=Vector3.zero;
		if (moving ) {			
			directionMove=targetLocation-transform.position;
			directionMove.y=0;
			var thisDist=directionMove.magnitude;
			// Within 1 unit the move stops next frame; this frame the raw short offset is applied
			// without scaling by Speed.
			if (thisDist<1){
					moving=false;
			}else{ 
					directionMove=directionMove.normalized*Speed;
			}
			// Gravity is added as a fixed velocity each frame, so falling speed does not build up.
			directionMove+=Physics.gravity;
			directionMove *= Time.deltaTime;
			Character.Move(directionMove);
			FaceMovementDirection();
		} 
	}
	
	public void Update()
	{
		CharacterControl();
	}
	
}
