/*
 * Moves the character relative to the camera from a move joystick and turns it to face its motion.
 * While fire turning is on, it faces the aim stick or the closest enemy instead. Update builds the
 * move vector and calls FaceMovementDirection, while TurnFireIsOn/Off, SetPlayerSpeed and
 * closestEnemy set the state it reads.
 */
using UnityEngine;

[RequireComponent (typeof(CharacterController))]
public class CameraRelativeControl : MonoBehaviour
{
	public joyStick moveJoystick;
	public fireStick moveFirestick;
	public Transform cameraTransform;
	public float speed = 8;
	public float turnFactor = .2f;

	private Transform thisTransform;

	private CharacterController solider;
	private bool isEnemyIn = false;
	private bool turnFire = false;
	private Vector3 closestDistanceEnemy = Vector3.zero;
	private Vector3 lastFaceDirection = Vector3.forward;

	// Use this for initialization
	public virtual void Start ()
	{
		thisTransform = (Transform)GetComponent(typeof(Transform));
		solider = (CharacterController)GetComponent(typeof(CharacterController));
	}

	// Update is called once per frame
	public virtual void Update ()
	{
		Vector3 direction = cameraTransform.TransformDirection(new Vector3(moveJoystick.padPosition.x,0, moveJoystick.padPosition.y));
		direction.y = 0;
		direction.Normalize();
		Vector2 absStick = new Vector2(Mathf.Abs(moveJoystick.padPosition.x), Mathf.Abs(moveJoystick.padPosition.y));
		// The flattened camera-space direction is scaled by the larger absolute stick axis, speed
		// and 0.3. Stick (0.5, -0.8) with speed 8 gives 8 × 0.8 × 0.3 = 1.92 units per second,
		// before gravity is added and the whole is scaled by deltaTime.
		direction *= speed * (absStick.x > absStick.y?absStick.x: absStick.y) * 0.3f;
		direction += Physics.gravity;
		direction *= Time.deltaTime;

		solider.Move(direction);
		FaceMovementDirection();	
	}

	public virtual void FaceMovementDirection()
	{
		Vector3 horizontalVelocity = solider.velocity;
		horizontalVelocity.y = 0;
		Vector3 aimDirection = new Vector3(moveFirestick.padPosition.x,0, moveFirestick.padPosition.y);
		
		if(turnFire == true)
		{
			if(MapSelect.isAutoAim == true && isEnemyIn == true)
			{
				thisTransform.forward = closestDistanceEnemy.normalized;
				lastFaceDirection = closestDistanceEnemy.normalized;
			}
			else
			{
				// A centred aim stick keeps the last facing instead of normalizing a zero vector.
				if(aimDirection == Vector3.zero)
					aimDirection = lastFaceDirection;
				
				thisTransform.forward = aimDirection.normalized;
				lastFaceDirection = aimDirection.normalized;
			}
		}
		else
			if(horizontalVelocity.magnitude > 0.1f)
				thisTransform.forward = horizontalVelocity.normalized;
	}
	
	public virtual void TurnFireIsOn()
	{
		turnFire = true;
	}
	
	public virtual void TurnFireIsOff()
	{
		turnFire = false;
	}
	
	public virtual void SetPlayerSpeed(float speedSeted)
	{
		speed = speedSeted;
	}
	
	public virtual void closestEnemy(Vector2 closestDis, bool isEnemyDetected)
	{
		isEnemyIn = isEnemyDetected;
		// Both components are negated and moved from x,y onto the x,z plane.
		closestDistanceEnemy = new Vector3(-closestDis.x,0,-closestDis.y);
	}

    public virtual void Main(){}
}
