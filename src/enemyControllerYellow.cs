/*
 * Drives one enemy that chases the player, switches to a faster rush inside rushDistance, and
 * explodes once its bomb timer runs out or its life falls below 1. Start caches the animation,
 * player script and both cameras, and spawns a head icon. Each Update moves the enemy, then runs
 * the one-time death step: the icon is removed, 5 points are added, bombHit damages one nearby
 * target, and the object is destroyed after destroyTime. While the enemy is alive, Update also
 * checks an overlap sphere for bullets and player contact. On every second frame it moves the head
 * icon to the screen edge if the enemy is off-screen. The harm methods only lower enemyLife, and
 * Update acts on the new value on its next run.
 */
using UnityEngine;

[System.Serializable]
public class enemyControllerYellow : MonoBehaviour {

	#region 私有变量声明区
	private Animation animationTarget;
	private Transform _transform;
	private bool enemyIsDie;//敌人死亡判断
	private PlayerCollision playerCol;//玩家脚本
	private GameObject objPlayer;//玩家
	private Vector3 distanceToPlayer;
	private Vector3 delta;
	private Vector3 tempVector;//临时

	private float  bombReadyTime;//爆炸准备时间
	private bool  isBombReady;//爆炸准备判断
	private bool  isHitPlayer;//一次碰撞触发
	#endregion

	#region 公有变量声明区
	public int enemyLife = 1;//敌人的血量
	public float enemySpeed = 1;//速度
	public Transform dieParticleYellow;//死亡粒子
	public Transform yellowHitParticle;
	public float rushDistance;//冲刺距离
	public float bombReady;//爆炸准备时间
	public float destroyTime;//销毁时间
	public float bombHitRidus;//爆炸半径
	public LayerMask ignoreLayers;//碰撞层
	public float radius;//半径
	public AudioClip bombSound;//爆炸声音
	#endregion

	#region 头像显示变量定义
	private Camera mainCamera;
	private Camera GuiCamera;
	private Vector3 enemySPosition;
	private float borderHeadX;
	private float borderHeadY;
	private float Kcamera;
	private float Krelative;
	public float headOffset;
	public float iconOffset = 15;//图标偏移量
	public GameObject headIcon;
	public float headIconMaxScale = 0.7f;
	private int headFactor = 8;//大小系数
	private GameObject headIconInstance;
	private Transform headIconInstanceTr;
	private MeshRenderer headRender;
	private Transform headIconTr;
	private float sqrScreenDistance;
	#endregion

	#region Unity函数
	// Use this for initialization
	public virtual void  Start (){
		animationTarget = gameObject.GetComponentInChildren(typeof(Animation)) as Animation;
		// run and rush loop so that the CrossFade calls made every frame keep playing, while bomb
		// plays one time for the explosion.
		animationTarget["run"].wrapMode = WrapMode.Loop;
		animationTarget["rush"].wrapMode = WrapMode.Loop;
		animationTarget["bomb"].wrapMode = WrapMode.Once;
		animationTarget.Stop();

		objPlayer = GameObject.FindWithTag("Player");
		playerCol = objPlayer.GetComponent(typeof(PlayerCollision)) as PlayerCollision;

        mainCamera = GameObject.FindWithTag("MainCamera").GetComponent(typeof(Camera))as  Camera;
		GuiCamera = GameObject.FindWithTag("GUICamera").GetComponent(typeof(Camera)) as Camera;

		_transform = gameObject.GetComponent(typeof(Transform)) as Transform;
		enemySPosition = mainCamera.WorldToScreenPoint(_transform.position);//目标世界坐标转屏幕坐标
		// This is the squared pixel distance from the screen centre; Update recomputes it each
		// time it positions the icon.
		sqrScreenDistance = new Vector2((enemySPosition.x - mainCamera.pixelWidth/2),(enemySPosition.y-mainCamera.pixelHeight/2)).sqrMagnitude;
		// Update compares Kcamera with Krelative to choose whether the icon sits on the top or
		// bottom edge or on a side edge.
		Kcamera = mainCamera.pixelHeight/mainCamera.pixelWidth;

		headIconTr = headIcon.GetComponent(typeof(Transform))as Transform;
		// The icon comes from Spawner at the prefab's own pose, and it is released with
		// Spawner.Destroy rather than Object.Destroy.
		headIconInstance = Spawner.Spawn(headIcon,headIconTr.position,headIconTr.rotation);
		headRender = headIconInstance.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
		headIconInstanceTr = headIconInstance.GetComponent(typeof(Transform)) as Transform;




		distanceToPlayer = Vector3.zero;
		// This overwrites any rushDistance set in the Inspector, so the rush always starts at 2.5
		// units.
		rushDistance = 2.5f;
		enemyIsDie = false;
		bombReadyTime = 0;
		isBombReady = false;
		isHitPlayer = false;
	}
	// Update is called once per frame
	public virtual void  Update (){
		//如果敌人存活
		
		if (enemyIsDie == false)
		{	
			distanceToPlayer = (objPlayer.transform.position - _transform.position);
			// Comparing squared lengths avoids a square root; with 2.5 the threshold is 6.25.
			if (distanceToPlayer.sqrMagnitude > rushDistance*rushDistance)
			{
				_transform.rotation = Quaternion.LookRotation(distanceToPlayer);
				delta = distanceToPlayer.normalized * enemySpeed * Time.deltaTime;
				animationTarget.CrossFade("run");
			}
			else
			{
				// The bomb timer is armed only on the first frame in rush range and is never
				// reset, so leaving the range does not stop it. For example, with bombReady 1.5,
				// entering range at 10 s makes it explode after 11.5 s.
				if (isBombReady == false)
				{
					bombReadyTime = (Time.timeSinceLevelLoad) + bombReady;
					isBombReady = true;
				}
				
				_transform.rotation = Quaternion.LookRotation(distanceToPlayer);
				// The rush moves at twice enemySpeed.
				delta = distanceToPlayer.normalized * 2 * enemySpeed * Time.deltaTime;
				animationTarget.CrossFade("rush");
			}
		}
		// The enemyIsDie check below runs this block once. If EnemyDie has already set the flag,
		// this block is skipped entirely.
		if ((enemyLife < 1) || ((isBombReady == true) && ((Time.timeSinceLevelLoad) > bombReadyTime)))
		{
			if (enemyIsDie == false)
			{
				Spawner.Destroy(headIconInstance);
				enemyIsDie = true;
				animationTarget.CrossFade("bomb");
				// Zeroing delta stops the corpse, because the Translate below still runs every
				// frame after death.
				delta = Vector3.zero;
				playerCol.addScore(5);

				//播放死亡声音
				if (bombSound) AudioSource.PlayClipAtPoint(bombSound, _transform.position, 0.6f);//3d音效
				
				bombHit();
				Destroy(gameObject,destroyTime);
			}
		}
		// Dropping y keeps the movement on the ground plane even when the player stands higher or
		// lower.
		delta.y = 0;
		_transform.Translate(delta,Space.World);

		//当敌人在视野外销毁
		if ((_transform.position.x > 12)||(_transform.position.x < -12)||(_transform.position.z > 12)||(_transform.position.z < -12))
		{
			// Leaving the ±12 box on x or z also adds 5 points. The icon is destroyed here only
			// for a live enemy, because death has already destroyed it.
			Destroy(gameObject);
			playerCol.addScore(5);
			if (enemyIsDie == false) Spawner.Destroy(headIconInstance);
		}

		//如果敌人死亡，不加载计时器
		if(enemyIsDie == true)
		return;
		
		
		//设定碰撞体重新包围敌人，并获得每个碰撞体
		Collider[] hitColliders = Physics.OverlapSphere(_transform.position + new Vector3(0.0f, 0.45f, 0.0f), radius, ~(ignoreLayers.value));
		// The sphere is centred 0.45 above the pivot, and its mask hits every layer except those
		// in ignoreLayers. Each overlapping bullet, Player or tankBox collider costs 10 life, and
		// contact repeats this on every frame it lasts.
		Transform bulletTr;
		
		//遍历碰撞体
		for (var j = 0;j < hitColliders.Length; j++)
		{
			if(hitColliders[j].gameObject.tag == "bullet")
			{
				paodanHarm();

				bulletTr = hitColliders[j].gameObject.GetComponent(typeof(Transform)) as Transform;
				Instantiate(yellowHitParticle,bulletTr.position,bulletTr.rotation);

				Spawner.Destroy(hitColliders[j].gameObject);
			}
			else if(hitColliders[j].gameObject.tag == "Player") playerHarm();

			else if(hitColliders[j].gameObject.tag == "tankBox")playerHarm();

			else;
		}
		//头像显示
		if (headIconInstance && Time.frameCount % 2 == 0)
		{
			enemySPosition = mainCamera.WorldToScreenPoint(_transform.position);//目标世界坐标转屏幕坐标
			sqrScreenDistance = new Vector2((enemySPosition.x - mainCamera.pixelWidth/2),(enemySPosition.y-mainCamera.pixelHeight/2)).sqrMagnitude;
			//设置headIcon大小,最大0.7，最小0.34
			headFactor =  Mathf.FloorToInt(sqrScreenDistance/60000);
			// headFactor grows with distance from the centre and is capped at 12. For example, 300
			// px from the centre gives 90000/60000, which is 1.
			if (headFactor >12)
			headFactor = 12;
			// At headFactor 1, the scale is 0.7 − 0.03 = 0.67 and the offset is 28.5. At the cap
			// of 12, they are 0.34 and 12.
			headIconInstanceTr.localScale = (-1)*headFactor*new Vector3(0.03f,0.03f,0.03f) + new Vector3(0.7f,0.7f,0.7f);
			iconOffset = (-1*headFactor)*1.5f  + 30;
			
			// Krelative is the slope of the line from the screen centre to the enemy. When x
			// equals the centre, that line is vertical, and the branch below handles it without
			// using the slope.
			Krelative = (enemySPosition.y-mainCamera.pixelHeight/2)/(enemySPosition.x-mainCamera.pixelWidth/2);
			//敌人位于屏幕中间竖直线上
			if (enemySPosition.x == mainCamera.pixelWidth/2)
			{
					// The icon shows only when the enemy is beyond headOffset above or below the
					// screen.
					headRender.enabled = (enemySPosition.y > mainCamera.pixelHeight + headOffset)||(enemySPosition.y < 0 - headOffset);
					
					//敌人位于屏幕上方
					if (enemySPosition.y > mainCamera.pixelHeight + headOffset)
					borderHeadY = mainCamera.pixelHeight - iconOffset;
				
					//敌人位于屏幕下方
					if (enemySPosition.y < 0 - headOffset)
					borderHeadY = 0 + iconOffset;
				
					borderHeadX = mainCamera.pixelWidth/2;
			}
			//敌人不位于屏幕中间竖直线上
			else
			{
					// A steep slope means the centre-to-enemy line leaves through the top or
					// bottom edge. x is where the line meets that edge. For example, with width
					// 800, height 600 and Krelative 2, x = 400 + 300/2 = 550.
					if (((Krelative >= Kcamera)||(Krelative <= -Kcamera)) && (enemySPosition.y > mainCamera.pixelHeight + headOffset))
					{
								headRender.enabled = true;
					
				             	borderHeadX = mainCamera.pixelWidth*0.5f + mainCamera.pixelHeight*0.5f/(Krelative);
								borderHeadY = mainCamera.pixelHeight -iconOffset;
								
					}
					else if (((Krelative >= Kcamera)||(Krelative <= -Kcamera)) && (enemySPosition.y < 0 - headOffset))
					{
								headRender.enabled = true;
					
				             	borderHeadX = mainCamera.pixelWidth*0.5f - mainCamera.pixelHeight*0.5f/(Krelative);
								borderHeadY = 0 + iconOffset;
								
					}
					else if ((Krelative < Kcamera)&&(Krelative > -Kcamera)&&(enemySPosition.x > mainCamera.pixelWidth + headOffset))
					{
								headRender.enabled = true;
					
				             	borderHeadX = mainCamera.pixelWidth - iconOffset;
								borderHeadY = mainCamera.pixelHeight*0.5f + mainCamera.pixelWidth*0.5f*(Krelative);
								
					}
					else if ((Krelative < Kcamera)&&(Krelative > -Kcamera)&&(enemySPosition.x < 0 - headOffset))
					{
								headRender.enabled = true;
					
				             	borderHeadX = 0 + iconOffset;
								borderHeadY = mainCamera.pixelHeight*0.5f - mainCamera.pixelWidth*0.5f*(Krelative);
								
					}
					
				    else
				    headRender.enabled = false;
			}
					
			// Coordinates snap to whole pixels. ScreenToWorldPoint then uses a depth of
			// nearClipPlane + 10 so the icon lands in front of the GUI camera.
			borderHeadX = Mathf.FloorToInt(borderHeadX);
			borderHeadY = Mathf.FloorToInt(borderHeadY);

			//参数最后的一定要加次视距离，不然出界
			headIconInstanceTr.position = GuiCamera.ScreenToWorldPoint(new Vector3(borderHeadX,borderHeadY,GuiCamera.nearClipPlane + 10));

		}
	}
	#endregion
	#region 公有函数
	/// <summary>
	/// Setting only the flag stops the chase, the overlap checks and the icon updates. Because the
	/// death block is then skipped, there is no explosion, score or icon removal.
	/// </summary>
	public virtual void  EnemyDie (){
		enemyIsDie = true;
	}// 敌人死亡
	public virtual void  playerHarm (){
		enemyLife -= 10;
	}// 玩家伤害
	/// <summary>
	/// The caller supplies the damage; unlike the other harm methods, it is not fixed at 10.
	/// </summary>
	public virtual void  bulletHarm (int harmDeg){
		enemyLife -= harmDeg;
	}// 子弹伤害
	public virtual void  paodanHarm (){
		enemyLife -= 10;
	}// 炮弹伤害
	
	/// <summary>
	/// Spawns the death particle at offset (0,1,1) and checks bombHitRidus around the enemy.
	/// isHitPlayer is shared by both branches, so only the first Player or enemys collider found
	/// takes damage, either harmFromEnemy or 10 from playerHarm.
	/// </summary>
	public virtual void bombHit () 
	{
		//生成爆炸特效
		Instantiate(dieParticleYellow,_transform.position + new Vector3(0,1,1),Quaternion.identity);

		//设定碰撞体重新包围敌人，并获得每个碰撞体
		Collider[] hitColliders = Physics.OverlapSphere(_transform.position, bombHitRidus, ~(ignoreLayers.value));

		PlayerCollision playerScript;
		enemyController enemyScript;

		//遍历碰撞体
		for (var j = 0;j < hitColliders.Length; j++)
		{
			if(hitColliders[j].gameObject.tag == "Player")
			{
				playerScript = hitColliders[j].GetComponent<PlayerCollision>();
				if(playerScript && !isHitPlayer)
				{
					isHitPlayer = true;
					playerScript.harmFromEnemy();
				}
			}
			else if(hitColliders[j].gameObject.tag == "enemys")
			{
				enemyScript = hitColliders[j].GetComponent<enemyController>();
				if(enemyScript && !isHitPlayer)
				{
					isHitPlayer = true;
					enemyScript.playerHarm();
				}
			}
			else;
		}
	}
	#endregion
}
