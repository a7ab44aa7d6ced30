/*
 * Drives one enemy that pushes itself toward the player with rigidbody forces, loses life from
 * collisions, and periodically throws a projectile at the spot where the player stood. Start
 * caches the player, the cameras and the components, and spawns a separate edge icon. Update
 * handles death and leaving the play area, then steering and the fire timer, and every second
 * frame places that icon on the screen border while the enemy is off-screen. OnCollisionEnter and
 * the public harm methods only lower enemyLife; Update turns a life below 1 into death. TurnToRun
 * is started from Update and times the return to running and the delayed spawn of leiBall.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class enemyControllerLeibo : MonoBehaviour {


	
	// 动画目标耦合同级目录下的动画
	private Animation animationTarget;
	// transform设置
	private Transform _transform;
	// transform刚体
	private Rigidbody _rigidbody;
	// transform碰撞体
	private CapsuleCollider _capsulecollider;
	// 敌人是否死亡
	private bool enemyIsDie;
	// 玩家脚本，用于避免碎片化代码 --->getComponent<Class>()
	private PlayerCollision playerCol;
	// 玩家对象
	private GameObject objPlayer;

	private Vector3 distanceToPlayer;
	private Vector3 tempVector;
	private Vector3 lastPosition ;//记录射击的位置
	private float enemySpeed;
	/// <summary>
	/// Absolute time of the next fire check. Update advances it by coldDownTime each time it
	/// passes, so checks fall on a fixed grid instead of restarting from the moment of the check.
	/// </summary>
	private float nextLeiboTime ;  
	public float coldDownTime = 4;
	/// <summary>
	/// True from the start of a fire cycle until the first wait in TurnToRun ends; Update picks the
	/// fire or run animation from it.
	/// </summary>
	private bool isFireAni;

	// 开火与放雷的相对延时，不能为零否则数值错误
	public float locationTime = 0.8f;
	// 默认生命
	public int enemyLife = 20;
	// 脱离的距离
	public float separateDis = 0;
	
	// 放雷动画播放速度，同比最快时间
	public float fireAnimationSpeed;
	
	// 雷球对象
	public Transform leiBall ;  //预设物体为N1

	public ParticleEmitter leiqiu;

	/// <summary>
	/// Seconds the fire animation is kept before TurnToRun switches back to running; Start derives
	/// it from fireAnimationSpeed.
	/// </summary>
	private float fireRate ;

	// 击中红色血液
	public Transform redHitParticle;
	// 爆炸-对应主程序的敌机死亡音效 smoking
	public Transform dieParticleBlue;
	// 忽略层
	public LayerMask ignoreLayers;
	
	// -1. camera设置规范
	private Camera mainCamera;
	private Camera GuiCamera;
	// -2. 目标敌人位置
	private Vector3 enemySPosition;
	// -3. 目标头上物品位置
	private float borderHeadX;
	private float borderHeadY;
	// -4. edge calculate
	private float Kcamera;
	/// <summary>
	/// Kcamera is compared with the slope Krelative of the line from screen centre to enemy. That
	/// comparison chooses between the top/bottom and the left/right screen edge for the icon.
	/// </summary>
	private float Krelative;

	// -5. 图标偏移量配置
	public float headOffset = 0;
	public float iconOffset = 15f;
	
	// 敌人图标预设
	public GameObject headIcon;
	// 敌人图标最大限制
	public float headIconMaxScale = 0.7f;
	/// <summary>
	/// Distance band from screen centre, 0 to 12, that shrinks the icon and its inset from the
	/// edge.
	/// </summary>
	private int   headFactor = 8;
	private GameObject headIconInstance;
	// 敌人头上物品transform
	private Transform headIconInstanceTr;
	// 敌人头上物品render
	private MeshRenderer headRender;
	// 敌人图标预设transform
	private Transform headIconTr;
	// 摄像机对象与玩家对象距离的平方--->分母
	private float sqrScreenDistance;

	// Use this for initialization
	public virtual void Start (){
		// defensive programming
		animationTarget = (Animation)gameObject.GetComponentInChildren(typeof(Animation));
		// warp and speed
		animationTarget["run"].wrapMode =WrapMode.Loop;
		animationTarget["fire"].wrapMode =WrapMode.Loop;

		animationTarget["fire"].speed =fireAnimationSpeed;
		animationTarget["die"].wrapMode = WrapMode.ClampForever ;

		animationTarget.Stop();

		// just obtain once
		// NOTE: avoid fragmented code
		objPlayer = GameObject.FindWithTag("Player");
		playerCol = (PlayerCollision)objPlayer.GetComponent(typeof(PlayerCollision));

		mainCamera = 
			((Camera)GameObject.FindWithTag("MainCamera").GetComponent(typeof(Camera)));
		GuiCamera = 
			((Camera)GameObject.FindWithTag("GUICamera").GetComponent(typeof(Camera)));

		// The first fire check comes one full cooldown after the enemy starts.
		nextLeiboTime = Time.timeSinceLevelLoad + coldDownTime;  

		_transform = (Transform)gameObject.GetComponent(typeof(Transform));
		_rigidbody = (Rigidbody)gameObject.GetComponent(typeof(Rigidbody));
		// 注意：collider本身的层次不能比trigger层高
		_capsulecollider = (CapsuleCollider)gameObject.GetComponent(typeof(CapsuleCollider));

		enemySPosition = mainCamera.WorldToScreenPoint(_transform.position);
		// because of optimizition
		// NOTE: '.sqrMagnitude' is more effective than '.magnitude',avoid to calculate square-root
		sqrScreenDistance =((new Vector2(enemySPosition.x-mainCamera.pixelWidth/2,enemySPosition.y-mainCamera.pixelHeight/2))).sqrMagnitude;
		
		Kcamera = mainCamera.pixelHeight / mainCamera.pixelWidth;
		
		headIconTr  = (Transform)headIcon.GetComponent(typeof(Transform));
		// The icon is a separate spawned object, not a child, so Update must remove it itself on
		// death or when the enemy leaves the area.
		headIconInstance = Spawner.Spawn(headIcon,headIconTr.position,headIconTr.rotation);
		headRender = (MeshRenderer)headIconInstance.GetComponent(typeof(MeshRenderer));        
		headIconInstanceTr = (Transform)headIconInstance.GetComponent(typeof(Transform));
		distanceToPlayer = Vector3.zero;
		lastPosition = Vector3.zero;
		tempVector = Vector3.zero;
		enemyIsDie = false;
		
		enemySpeed = 1 ;

		leiqiu.emit=true ; //开启火
		// A fire cycle lasts 1.3333334 / fireAnimationSpeed seconds, e.g. speed 2 gives about 0.67
		// s. fireAnimationSpeed must be non-zero for this wait to be finite.
		fireRate = 1.3333334f/fireAnimationSpeed;
	}
	
	/**
	 * 01. 碰撞效果自动触发 OnCollisionEnter 碰撞主体是该物体 hit是碰撞物体以及相关对象
	 */
	public virtual void OnCollisionEnter(Collision hit){
		// 02. 击打效果
		if(hit.gameObject.tag =="Player") {
			// Touching the player costs this enemy 20 life and also triggers the player's own harm
			// reaction.
			playerHarm();
			// 播放挂掉的声音
			playerCol.harmFromEnemy();
		}
		else if(hit.gameObject.tag =="tankBox")     enemyLife -= 20;
		else if(hit.gameObject.tag =="limit")
			// 碰到地形不加速，数值浮动如大
			Physics.IgnoreCollision(hit.gameObject.collider,_capsulecollider);
		else if(hit.gameObject.tag =="bullet"){
			SimpleBullet simpleBullet = (SimpleBullet)hit.gameObject.GetComponent(typeof(SimpleBullet));
			// Damage order: a SimpleBullet's own harmDegree first, then 100 for the two named
			// projectiles, otherwise a flat 8.
			if(simpleBullet) enemyLife -= simpleBullet.harmDegree;
			else if(hit.gameObject.name=="paodan(Clone)0"||
			        hit.gameObject.name=="paodan(Clone)1") paodanHarm();
			else enemyLife -= 8 ;
			
			if(redHitParticle)
				Instantiate (
					redHitParticle,hit.gameObject.transform.position,hit.gameObject.transform.rotation
					);
			// The bullet is removed through Spawner whichever damage rule applied.
			Spawner.Destroy(hit.gameObject);
		}
	}
	
	// Update is called once per frame
	public virtual void Update (){
		// transform displacement 1
		// A. 敌人死亡        
		if (enemyLife < 1  && !enemyIsDie) {
			// The enemyIsDie guard makes score, icon removal and the death particle happen once;
			// the die animation and Destroy follow in the dead branch below.
			playerCol.addScore(50);
			enemyIsDie=true;
			Spawner.Destroy(headIconInstance);

			// Dim a particle for the blue(pride) enemy BE DEAD
			Instantiate(dieParticleBlue,transform.position + new Vector3(0,1,0),transform.rotation);
		}
		// B. 敌人不死亡(离开屏幕就算死亡)
		if(Mathf.Abs(_transform.position.x)  > 15 || Mathf.Abs(_transform.position.z) > 15) {
			// Leaving the square where |x| or |z| exceeds 15 removes the enemy and still awards 50
			// points. The icon is destroyed here only if the death block has not already done so.
			playerCol.addScore(50);
			Destroy(gameObject);
			if(!enemyIsDie) Spawner.Destroy(headIconInstance);
		}
		distanceToPlayer = (objPlayer.transform.position - _transform.position) ;
		
		// 别动态修改控制器的transform：速度就会恒定
		tempVector = _rigidbody.GetPointVelocity(_transform.position) * Time.deltaTime * 1000;
		_rigidbody.AddForce(-tempVector.x, -tempVector.y, -tempVector.z);
		
		// 时间段内施加相应推力度，使模型始终朝向Player
		_rigidbody.AddForce (distanceToPlayer.normalized * enemySpeed * Time.deltaTime * 1000);
		
		// LookRotation followed by flattening to yaw only keeps the model upright when the player
		// is higher or lower.
		_transform.rotation = Quaternion.LookRotation(distanceToPlayer);
		
		transform.eulerAngles = new Vector3 ( 0,
		                                    _transform.eulerAngles.y,
		                                    0
		                                    );
		
		// 初始化高度只在加速度方向移动
		if(enemyLife>0)
			_transform.position = new Vector3(_transform.position.x,0,_transform.position.z);            
		
		// transform displacement 2
		// 1.当前是否死亡
		if(!enemyIsDie)
		{
			if(Time.timeSinceLevelLoad<=nextLeiboTime){
			}else{
				// Uses squared lengths; firing starts only when the player is within separateDis.
				// With separateDis 0 this needs a distance of exactly zero.
				nextLeiboTime += coldDownTime;
				// ensure that fire  star first
				if(distanceToPlayer.sqrMagnitude <= separateDis * separateDis)
				{
					isFireAni = true;
					// The coroutine clears isFireAni itself, so the fire animation plays for
					// fireRate seconds.
					StartCoroutine(TurnToRun());
				}
			}
			// 兼容oNdead
			if(isFireAni)animationTarget.CrossFade("fire");
			else animationTarget.CrossFade("run");                    

		}
		// 2.当前敌人死亡
		else{
			animationTarget.CrossFade("die");            
			// This runs every frame while dead; the die animation has 0.3 s to play before
			// removal.
			Destroy(gameObject,0.3f);
		}
		// A. 角色无效99，隔帧时，算上炮弹角度及活动区域
		// B. 克服两种排斥不影响移动：1> 图标/自身 2> 图标和环境
		// C. 敌人头上物品
		if( headIconInstance && Time.frameCount % 2 == 0)
		{
			// systerm: 1000 x 600   GUI: 2000 x 1200
			enemySPosition = mainCamera.WorldToScreenPoint(_transform.position);
			
			sqrScreenDistance=
				((new Vector2(enemySPosition.x-mainCamera.pixelWidth/2,enemySPosition.y-mainCamera.pixelHeight/2))).sqrMagnitude;           
			// Example: an enemy 600 px from centre gives 360000/60000 = 6, a scale of 0.7-0.18 =
			// 0.52 and an inset of 30-9 = 21 px. The cap of 12 keeps the scale at 0.34 or more.
			headFactor = Mathf.FloorToInt(sqrScreenDistance / 60000);
			if(headFactor>12) headFactor = 12;
			headIconInstanceTr.localScale 
				= -headFactor * new Vector3(0.03f,0.03f,0.03f) + new Vector3(0.7f, 0.7f, 0.7f) ;
			
			// NOTE:屏幕比例动态调整 KVector = mainCamera.pixelHeight / mainCamera.pixelWidth;
			// offset与缩放尺寸大小相关的线性函数
			iconOffset = -headFactor * 1.5f + 30;			
			// B. Handle cracy number
			Krelative =
				(enemySPosition.y-mainCamera.pixelHeight/2)/(enemySPosition.x-mainCamera.pixelWidth/2);
			
			// A vertical centre-to-enemy line has no finite slope, so this case pins X to the
			// centre and only picks top or bottom. The icon shows only when the enemy is beyond
			// that edge by more than headOffset.
			if(enemySPosition.x == mainCamera.pixelWidth/2){
				headRender.enabled = enemySPosition.y > mainCamera.pixelHeight+ headOffset || enemySPosition.y < 0- headOffset;
				if(enemySPosition.y > mainCamera.pixelHeight+ headOffset) 
					borderHeadY = mainCamera.pixelHeight-iconOffset;
				if(enemySPosition.y < 0- headOffset )  borderHeadY = 0+ iconOffset;
				borderHeadX = mainCamera.pixelWidth/2;
			}else{	
				// Steep lines meet the top or bottom edge. On a 1000x600 screen, an enemy at
				// (800,900) gives slope 600/300 = 2, X = 500 + 300/2 = 650 and Y = 600 -
				// iconOffset.
				if((Krelative >= Kcamera || Krelative <= -Kcamera) && 
				   enemySPosition.y>mainCamera.pixelHeight + headOffset){
					headRender.enabled = true;
					// C. test modified to page
					borderHeadX =mainCamera.pixelWidth*0.5f+mainCamera.pixelHeight*0.5f/Krelative;
					borderHeadY =mainCamera.pixelHeight - iconOffset;
				}else if((Krelative >= Kcamera || Krelative <= -Kcamera) &&
				         enemySPosition.y < 0- headOffset){
					headRender.enabled = true;
					borderHeadX =mainCamera.pixelWidth*0.5f-mainCamera.pixelHeight*0.5f/Krelative;
					borderHeadY =0 + iconOffset;
				} else if (Krelative < Kcamera && Krelative > -Kcamera &&
				           enemySPosition.x>mainCamera.pixelWidth + headOffset ) {
					headRender.enabled = true;
					borderHeadX = mainCamera.pixelWidth - iconOffset;
					borderHeadY = mainCamera.pixelHeight*0.5f + mainCamera.pixelWidth*0.5f*Krelative;
				}else if (Krelative < Kcamera && Krelative > -Kcamera && 
				          enemySPosition.x<0- headOffset) {
					headRender.enabled = true;
					borderHeadX = 0 + iconOffset;
					borderHeadY = mainCamera.pixelHeight*0.5f - mainCamera.pixelWidth*0.5f*Krelative;
				}else{

					// The enemy is inside the screen margins, so the icon is hidden; its last
					// computed position is still applied below.
					headRender.enabled=false;
				}
			}
			borderHeadX = Mathf.FloorToInt(borderHeadX);
			borderHeadY = Mathf.FloorToInt(borderHeadY);
			
			// Screen pixels are mapped through the GUI camera at a depth 10 past its near plane,
			// so that camera draws the icon.
			headIconInstanceTr.position = GuiCamera.ScreenToWorldPoint
				(new Vector3(
					borderHeadX,borderHeadY,GuiCamera.nearClipPlane+10)
					);
		}
	}
	
	/// <summary>
	/// Only sets the flag, so for a kill made this way the score and icon removal in Update's death
	/// block do not run.
	/// </summary>
	public virtual void EnemyDie(){enemyIsDie=true;}
	public virtual void playerHarm(){enemyLife -= 20;}
	public virtual void bulletHarm(int harmDeg){enemyLife -= harmDeg;}
	public virtual void paodanHarm(){enemyLife -= 100 ;}

	/// <summary>
	/// Waits fireRate, then freezes the player's ground position, waits locationTime more and
	/// spawns leiBall there. The player therefore has locationTime to leave the spot.
	/// </summary>
	public virtual IEnumerator TurnToRun()
	{
		// offsetTime
		yield return new WaitForSeconds(fireRate);
		isFireAni = false;
		lastPosition = new Vector3(objPlayer.transform.position.x,0,objPlayer.transform.position.z);//记录的位置开始射击 注意消除y作用的影响
		yield return new WaitForSeconds(locationTime);        
		Instantiate(leiBall,lastPosition,leiBall.rotation);
	}
}
