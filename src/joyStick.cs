/*
 * Runs the left-side move stick and the pause menu. Update hit-tests the quit button first, which
 * freezes time and pauses the fire pad, then lets a touch on the left half below the quit button
 * show the ball and follow one finger through lastFingerId. The ball is clamped to the ring and
 * padPosition reports its offset as a fraction of the ring radius. OnGUI draws the menu while
 * paused, and its buttons resume, reload or leave the level.
 */
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(GUITexture))]
public class joyStick : MonoBehaviour 
{
	public	Vector2		padPosition=Vector2.zero;
	public	GUISkin		skin;
	private	Vector2		disCircle=Vector2.zero;
	private	GUITexture	touchBall;
	private	GUITexture	touchCircle;
	private	GUITexture	quit;
	private Vector2		padCenter=Vector2.zero;
	private	int			lastFingerId=-1;
	private	int			touchCountNumber;
	private	string		joyStatus;
	private	bool		isPause;
	private	bool		isDead;
	private	float		menuFly;
	private	fireStick	fireControl;


	// Use this for initialization
	public void Start () 
	{
		touchBall=GetComponent(typeof(GUITexture)) as GUITexture;
		touchCircle=GameObject.Find("/Control/padCicle").GetComponent(typeof(GUITexture)) as GUITexture;
		quit=GameObject.Find("/Control/quit").GetComponent(typeof(GUITexture)) as GUITexture;
		fireControl=GameObject.Find("/Control/fire").GetComponent(typeof(fireStick)) as fireStick;
		Rect quitInset=quit.pixelInset;
		// Puts the quit button 50 px below the top of the screen, since pixelInset y counts up
		// from the bottom.
		quitInset.y=Screen.height-50;
		quit.pixelInset=quitInset;
		padCenter=new Vector2(touchCircle.pixelInset.x+touchCircle.pixelInset.width/2,touchCircle.pixelInset.y+touchCircle.pixelInset.height/2);
		turnOffPadBall();
		touchCountNumber=0;	
		joyStatus="NOjoy";
		isPause=false;
		isDead=false;
		menuFly=0;
	}
	
	// Update is called once per frame
	public void Update () 
	{
		int count=Input.touchCount;
		touchCountNumber=Input.touchCount;
		for(var i=0;i<count;i++)
		{
			var touch=Input.GetTouch(i);
			// Death is checked before the quit button, so once dead the game can no longer be
			// paused from here.
			if(isDead==true)
			{
				turnOffPadBall();
				break;
			}	
			if(quit.HitTest(touch.position)&& isDead==false)
			{
				Time.timeScale=0;
				isPause=true;
				fireControl.SetPauseOn();
				// Pausing stops the loop, so no other touch is handled this frame.
				break;
			}
			// The finger holding the stick is followed anywhere, even while paused, so its release
			// always counts.
			if((touch.position.x<Screen.width/2 && isPause==false) || lastFingerId==touch.fingerId)
			{
				disCircle=touch.position-padCenter;
				if(touch.phase==TouchPhase.Began && touchBall.enabled!=true)
				{
					// The 30 px margin below the quit button keeps a press near it from grabbing
					// the stick.
					if(touch.position.y<quit.pixelInset.y-30)
					{
						lastFingerId=touch.fingerId;
						turnOnPadBall(touch.position);
						joyStatus="joy Begin   "+lastFingerId+"  i:"+i;
					}
				}
				if(touch.phase==TouchPhase.Moved&& lastFingerId==touch.fingerId)
				{
					if(touch.position.y<quit.pixelInset.y-30)
					{
						joyStatus="joy Move   "+lastFingerId+"  i:"+i+"   ty:"+touch.position.y;
						movePadBallTo(touch.position);
						padPosition.x=(touchBall.pixelInset.x+touchBall.pixelInset.width/2-padCenter.x)/(touchCircle.pixelInset.width/2);
						padPosition.y=(touchBall.pixelInset.y+touchBall.pixelInset.height/2-padCenter.y)/(touchCircle.pixelInset.height/2);
					}
				}
				if(touch.phase==TouchPhase.Ended || touch.phase ==TouchPhase.Canceled)
				{
					if(lastFingerId==touch.fingerId)
					{
						turnOffPadBall();
						joyStatus="joy End   "+lastFingerId+"  i:"+i;
					}
				}
			}
		}
		
	}
	/// <summary>
	/// Same placement as movePadBallTo, using the disCircle that Update set: inside the ring the
	/// ball centres on the finger, outside it sits on the rim in the same direction.
	/// </summary>
	public void turnOnPadBall(Vector2 tar)
	{
		Rect ballInset=touchBall.pixelInset;
		// The ring width is used as the diameter for the distance test, so the ring is treated as
		// round.
		if(disCircle.magnitude<=touchCircle.pixelInset.width/2)
		{
			ballInset.x=tar.x-touchBall.pixelInset.width/2;
			ballInset.y=tar.y-touchBall.pixelInset.height/2;
		}else
		{	
			disCircle.Normalize();
			ballInset.x=padCenter.x+disCircle.x*touchCircle.pixelInset.width/2-touchBall.pixelInset.width/2;
			ballInset.y=padCenter.y+disCircle.y*touchCircle.pixelInset.height/2-touchBall.pixelInset.height/2;
		}
		touchBall.pixelInset=ballInset;
		touchBall.enabled=true;
	}
	
	public void turnOffPadBall()
	{
		touchBall.enabled=false;
		padPosition.x=0;
		padPosition.y=0;
		lastFingerId=-1;
	}
	
	public void movePadBallTo(Vector2 tar)
	{
		Rect ballInset=touchBall.pixelInset;
		if(disCircle.magnitude<=touchCircle.pixelInset.width/2)
		{
			ballInset.x=tar.x-touchBall.pixelInset.width/2;
			ballInset.y=tar.y-touchBall.pixelInset.height/2;
		}else
		{	
			disCircle.Normalize();
			ballInset.x=padCenter.x+disCircle.x*touchCircle.pixelInset.width/2-touchBall.pixelInset.width/2;
			ballInset.y=padCenter.y+disCircle.y*touchCircle.pixelInset.height/2-touchBall.pixelInset.height/2;
		}
		touchBall.pixelInset=ballInset;
		touchBall.enabled=true;
	}
	
	public void SetDead()
	{
		isDead=true;
	}
	
	public void OnGUI()
	{		
		GUI.skin=skin;
		GUI.Label(new Rect(150,10,500,20),joyStatus);
		GUI.Label(new Rect(150,60,500,20),touchCountNumber.ToString());
		GUI.Label(new Rect(150,100,500,20),"x:"+padPosition.x.ToString()+" y:"+padPosition.y.ToString());
		
		if(isPause==true)
		{
			GUI.Box(new Rect(0,0,Screen.width,Screen.height)," ");
			// Slides the buttons in from the right: each OnGUI call adds 0.05, so after 10 calls
			// menuFly is 0.5 and the buttons sit half a screen right of centre.
			if(menuFly<1)
			{
				menuFly+=0.05f;
			}
			var startPos=new Rect(0,0,110,50);
			startPos.x=(Screen.width-startPos.width)/2+(1-menuFly)*Screen.width;
			startPos.y=(Screen.height-startPos.height)/4*3;
			if(GUI.Button(startPos,"Resume"))
			{
				Time.timeScale=1;
				isPause=false;
				// Resetting menuFly makes the next pause slide in again.
				menuFly=0;
				fireControl.SetPauseOff();				
			}
			startPos.y=(Screen.height-startPos.height)/2;
			if(GUI.Button(startPos,"Back To Map"))
			{
				Application.LoadLevel("map");
				// Time.timeScale is global, so it is set back to 1 or the loaded level would stay
				// frozen.
				Time.timeScale=1;
			}
			startPos.y=(Screen.height-startPos.height)/2-60;
			if(GUI.Button(startPos,"Exit"))
				Application.Quit();
			startPos.y=(Screen.height-startPos.height)/2-120;
			if(GUI.Button(startPos,"Restart"))
			{
				Application.LoadLevel(Application.loadedLevelName);
				Time.timeScale=1;
			}

		}
		
	}
}
