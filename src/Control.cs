/*
 * Drives the player from two on-screen sticks. The move stick walks the CharacterController
 * relative to the camera, and the rotate stick turns the player and starts or stops firing on the
 * animation controller, both AutoFire guns and the paodan launcher. Update also shows a circle
 * marker at each stick's touch centre and parks it back at y = 100 on release. Pausing disables
 * the sticks through DisableButton, OnableButton turns them back on, and OnEndGame shuts down
 * input and firing.
 */
using UnityEngine;

[RequireComponent (typeof(CharacterController))]
public class Control : MonoBehaviour
{
	public Stick moveJoystick;
	public Stick rotateJoystick;
	public EZGUIControler GUIPauseControler;
	public Transform cameraTransform;
	public float speed = 5;
	public GUISkin skin;
	public Transform leftCircle;
    public Transform rightCircle;
	
	private float speedFromSuit;
	
	private Transform thisTransform;
	private CharacterController character;
	private Vector3 velocity;
	private AnimationController animationCon;
	private AutoFire autoFireLeft;
	private AutoFire autoFireRight;
	private paodanLauncher paodanLau;
	private PlayerCollision playerCo;
	private bool isEnemyIn = false;
	private Vector3 closestDistanceEnemy = Vector3.forward;
	private float menuFly;
	private bool touchFlag = true;
	private bool touchFlagLeft = true;
	private Camera GuiCamera;
	private Vector3 tempVector = Vector3.zero;

    private Transform leftTr;
    private Transform rightTr;

    // Use this for initialization
    public virtual void Start ()
    {
        thisTransform = (Transform)GetComponent(typeof(Transform));
        character = (CharacterController)GetComponent(typeof(CharacterController));

        // Start looks these up by name and path under Player, so those objects and components must
        // exist when it runs.
        playerCo = (PlayerCollision)GameObject.Find("Player").GetComponent(typeof(PlayerCollision));

        animationCon = (AnimationController)GameObject.Find("Player").GetComponent(typeof(AnimationController));

        autoFireRight = (AutoFire)GameObject.Find("/Player/chicken/rightGunCube").GetComponent(typeof(AutoFire));
        autoFireLeft = (AutoFire)GameObject.Find("/Player/chicken/leftGunCube").GetComponent(typeof(AutoFire));
        paodanLau = (paodanLauncher)GameObject.Find("/Player/chicken/paodanCube").GetComponent(typeof(paodanLauncher));

        GuiCamera = (Camera)GameObject.FindWithTag("GUICamera").GetComponent(typeof(Camera));
        // Each marker is a fresh copy placed at y = 100, the same parked height Update uses after
        // a release.
        leftTr = (Transform)Instantiate(leftCircle);
        rightTr = (Transform)Instantiate(rightCircle);
        Vector3 circlePos = rightTr.position;
        circlePos.y = 100;
        rightTr.position = circlePos;
        circlePos = leftTr.position;
        circlePos.y = 100;
        leftTr.position = circlePos;

        // A suitFlag of 1 makes the player 1.4 times faster, and any other value leaves speed
        // unchanged.
        if (MenuControl.suitFlag == 1)
        {
            speedFromSuit = 1.4f;
        }
        else
        {
            speedFromSuit = 1.0f;
        }
    }
	
	public virtual void FaceMovementDirection()
	{
		Vector3 horizontalVelocity = character.velocity;
		horizontalVelocity.y = 0;
		Vector3 aimDirection = new Vector3(rotateJoystick.position.x,0, rotateJoystick.position.y);

		if(rotateJoystick.isTouched == true)
		{
			// With auto aim on and no enemy detected, the facing stays as it was while the stick
			// is held.
			if(MapSelect.isAutoAim == true)
			{
				if(isEnemyIn == true)
					thisTransform.forward = closestDistanceEnemy.normalized;
			}
			else	
				thisTransform.forward = aimDirection.normalized;	
		}	
		else
			if(horizontalVelocity.magnitude > 0.1f)
				thisTransform.forward = horizontalVelocity.normalized;
	}
	
	public virtual void OnEndGame()
	{
		// Disabling this component as well stops Update from moving after the game ends, so a held
		// fire stick is released here.
		moveJoystick.Disable();
		rotateJoystick.Disable();
		animationCon.StopFire();
		autoFireRight.OnStopFire();
		autoFireLeft.OnStopFire();
		paodanLau.StopFire();
		enabled = false;
	}
	
	// Update is called once per frame
	public virtual void Update ()
	{
		Vector3 direction = cameraTransform.TransformDirection(new Vector3(moveJoystick.position.x, 0, moveJoystick.position.y));
		direction.y = 0;
		direction.Normalize();
        
		Vector2 absStick = new Vector2(Mathf.Abs(moveJoystick.position.x), Mathf.Abs(moveJoystick.position.y));
		// With suitFlag 1, speed 5 and stick (0.6, 0.2), this gives 1.4 × 5 × 0.6 = 4.2 units per
		// second along the camera-relative direction.
		direction *= speedFromSuit * speed * (absStick.x > absStick.y?absStick.x: absStick.y);
		direction += velocity;
		direction += Physics.gravity;
		direction *= Time.deltaTime;

		character.Move(direction);
		FaceMovementDirection();


		// Movement and facing above run before this check, so they still run while paused; only
		// the touch handling is skipped.
		if(GUIPauseControler.isPause == true)
		{
			DisableButton();
		}	
		else
		{
			// touchFlagLeft and touchFlag make each press and each release act once, rather than
			// every frame the stick stays in that state.
			if(moveJoystick.isTouched == true && touchFlagLeft == true)
			{
				tempVector = GuiCamera.ScreenToWorldPoint(new Vector3(moveJoystick.guiCenter.x, moveJoystick.guiCenter.y, leftTr.position.z));
				leftTr.position = tempVector;
				touchFlagLeft = false;
			}

			if(moveJoystick.isTouched == false && touchFlagLeft == false)
			{
				Vector3 circlePos = leftTr.position;
				circlePos.y = 100;
				leftTr.position = circlePos;
				touchFlagLeft = true;
			}

			if(rotateJoystick.isTouched == true && touchFlag == true)
			{
				animationCon.StartFire();
				autoFireRight.OnStartFire();	
				autoFireLeft.OnStartFire();
				paodanLau.StartFire();
				touchFlag = false;

				// The stick's screen-space centre is turned into a world point through the GUI
				// camera, keeping the marker's current z.
				tempVector = GuiCamera.ScreenToWorldPoint(new Vector3(rotateJoystick.guiCenter.x, rotateJoystick.guiCenter.y,rightTr.position.z));

				rightTr.position = tempVector;
			}
			
			if(rotateJoystick.isTouched == false && touchFlag == false)
			{
				animationCon.StopFire();
				autoFireRight.OnStopFire();	
				autoFireLeft.OnStopFire();
				paodanLau.StopFire();
				
				touchFlag = true;
				Vector3 circlePos = rightTr.position;
				circlePos.y = 100;
				rightTr.position = circlePos;
			}
		}
	}
		
	public virtual void DisableButton()
	{
		// The sticks are reset before being disabled, and this runs on every paused frame.
		moveJoystick.ResetJoystick();
		rotateJoystick.ResetJoystick();
		moveJoystick.Disable();
		rotateJoystick.Disable();
	}
	
	public virtual void OnableButton()
	{
		moveJoystick.Onable();
		rotateJoystick.Onable();
	}
	
	public virtual void SetPlayerSpeed(float speedSeted)
	{
		speed = speedSeted;
	}
	
	public virtual void closestEnemy(Vector2 closestDis, bool isEnemyDetected)
	{
		isEnemyIn = isEnemyDetected; 
		closestDistanceEnemy = new Vector3(-closestDis.x,0,-closestDis.y);
	}

    public virtual void Main(){}
}
