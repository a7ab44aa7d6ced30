/*
 * Drives an enemy that alternates between running at the player and a timed firing phase, tracks
 * its own life, and keeps a marker on the screen edge that points toward it. Start caches the
 * animation, physics, player and camera references and spawns the marker, and the later calls
 * depend on these. Collisions and the public harm methods only subtract from enemyLife. Update
 * notices life below 1, awards score and tears the enemy down. FireMagicBall and ShowDieParticle
 * are coroutines that Update starts, and each acts once after a delay.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class enemyControllerClown : MonoBehaviour {
	private Animation animationTarget;
	private Transform _transform;
	private Rigidbody _rigidbody;
	private CapsuleCollider _capsulecollider;
	private bool enemyIsDie;
	private PlayerCollision playerCol;
	private GameObject objPlayer;
	private Vector3 distanceToPlayer;
	private Vector3 tempVector;
	public float enemySpeed = 0.8f;
	private bool isFireState;
	public float runTime;
	public float fireTime;
	/// <summary>
	/// Start of the next firing window, in Time.timeSinceLevelLoad seconds. Firing lasts fireTime
	/// after it, and Update moves it runTime ahead once a window has ended.
	/// </summary>
	private float nextStateTime;
	/// <summary>
	/// Set during a firing window so that the else branch in Update schedules the next window once,
	/// not on every frame. It starts true, so the first frame outside a window schedules one.
	/// </summary>
	private bool isToggleState = true;
	
	public int enemyLife = 20;
	public float fireAnimationSpeed;
	public ParticleEmitter swingParticle;
	public Transform magicBall;
	public float toFireTime = 0.4f;
	public Transform firePosition;
	
	public Transform bombTr;
	
	private Transform playerTr;
	private Vector3 targetPos;
	private Vector3 targetPosLeft;
	private Vector3 targetPosRight;
	public Transform hitParticle;
	public Transform dieParticle;
	public LayerMask ignoreLayers;
		
	//camera-project
	private Camera mainCamera;
	private Camera GuiCamera;
	private Vector3 enemySPosition;
	private float borderHeadX;
	private float borderHeadY;
	private float Kcamera;
	/// <summary>
	/// Slope dy/dx of the enemy's screen point, measured from the screen centre. It decides which
	/// edge the marker sits on.
	/// </summary>
	private float Krelative;
	public float headOffset;
	public float iconOffset= 15;
	public GameObject headIcon;
	public float headIconMaxScale = 0.7f;
	/// <summary>
	/// Distance band from 0 to 12, derived from sqrScreenDistance. A higher band shrinks the marker
	/// and its inset from the edge.
	/// </summary>
	private int headFactor = 8;
	private GameObject headIconInstance;
	private Transform headIconInstanceTr;
	private MeshRenderer headRender;
	private Transform headIconTr;
	private float sqrScreenDistance;
	
	public void Start () {
		animationTarget = gameObject.GetComponentInChildren(typeof(Animation)) as Animation;
		animationTarget["run"].wrapMode = WrapMode.Loop;
		animationTarget["fire"].wrapMode = WrapMode.Loop;
		animationTarget["fire"].speed = fireAnimationSpeed;
		
		animationTarget["die"].speed = 0.6f;	
		animationTarget["die"].wrapMode = WrapMode.Once;
		animationTarget.Stop();
		
		objPlayer = GameObject.FindWithTag("Player");
		playerCol = objPlayer.GetComponent(typeof(PlayerCollision)) as PlayerCollision;
		playerTr = objPlayer.GetComponent(typeof(Transform)) as Transform;
		// The main camera projects the enemy onto the screen. The GUI camera turns the clamped
		// screen point back into a world position for the marker.
		mainCamera = GameObject.FindWithTag("MainCamera").GetComponent(typeof(Camera)) as Camera;		GuiCamera = GameObject.FindWithTag("GUICamera").GetComponent(typeof(Camera)) as Camera;
		_transform = gameObject.GetComponent(typeof(Transform)) as Transform;
		_rigidbody = gameObject.GetComponent(typeof(Rigidbody)) as Rigidbody;
		_capsulecollider = gameObject.GetComponent(typeof(CapsuleCollider)) as CapsuleCollider;

		enemySPosition = mainCamera.WorldToScreenPoint(_transform.position);
		sqrScreenDistance = new Vector2(enemySPosition.x - mainCamera.pixelWidth/2, enemySPosition.y - mainCamera.pixelHeight/2).sqrMagnitude;

		Kcamera = mainCamera.pixelHeight / mainCamera.pixelWidth;
		headIconTr = headIcon.GetComponent(typeof(Transform)) as Transform;
		// The marker is a separate object owned by this enemy. The death path and the
		// out-of-bounds path remove it through Spawner.Destroy.
		headIconInstance =  Spawner.Spawn(headIcon, headIconTr.position, headIconTr.rotation);
		headRender = headIconInstance.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
		headIconInstanceTr = headIconInstance.GetComponent(typeof(Transform)) as Transform;
		
		distanceToPlayer = Vector3.zero;
		tempVector = Vector3.zero;
		
		enemyIsDie = false;
		nextStateTime = 0;
	}
	
	/// <summary>
	/// Damage is only subtracted here; the life check and teardown wait for the next Update. A hit
	/// whose tag matches no branch does nothing.
	/// </summary>
	public void OnCollisionEnter(Collision hit) {
		if(hit.gameObject.tag == "Player") {
			// Touching the player costs this enemy 40 life and also reports the hit to the
			// player's collision component.
			playerHarm();
			playerCol.harmFromEnemy();
		}
		else if(hit.gameObject.tag == "tankBox"){
			enemyLife -= 20;
		}
		else if (hit.gameObject.tag == "limit") {
			// From now on the physics engine ignores contacts between this capsule and that limit
			// collider, so the enemy passes through it.
			Physics.IgnoreCollision(hit.gameObject.collider, _capsulecollider);
		}
		else if (hit.gameObject.tag == "bullet") {
			// Projectiles with a SimpleBullet use their own harmDegree. Objects with one of the
			// three exact clone names go to paodanHarm (100). Any other bullet-tagged object takes
			// 5.
			SimpleBullet sb = hit.gameObject.GetComponent(typeof(SimpleBullet)) as SimpleBullet;
			if(sb){
				enemyLife -= sb.harmDegree; 
			}
			else if( hit.gameObject.name == "PaodanMissile(Clone)0" || hit.gameObject.name == "PaodanMissile(Clone)1" || hit.gameObject.name == "PaodanMissile(Clone)2"){
				paodanHarm();
			}
			else{
				enemyLife -= 5; 
			}
			// Whichever branch applied, the hit effect is placed at the projectile's pose and the
			// projectile is removed through Spawner.
			if(hitParticle) Object.Instantiate(hitParticle, hit.gameObject.transform.position,  hit.gameObject.transform.rotation);
			Spawner.Destroy(hit.gameObject);
		}
	}


	public void Update () {
		// The firing window is the open interval (nextStateTime, nextStateTime + fireTime). With
		// runTime 3 and fireTime 2: at t=10 the frame is outside the window, so nextStateTime
		// becomes 13. Firing then runs from 13 to 15, and the first frame after 15 schedules the
		// next window at 18.
		if(Time.timeSinceLevelLoad >  nextStateTime && Time.timeSinceLevelLoad < (nextStateTime + fireTime) ){
			// The guard starts the particle stream and the FireMagicBall coroutine only on the
			// first frame of each window.
			if(!isFireState){
				isFireState = true;
				swingParticle.emit = true;
				StartCoroutine(FireMagicBall());
			}
			
			if(!isToggleState) isToggleState = true;
		}
		else{
			if(isFireState) {
				isFireState = false;
				swingParticle.emit = false;
			}
			if(isToggleState) {
				nextStateTime = Time.timeSinceLevelLoad + runTime;
				isToggleState = false;
			}
		}
		
		
		// The flag guard makes this teardown run once. The rigidbody goes at once and the object
		// 0.8 s later, which leaves time for the die animation and the 0.6 s ShowDieParticle
		// delay.
		if(enemyLife < 1 && !enemyIsDie){
			playerCol.addScore(30);
			enemyIsDie = true;
			_rigidbody.velocity  =Vector3.zero;
			Destroy(_rigidbody);
			Destroy(gameObject, 0.8f);
			Spawner.Destroy(headIconInstance);
			StartCoroutine(ShowDieParticle());
		}
		// Leaving the ±15 square on x or z removes the enemy immediately and still awards 30
		// points. The marker is destroyed here only if the death block has not already destroyed
		// it.
		if(Mathf.Abs(_transform.position.x) > 15 || Mathf.Abs(_transform.position.z) > 15){
			playerCol.addScore(30);
			Destroy(gameObject);
			if(!enemyIsDie) Spawner.Destroy(headIconInstance);
		}
		
		distanceToPlayer = objPlayer.transform.position - _transform.position;
		if(!enemyIsDie){
			// While firing the enemy stands still. The die branch below never touches the
			// rigidbody, which the death block destroyed.
			if(isFireState){
				_rigidbody.velocity = Vector3.zero;
				animationTarget.CrossFade("fire");
			}
			else{
				animationTarget.CrossFade("run");
				
				// Braking force: the body's velocity, scaled by deltaTime*1000, is applied in the
				// opposite direction. This keeps speed bounded while the pull toward the player is
				// added next.
				tempVector = _rigidbody.GetPointVelocity(_transform.position)*Time.deltaTime*1000;
				_rigidbody.AddForce(-tempVector.x, -tempVector.y, -tempVector.z);
				
				_rigidbody.AddForce(distanceToPlayer.normalized * enemySpeed * Time.deltaTime*1000);
				// The enemy faces the player, then keeps only its yaw and is pinned to y = 0 so it
				// stays upright on the ground plane.
				_transform.rotation = Quaternion.LookRotation(distanceToPlayer);
				transform.eulerAngles  =new Vector3(0, _transform.eulerAngles.y, 0);
				_transform.position = new Vector3(_transform.position.x, 0, _transform.position.z);
			}
		}
		else{
			animationTarget.CrossFade("die");
		}
		
		// Marker work runs on even frames only and stops once the marker has been destroyed.
		if(headIconInstance && Time.frameCount % 2 == 0){
			enemySPosition = mainCamera.WorldToScreenPoint(_transform.position);
			sqrScreenDistance = new Vector2(enemySPosition.x - mainCamera.pixelWidth/2, enemySPosition.y - mainCamera.pixelHeight/2).sqrMagnitude;
			// Example: a point 600 px right of centre gives 360000 / 60000 = 6, so the scale
			// becomes 0.7 - 0.18 = 0.52 and the inset 30 - 9 = 21 px. The cap of 12 keeps the
			// scale at 0.34 or more and the inset at 12 or more.
			headFactor = Mathf.FloorToInt(sqrScreenDistance/60000 );
			if(headFactor > 12 ) headFactor = 12;
			headIconInstanceTr.localScale = (-headFactor) * new Vector3(0.03f,0.03f,0.03f)  + new Vector3(0.7f,0.7f,0.7f);
			iconOffset = -headFactor * 1.5f + 30;
		
			Krelative = (enemySPosition.y - mainCamera.pixelHeight /2) / (enemySPosition.x - mainCamera.pixelWidth /2);
			// Directly above or below the centre the slope divides by zero, which gives an
			// infinite or NaN float, so this case is handled apart. The marker shows only past the
			// top or bottom edge by more than headOffset, and it is centred on that edge.
			if(enemySPosition.x == mainCamera.pixelWidth /2){
				headRender.enabled = enemySPosition.y > (mainCamera.pixelHeight + headOffset) || enemySPosition.y < (0 - headOffset);
				if( enemySPosition.y > (mainCamera.pixelHeight + headOffset)) borderHeadY = mainCamera.pixelHeight - iconOffset;
				if(enemySPosition.y < (0 - headOffset)) borderHeadY = 0 + iconOffset;
				
				borderHeadX = mainCamera.pixelWidth /2;
			}
			else{//屏幕外
				// Top and bottom branches slide the marker along that edge to where the line from
				// the centre through the enemy crosses it. On an 800x600 screen with the enemy at
				// (600, 900), the slope is 600/200 = 3, so x = 400 + 300/3 = 500 and y = 600 -
				// iconOffset.
				if((Krelative >= (Kcamera) || Krelative <= (-Kcamera)) && enemySPosition.y > (mainCamera.pixelHeight + headOffset)){
					headRender.enabled = true;
					borderHeadX = mainCamera.pixelWidth * 0.5f + (mainCamera.pixelHeight * 0.5f / Krelative);
					borderHeadY = mainCamera.pixelHeight - iconOffset;
				}
				else if((Krelative >= (Kcamera) || Krelative <= (-Kcamera)) && enemySPosition.y < (0 - headOffset)){
					headRender.enabled = true;
					borderHeadX = mainCamera.pixelWidth * 0.5f - (mainCamera.pixelHeight * 0.5f / Krelative);
					borderHeadY = 0 + iconOffset;
				}
				else if(Krelative < (Kcamera) && Krelative > (-Kcamera) && enemySPosition.x > (mainCamera.pixelWidth + headOffset )){
					headRender.enabled = true;
					borderHeadX = mainCamera.pixelWidth  - iconOffset;
					borderHeadY = mainCamera.pixelHeight * 0.5f + (mainCamera.pixelWidth * 0.5f * Krelative);
				}
				else if(Krelative < (Kcamera) && Krelative > (-Kcamera ) && enemySPosition.x < (0 - headOffset)){
					headRender.enabled = true;
					borderHeadX = 0 + iconOffset;
					borderHeadY = mainCamera.pixelHeight * 0.5f - (mainCamera.pixelWidth * 0.5f * Krelative);
				}
				else{
					headRender.enabled = false;
				}
			}
			// Positions are floored to whole pixels, then turned into a world point 10 units
			// beyond the GUI camera's near plane.
			borderHeadX = Mathf.FloorToInt(borderHeadX);
			borderHeadY = Mathf.FloorToInt(borderHeadY);
			headIconInstanceTr.position = GuiCamera.ScreenToWorldPoint(new Vector3(borderHeadX, borderHeadY, GuiCamera.nearClipPlane + 10));
		}
	}
	
	/// <summary>
	/// Three shot directions are fixed at the start: one straight at the player and two spread
	/// around firePosition's forward, with the player's vertical direction added. They are computed
	/// before the toFireTime wait, so the shots go where the player was. After the wait the enemy
	/// fires only if a projectile is set and the player is within 5 units, going by
	/// distanceToPlayer as Update last set it.
	/// </summary>
	public IEnumerator FireMagicBall () {
		Vector3 disFromFire = (playerTr.position - firePosition.position).normalized;
		targetPos = playerTr.position - firePosition.position;
		targetPosLeft = ((firePosition.forward - firePosition.right / 2).normalized) + new Vector3(0,disFromFire.y,0);
		targetPosRight = ((firePosition.forward + (firePosition.right / 3)).normalized) + new Vector3(0,disFromFire.y,0);
		yield return new WaitForSeconds(toFireTime);
		if(magicBall == null ||  distanceToPlayer.sqrMagnitude >= 25  )yield break;
		Object.Instantiate(magicBall, firePosition.position, Quaternion.LookRotation(targetPos));
		Object.Instantiate(magicBall, firePosition.position, Quaternion.LookRotation(targetPosLeft));
		Object.Instantiate(magicBall, firePosition.position, Quaternion.LookRotation(targetPosRight));
	}
	
	/// <summary>
	/// Only sets the flag. Update's teardown needs the flag to be false, so this call skips the
	/// score, the delayed destroy and the marker removal, and simply swaps movement for the die
	/// animation.
	/// </summary>
	public void EnemyDie () {
		enemyIsDie = true;
	}
		
	public void playerHarm () {
		enemyLife -= 40;
	}
	
	public void bulletHarm (int harmDeg) {
		enemyLife -= harmDeg;
	}
	
	public void paodanHarm () {
		enemyLife -= 100;
	}
	
	/// <summary>
	/// Runs 0.6 s after death, inside the 0.8 s before the object is destroyed, and places the
	/// effect at bombTr.
	/// </summary>
	public IEnumerator ShowDieParticle () {
		yield return new WaitForSeconds(0.6f);
		if(dieParticle) Object.Instantiate(dieParticle, bombTr.position + new Vector3(0,0,0),  _transform.rotation);
	}
	
	public void Main () {}
}
