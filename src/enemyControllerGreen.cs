/*
 * Drives a chasing enemy that only runs at the player. It has the same life counter, out-of-bounds
 * removal and edge marker as the firing enemy, but different damage values and a 5-point reward.
 * Start caches animation, physics, player and camera references and spawns the marker before the
 * other methods use them. Collisions and the harm methods subtract life. Update detects life below
 * 1, removes the physics body and the marker, and from then on plays the die animation until the
 * object is destroyed.
 */
using UnityEngine;

[System.Serializable]
public class enemyControllerGreen : MonoBehaviour {
	private Animation animationTarget;
	private Rigidbody _rigidbody;
	private CapsuleCollider _capsulecollider;
	private Transform _transform;
	private bool enemyIsDie;
	private PlayerCollision playerCol;
	private GameObject objPlayer;
	private Vector3 distanceToPlayer;
	private Vector3 delta;
	private Vector3 tempVector;
	private float enemySpeed = 1.2f;
	/// <summary>
	/// Has no default, so an enemy left at 0 in the inspector dies on its first Update.
	/// </summary>
	public float enemyLife;
	public Transform enemyHitParticle;
	public Transform dieParticleBlue;
	
	//camera-project
	private Camera mainCamera;
	private Camera GuiCamera;
	private Vector3 enemySPosition;
	private float borderHeadX;
	private float borderHeadY;
	private float Kcamera;
	private float Krelative;
	/// <summary>
	/// Margin in pixels beyond a screen edge before the marker appears; with 100, the enemy must be
	/// 100 px off-screen.
	/// </summary>
	public float headOffset= 100;
	/// <summary>
	/// Update overwrites this from the distance band before it is first read, so the value set here
	/// never takes effect.
	/// </summary>
	public float iconOffset= 30;
	public GameObject headIcon;
	public float headIconMaxScale = 0.7f;
	private int headFactor = 8;
	private GameObject headIconInstance;
	private Transform headIconInstanceTr;
	private MeshRenderer headRender;
	private Transform headIconTr;
	private float sqrScreenDistance;

	public void Start () {
		animationTarget = gameObject.GetComponentInChildren(typeof(Animation)) as Animation;
		animationTarget["run"].wrapMode = WrapMode.Loop;
		animationTarget["die"].wrapMode = WrapMode.Once;
		animationTarget.Stop();

		objPlayer = GameObject.FindWithTag("Player");
		playerCol = objPlayer.GetComponent(typeof(PlayerCollision)) as PlayerCollision;
		mainCamera = GameObject.FindWithTag("MainCamera").GetComponent(typeof(Camera)) as Camera;
		GuiCamera = GameObject.FindWithTag("GUICamera").GetComponent(typeof(Camera)) as Camera;
		_rigidbody = gameObject.GetComponent(typeof(Rigidbody)) as Rigidbody;
		_capsulecollider = gameObject.GetComponent(typeof(CapsuleCollider)) as CapsuleCollider;
		_transform = gameObject.GetComponent(typeof(Transform)) as Transform;
		
		distanceToPlayer = Vector3.zero;
		enemyIsDie = false;
		
		enemySPosition = mainCamera.WorldToScreenPoint(_transform.position);
		sqrScreenDistance = new Vector2(enemySPosition.x - mainCamera.pixelWidth/2, enemySPosition.y - mainCamera.pixelHeight/2).sqrMagnitude;

		Kcamera = mainCamera.pixelHeight / mainCamera.pixelWidth;
		headIconTr = headIcon.GetComponent(typeof(Transform)) as Transform;
		headIconInstance =  Spawner.Spawn(headIcon, headIconTr.position, headIconTr.rotation);
		headRender = headIconInstance.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
		headIconInstanceTr = headIconInstance.GetComponent(typeof(Transform)) as Transform;
	}
	
	
	/// <summary>
	/// Only adjusts life; teardown waits for Update.
	/// </summary>
	public void OnCollisionEnter(Collision hit) {
		if(hit.gameObject.tag == "Player") {
			playerHarm();
			playerCol.harmFromEnemy();
		}
		else if(hit.gameObject.tag == "tankBox"){
			// A tankBox hit costs the same 50 as touching the player, but the player is not
			// notified.
			playerHarm();
		}
		else if (hit.gameObject.tag == "limit") {
			Physics.IgnoreCollision(hit.gameObject.collider, _capsulecollider);
		}
		else if (hit.gameObject.tag == "bullet") {
			SimpleBullet sb = hit.gameObject.GetComponent(typeof(SimpleBullet)) as SimpleBullet;
			if(sb){
				enemyLife -= sb.harmDegree; 
			}
			else if(hit.gameObject.name == "paodan(Clone)0" || hit.gameObject.name == "paodan(Clone)1"){
				paodanHarm();
			}
			else{
				enemyLife= enemyLife - 8;
			}
			if(enemyHitParticle)Instantiate(enemyHitParticle, hit.gameObject.transform.position,  hit.gameObject.transform.rotation);
			Spawner.Destroy(hit.gameObject);
		}
	}


	public void Update () {
		// The flag makes this run once. It awards 5 points, removes the rigidbody and marker, and
		// spawns the blue effect 1 unit above the enemy.
		if(enemyLife < 1 && enemyIsDie == false){
			playerCol.addScore(5);
			Destroy(_rigidbody);
			enemyIsDie = true;
			Spawner.Destroy (headIconInstance);
			Instantiate(dieParticleBlue, transform.position + new Vector3(0,1,0),  transform.rotation);
		}
		if(enemyIsDie ){
			animationTarget.CrossFade ("die");
			Destroy(gameObject, 0.5f);
		}
		else{
			animationTarget.CrossFade("run");
		}
		// Same ±15 square as the firing enemy. Leaving it removes the enemy and still gives 5
		// points, and the marker is destroyed here only if death has not already done so.
		if(_transform.position.x > 15 || _transform.position.x < -15 || _transform.position.z > 15 || _transform.position.z < -15) {
			Destroy(gameObject);
			playerCol.addScore(5);
			if(enemyIsDie == false) Spawner.Destroy(headIconInstance);
		}
		
		distanceToPlayer = objPlayer.transform.position - transform.position;
		// Steering runs only while the rigidbody exists. Unity reports a destroyed component as
		// false, so steering stops after the death frame. Braking against the current velocity
		// comes first, then the pull toward the player.
		if(_rigidbody){
			tempVector = _rigidbody.GetPointVelocity(transform.position)*Time.deltaTime*1000;
			_rigidbody.AddForce(-tempVector.x, -tempVector.y, -tempVector.z);
			
			_rigidbody.AddForce(distanceToPlayer.normalized * enemySpeed * Time.deltaTime*1000);
			transform.rotation = Quaternion.LookRotation(distanceToPlayer);
			transform.eulerAngles  =new Vector3(0, transform.eulerAngles.y, 0);
			if(enemyLife > 0)	transform.position = new Vector3(transform.position.x, 0, transform.position.z);
		}
		
		// Same placement as the firing enemy: the scale is 0.7 minus 0.03 per band, the inset is
		// 30 minus 1.5 per band, and the edge is chosen from the slope. Example: a point 400 px
		// left of and 300 px below centre gives 250000 / 60000, so band 4, scale 0.58 and inset
		// 24.
		if(headIconInstance && Time.frameCount % 2 == 0){
			enemySPosition = mainCamera.WorldToScreenPoint(_transform.position);
			sqrScreenDistance = new Vector2(enemySPosition.x - mainCamera.pixelWidth/2, enemySPosition.y - mainCamera.pixelHeight/2).sqrMagnitude;
			headFactor = Mathf.FloorToInt(sqrScreenDistance/60000 );
			if(headFactor > 12 ) headFactor = 12;
			headIconInstanceTr.localScale = (-headFactor) * new Vector3(0.03f,0.03f,0.03f)  + new Vector3(0.7f,0.7f,0.7f);
			iconOffset = -headFactor * 1.5f + 30;
		
			Krelative = (enemySPosition.y - mainCamera.pixelHeight /2) / (enemySPosition.x - mainCamera.pixelWidth /2);
			// This vertical case does not use the infinite slope. The marker shows only past the
			// top or bottom edge by more than headOffset.
			if(enemySPosition.x == mainCamera.pixelWidth /2){
				headRender.enabled = enemySPosition.y > (mainCamera.pixelHeight + headOffset) || enemySPosition.y < (0 - headOffset);
				if( enemySPosition.y > (mainCamera.pixelHeight + headOffset)) borderHeadY = mainCamera.pixelHeight - iconOffset;
				if(enemySPosition.y < (0 - headOffset)) borderHeadY = 0 + iconOffset;
				
				borderHeadX = mainCamera.pixelWidth /2;
			}
			else{//屏幕外
				// On an 800x600 screen with the enemy at (600, 900), the slope is 3, so x = 400 +
				// 300/3 = 500, pinned to the top edge minus iconOffset.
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
			// Floored to whole pixels, then projected through the GUI camera at 10 units past its
			// near plane.
			borderHeadX = Mathf.FloorToInt(borderHeadX);
			borderHeadY = Mathf.FloorToInt(borderHeadY);
			headIconInstanceTr.position = GuiCamera.ScreenToWorldPoint(new Vector3(borderHeadX, borderHeadY, GuiCamera.nearClipPlane + 10));
		}
	}
	
	/// <summary>
	/// Only sets the flag. Update then plays the die animation and schedules destruction. The block
	/// that scores and removes the rigidbody and marker is skipped, so steering goes on until the
	/// object is gone.
	/// </summary>
	public void EnemyDie () {
		enemyIsDie = true;
	}
		
	public void playerHarm () {
		enemyLife -= 50;
	}
	
	public void bulletHarm (int harmDeg) {
		enemyLife -= harmDeg;
	}
	
	public void paodanHarm () {
		enemyLife -= 30;
	}
	
	public void Main () {}
}
