/*
 * Drives the right-side fire pad: a touch on the right half shows the knob at the finger, clamped
 * inside a ring, and starts firing on the camera control, animation, both guns and the
 * paodanLauncher; lifting that finger stops them all. Start must run first, since it places the
 * ring as a mirror of the move pad and finds every collaborator by path. lastFingerId ties the pad
 * to one finger, -1 meaning none, and padPosition reports the knob offset scaled to about -1..1 of
 * the ring radius. joyStick sets the pause flag through SetPauseOn and SetPauseOff.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(GUITexture))]
public class fireStick : MonoBehaviour {
	GUITexture	fire;
	GUITexture	fireCircle;
	GUITexture	padCicle;
	Vector2		fireCircleCenter=Vector2.zero;
	Vector2		disCircle=Vector2.zero;
	private float   fireRidius;
	private float	fireCircleRidius;
	public Vector2	padPosition=Vector2.zero;
	private int		lastFingerId=-1;
	private CameraRelativeControl 	cameraRC;
	private AnimationController 	animationCon;
	private AutoFire				autoFireLeft;
	private AutoFire				autoFireRight;
	private paodanLauncher			paodanLau;
	private PlayerCollision			playerCo;
	private 	int		touchCountNumber;
	private 	string	fireStatus;
	private		bool	isPause;
	private		bool	isDead;
	public bool		isFireTouched;

	// Use this for initialization
	public void Start ()
	{
		fire=GetComponent(typeof(GUITexture)) as GUITexture;
		fireCircle=GameObject.Find("/Control/fireCircle").GetComponent(typeof(GUITexture)) as GUITexture;
		padCicle=GameObject.Find("/Control/padCicle").GetComponent(typeof(GUITexture)) as GUITexture;
		Rect circleInset=fireCircle.pixelInset;
		// Mirrors the move pad across the screen: with width 960, pad x 20 and ring width 128 the
		// ring lands at x 812.
		circleInset.x=Screen.width-padCicle.pixelInset.x-fireCircle.pixelInset.width;
		circleInset.y=padCicle.pixelInset.y;
		fireCircle.pixelInset=circleInset;
		fireCircleCenter=new Vector2(fireCircle.pixelInset.x+fireCircle.pixelInset.width/2,fireCircle.pixelInset.y+fireCircle.pixelInset.height/2);
		fireRidius=fire.pixelInset.width/2;
		fireCircleRidius=fireCircle.pixelInset.width/2;
		cameraRC=GameObject.Find("Player").GetComponent(typeof(CameraRelativeControl)) as CameraRelativeControl;
		playerCo=GameObject.Find("Player").GetComponent(typeof(PlayerCollision)) as PlayerCollision;
		animationCon=GameObject.Find("Player").GetComponent(typeof(AnimationController)) as AnimationController;

		autoFireRight=GameObject.Find("/Player/chicken/rightGunCube").GetComponent(typeof(AutoFire)) as AutoFire;
		autoFireLeft=GameObject.Find("/Player/chicken/leftGunCube").GetComponent(typeof(AutoFire)) as AutoFire;
		paodanLau=GameObject.Find("/Player/chicken/paodanCube").GetComponent(typeof(paodanLauncher)) as paodanLauncher;
		turnOffButton();
		touchCountNumber=0;	
		fireStatus="NOfire";
		isPause=false;
		isDead=false;
	}

	// Update is called once per frame
	public void Update ()
	{
		// Only touches on the right half of the screen are handled here; the left half belongs to
		// the move stick. The finger holding the stick is followed anywhere, even while paused, so
		// its release always counts.
		int count=Input.touchCount;		
		touchCountNumber=Input.touchCount;
		for(var i=0;i<count;i++)
		{
			var touch=Input.GetTouch(i);
			// A dead player turns the pad and all firing off, but only while some touch is down,
			// and the break skips the rest of the touches.
			if(isDead==true)
			{
				turnOffButton();
				TurnFireModeOff();
				break;
			}
			if((touch.position.x>Screen.width/2 && isPause==false) || lastFingerId==touch.fingerId){
				disCircle=touch.position-fireCircleCenter;
				// A new press is taken only while the knob is hidden, so a second finger cannot
				// take over the pad.
				if(touch.phase==TouchPhase.Began && fire.enabled!=true)
				{
					turnOnButton();
					moveFireTo(touch.position);
					lastFingerId=touch.fingerId;
					TurnFireModeOn();
					fireStatus="fire Begin   "+lastFingerId+"  i:"+i;
				}
				if(touch.phase==TouchPhase.Moved && lastFingerId==touch.fingerId)
				{
					isFireTouched=true;
					TurnFireModeOn();
					moveFireTo(touch.position);
					// A knob centre 40 px right of the ring centre with a 128 px ring gives x = 40
					// / 64 = 0.625.
					padPosition.x=(fire.pixelInset.x+fire.pixelInset.width/2-fireCircleCenter.x)/(fireCircle.pixelInset.width/2);
					padPosition.y=(fire.pixelInset.y+fire.pixelInset.height/2-fireCircleCenter.y)/(fireCircle.pixelInset.height/2);
					fireStatus="fire Move   "+lastFingerId+"  i:"+i;
				}
				if(touch.phase==TouchPhase.Ended || touch.phase ==TouchPhase.Canceled)
				{
					if(lastFingerId==touch.fingerId)
					{
						isFireTouched=false;
						TurnFireModeOff();
						turnOffButton();
						fireStatus="fire End   "+lastFingerId+"  i:"+i;
					}
				}
			}
		}
		
	}
	
	public void TurnFireModeOn()
	{
		cameraRC.TurnFireIsOn();
		animationCon.StartFire();
		autoFireRight.OnStartFire();
		autoFireLeft.OnStartFire();
		paodanLau.StartFire();
	}

	public void TurnFireModeOff()
	{
		cameraRC.TurnFireIsOff();
		animationCon.StopFire();
		autoFireRight.OnStopFire();
		autoFireLeft.OnStopFire();
		paodanLau.StopFire();
	}
	
	public void turnOffButton()
	{
		fire.enabled=false;
		lastFingerId=-1;
		padPosition.x=0;
		padPosition.y=0;
	}
	
	public void turnOnButton()
	{
		fire.enabled=true;
	}
	/// <summary>
	/// Relies on disCircle, set by Update for this touch; inside the ring the knob is centred on
	/// the finger, outside it is pinned to the rim in the same direction, so a touch 100 px right
	/// of a 64 px radius ring puts the knob centre 64 px right.
	/// </summary>
	public void moveFireTo(Vector2 tar)
	{
		Rect fireInset=fire.pixelInset;
		if(disCircle.magnitude<=fireCircleRidius)
		{
			fireInset.x=tar.x-fireRidius;
			fireInset.y=tar.y-fireRidius;
		}else
		{	
			disCircle.Normalize();
			fireInset.x=fireCircleCenter.x+disCircle.x*fireCircleRidius-fireRidius;
			fireInset.y=fireCircleCenter.y+disCircle.y*fireCircleRidius-fireRidius;
		}
		fire.pixelInset=fireInset;
	}

	public void OnGUI()
	{
		// Debug text at fixed pixel positions: last pad event, touch count and padPosition.
		GUI.Label(new Rect(600,10,300,20),fireStatus);
		GUI.Label(new Rect(600,60,500,20),touchCountNumber.ToString());
		GUI.Label(new Rect(600,100,500,20),"x:"+padPosition.x.ToString()+" y:"+padPosition.y.ToString());
	}
	
	public void SetPauseOn()
	{
		isPause=true;
	}
	
	public void SetPauseOff()
	{
		isPause=false;
	}
	
	public void SetDead()
	{
		isDead=true;
	}

}
