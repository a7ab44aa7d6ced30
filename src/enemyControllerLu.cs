/*
 * Drives an enemy that rolls toward the player by translating its transform, and every four
 * seconds dashes for rushTime in a direction fixed when the dash starts. Damage is found with an
 * overlap sphere each frame rather than collision callbacks. Bullets cost life and are removed;
 * touching the player or a tankBox costs this enemy 40. Death zeroes motion, plays the die
 * animation and removes the object after destroyTime, and leaving a 12-unit square also removes
 * it. Every second frame an edge icon is placed to point at the enemy while it is off-screen.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class enemyControllerLu : MonoBehaviour {
	
    // T2:先检测再声明
    // 动画/tr/rig coupling
    private Animation animationTarget;
    private Transform _transform;
    // 敌人是否死亡
    private bool enemyIsDie;
    private PlayerCollision playerCol;       
    // 玩家对象
    private GameObject objPlayer;
    // 玩家位置减去敌人的位置 --->模拟方向向量
    private Vector3 distanceToPlayer;
    private Vector3 rushDistanceToPlayer;

    // transition vector 只用一次
    private Vector3 delta;
    private Vector3 tempVector;
    // 自爆倒数timer
    private float bombReadyTime;
    private bool isBombReady;
    /// <summary>
    /// isTORush requests a new dash cycle; isRushState is true while the dash lasts. Both start
    /// true, so the first dash begins on the first frame.
    /// </summary>
    private bool isTORush ; 
    private bool isRushState ; 

    // 自爆时间控制
    private float nextToRushTime ;
    public  float rushTime = 1;

    // 落到地面的状态：1--->滚动 0--->撞击，避免反复执行撞击效果
    private bool isHitPlayer;
    /// <summary>
    /// Trail shown only during a dash: TurnRushState sets its time to 0.4 and back to 0.
    /// </summary>
    public  TrailRenderer tuiwei;          
    
    // T2:默认初始化数值 
    public int enemyLife = 1;
    public float enemySpeed = 1;
    
    // 击打到敌人掉红火
    public Transform hitParticle;
    // 粒子效果：碰到玩家时
    public Transform zhuangParticle;
    // 敌人的死亡特效
    public Transform dieParticle;

    // 离地冲脱离的距离
    public float rushDistance;
    public float destroyTime;  
    // 忽略层
    public LayerMask ignoreLayers;
    /// <summary>
    /// Radius of the damage-check sphere, centred 0.5 above the enemy.
    /// </summary>
    public float radius;   

    // 自爆时撞击音效
    public AudioClip bangSound;

  	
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
    private float Krelative;

    // -5. 图标偏移量配置
    public float headOffset = 0;
    public float iconOffset = 15f;
	
	// 敌人图标预设
    public GameObject headIcon;
	// 敌人图标最大限制
    public float headIconMaxScale = 0.7f;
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
	
	public virtual void Start () {
		// S1.initializetion

		animationTarget = 
			(Animation)gameObject.GetComponentInChildren(typeof(Animation));
		// warp and speed
		animationTarget["run"].wrapMode =WrapMode.Loop;
		animationTarget["rush"].wrapMode =WrapMode.Loop;

		animationTarget["die"].speed = 0.8f;
		animationTarget["die"].wrapMode =WrapMode.ClampForever;
		// idle status
		animationTarget.Stop();
		
		// just obtain once
		// NOTE: avoid fragmented code
		objPlayer = GameObject.FindWithTag("Player");
		playerCol = (PlayerCollision)objPlayer.GetComponent(typeof(PlayerCollision));

		
		// 1.主相机与GUI相机
		mainCamera = 
			((Camera)GameObject.FindWithTag("MainCamera").GetComponent(typeof(Camera)));
		GuiCamera = 
			((Camera)GameObject.FindWithTag("GUICamera").GetComponent(typeof(Camera)));
		
		_transform = (Transform)gameObject.GetComponent(typeof(Transform));
		
		enemySPosition = mainCamera.WorldToScreenPoint(_transform.position);
		// because of optimizition
		// NOTE: '.sqrMagnitude' is more effective than '.magnitude',avoid to calculate square-root
		sqrScreenDistance =((new Vector2(enemySPosition.x-mainCamera.pixelWidth/2,enemySPosition.y-mainCamera.pixelHeight/2))).sqrMagnitude;
		
		Kcamera = mainCamera.pixelHeight / mainCamera.pixelWidth;
		
		headIconTr  = (Transform)headIcon.GetComponent(typeof(Transform));
		headIconInstance = Spawner.Spawn(headIcon,headIconTr.position,headIconTr.rotation);
		headRender = (MeshRenderer)headIconInstance.GetComponent(typeof(MeshRenderer));        
		headIconInstanceTr = (Transform)headIconInstance.GetComponent(typeof(Transform));
		
		// S2.Other Inttial
		distanceToPlayer = new Vector3(0,0,0);
		rushDistanceToPlayer = new Vector3(0,0,0);

		// Overrides any inspector value for rushDistance.
		rushDistance = 2.5f;

		enemyIsDie = false;      
		bombReadyTime = 0;
		isBombReady = false;
		isHitPlayer = false ;
		isTORush = true;
		isRushState = true;
	}
	
	// Update is called once per frame
    public virtual void  Update (){

        // Rearms the dash once four seconds have passed since the last one started.
        if(!isTORush)
        {
            if(Time.timeSinceLevelLoad<=nextToRushTime){  
            }else{
                isTORush = true ;
            }
        }        
        // transform displacement 1
        if(!enemyIsDie){
            // A. 获取与player的坐标差值--->必然方向
            distanceToPlayer = (objPlayer.transform.position - _transform.position) ;
            
            // B. 实现耦合滚 + 冲散机制
            if(isTORush)
            {
                isTORush = false;
                nextToRushTime =  Time.timeSinceLevelLoad + 4;
				
                // The coroutine runs synchronously up to its first yield, so rushDistanceToPlayer
                // and isRushState are already set for this frame's movement.
                StartCoroutine(TurnRushState());
            }
            if(isRushState){
                // 不要重复 Quaternion.LookRotation(rushDistanceToPlayer);
                // 为了保证乘法运算分出正负来，作固定乘子使用--->必要
                delta = rushDistanceToPlayer.normalized * 2.0f * 
                    enemySpeed * Time.deltaTime;
                // A pitch of 360 equals 0; this keeps the enemy upright and leaves its yaw
                // unchanged.
                _transform.localEulerAngles = new Vector3(360, _transform.localEulerAngles.y, _transform.localEulerAngles.z);
                animationTarget.CrossFade("rush");

            }else{
                _transform.rotation = Quaternion.LookRotation(distanceToPlayer);
                _transform.localEulerAngles = new Vector3(360, _transform.localEulerAngles.y, _transform.localEulerAngles.z);
                // Normalizing gives the same speed at any distance, e.g. enemySpeed 1 moves one
                // unit per second toward the player.
                delta = distanceToPlayer.normalized * enemySpeed * Time.deltaTime;
                animationTarget.CrossFade("run");
                
            }
        }
        



		// C. 敌人死亡动画
        if (enemyLife < 1  && !enemyIsDie) {
			Spawner.Destroy(headIconInstance);

            enemyIsDie = true;
            animationTarget.CrossFade("die");
            // 赋予下落之前的动作--->不然原怎么加速怎么走，设置进zero
            delta = new Vector3(0,0,0);
            playerCol.addScore(10);

			// 粒子特效--->敌人死亡特效
			if(dieParticle)
                Instantiate(
                    dieParticle,
                    // 同子弹击中点 along + 横比较长敌人需要继续抬高
                    _transform.position + new Vector3(0,0.25f,-0.2f),
                    _transform.rotation
                    );
            // destroyTime lets the die animation, played at 0.8 speed, show before removal.
            Destroy(gameObject,destroyTime);            
        }
        // Keeps movement on the ground plane even when the player is higher or lower.
        delta.y = 0 ;// Defensive: 防止向天上飞
        
        // transform displacement
        _transform.Translate(delta,Space.World);
        
        // D. 敌人不死亡(离开屏幕就算死亡)
        if(_transform.position.x  > 12 ||
           _transform.position.x< -12 || 
           _transform.position.z > 12 ||
           _transform.position.z < -12)
        {
            // Leaving the square awards 10 points like a kill; the icon is destroyed here only if
            // the death block has not already done so.
            Destroy(gameObject);
			playerCol.addScore(10);
			if(!enemyIsDie) Spawner.Destroy(headIconInstance);
		}


		// VISITING4：如果本身已经死亡，不需要检查子弹与敌人碰撞
		if(enemyIsDie) return;

		// E. 稳定性：判断被击中物--->推断子弹对象脚本是否为空，或是执行外层判断--->计算效率相对内部高
		// HOW：区分出信息--->a. paodan播放音效，b. bullet 普通射击
		Collider[] colliders
			= Physics.OverlapSphere(
			                        (_transform.position + new Vector3(0,0.5f,0)),
			                        radius ,
			                        ~ignoreLayers.value
			                        );
		
		// The layer mask is complemented, so the sphere finds every layer except those in
		// ignoreLayers. Bullet damage is SimpleBullet.harmDegree first, then 40 through paodanHarm
		// for the two named projectiles, otherwise 4.
		foreach (Collider col in colliders) {
			if(col.gameObject.tag == "bullet")
			{
				SimpleBullet simpleBullet = (SimpleBullet)col.gameObject.GetComponent(typeof(SimpleBullet));
				if(simpleBullet) enemyLife -= simpleBullet.harmDegree;
				else if(col.gameObject.name=="paodan(Clone)0"||
				        col.gameObject.name=="paodan(Clone)1") paodanHarm();
				else enemyLife -= 4 ;
				
				// Each bullet is removed right after it is counted, so it cannot count again on
				// the next frame.
				if(hitParticle)
					Instantiate (
					             hitParticle,col.gameObject.transform.position,col.gameObject.transform.rotation
					             );
				// bullet 销毁
				Spawner.Destroy(col.gameObject);
			}
			else if(col.gameObject.tag == "Player")
			{
				// addition effect
				if(bangSound) AudioSource.PlayClipAtPoint(bangSound,_transform.position,0.5f);
				if(zhuangParticle) Instantiate( zhuangParticle, _transform.position ,_transform.rotation);
				// playerHarm takes 40, so with the default life of 1 the enemy dies on the next
				// Update and skips this check from then on.
				playerHarm();
				// 激活玩家悲惨状态动画And声音
				PlayerCollision playerCol = col.GetComponent<PlayerCollision>();
				// This local hides the cached field, so only the touched collider's own
				// PlayerCollision is told.
				if(playerCol && !isHitPlayer) {
					isHitPlayer = true ;
					playerCol.harmFromEnemy();
				}
				
				
			}
            else if(col.gameObject.tag == "tankBox" )
                playerHarm();
			else {
			}
		}

//-------------------headIcon与摄像机Camera位置算法--------

	if(headIconInstance && Time.frameCount % 2 == 0)
	{
		// systerm: 1000 x 600   GUI: 2000 x 1200
		enemySPosition = mainCamera.WorldToScreenPoint(_transform.position);
		sqrScreenDistance=
			((new Vector2(enemySPosition.x-mainCamera.pixelWidth/2,enemySPosition.y-mainCamera.pixelHeight/2))).sqrMagnitude;           
		// Squared pixel distance from screen centre divided by 60000, capped at 12. For example,
		// 300 px gives band 1, a scale of 0.67 and an inset of 28.5 px.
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
		
		// The vertical-line case avoids using an infinite slope and only picks the top or bottom
		// edge.
		if(enemySPosition.x == mainCamera.pixelWidth/2){
			headRender.enabled = enemySPosition.y > mainCamera.pixelHeight+ headOffset || enemySPosition.y < 0- headOffset;
			if(enemySPosition.y > mainCamera.pixelHeight+ headOffset) 
			borderHeadY = mainCamera.pixelHeight-iconOffset;
			if(enemySPosition.y < 0- headOffset )  borderHeadY = 0+ iconOffset;
			borderHeadX = mainCamera.pixelWidth/2;
		}else{	
			// Steep lines put the icon on the top or bottom edge where the centre line meets it: X
			// = centre + half height / slope.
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
			          enemySPosition.x<0-	headOffset) {
				headRender.enabled = true;
				borderHeadX = 0 + iconOffset;
				borderHeadY = mainCamera.pixelHeight*0.5f - mainCamera.pixelWidth*0.5f*Krelative;
			}else{
				// Inside the screen margins the icon is hidden.
				headRender.enabled=false;
			}
		}
		
		// E. 数字小数点位浮动
		borderHeadX = Mathf.FloorToInt(borderHeadX);
		borderHeadY = Mathf.FloorToInt(borderHeadY);
		
		// The icon is placed 10 units past the GUI camera's near plane, so that camera draws it.
		headIconInstanceTr.position = GuiCamera.ScreenToWorldPoint
			(new Vector3(borderHeadX, borderHeadY,GuiCamera.nearClipPlane+10));
	}
    }

    // event
    public virtual System.Collections.IEnumerator TurnRushState()
    {
        //  定义追击的方向
        rushDistanceToPlayer = distanceToPlayer;
        // 固定在当初
        _transform.rotation = Quaternion.LookRotation(distanceToPlayer);
        isRushState = true ;
        tuiwei.time = 0.4f ;
        yield return new WaitForSeconds(rushTime);
        // After rushTime the run branch resumes steering toward the player until the next
        // four-second cycle.
        isRushState = false;
        tuiwei.time = 0 ;
    }
    public virtual void EnemyDie(){enemyIsDie=true;}
    /// <summary>
    /// Contact with the player or a tankBox costs 40.
    /// </summary>
    public virtual void playerHarm(){enemyLife -= 40;}
    public virtual void bulletHarm(int harmDeg){enemyLife -= harmDeg;}
    /// <summary>
    /// The two named projectiles cost the same 40 as contact.
    /// </summary>
    public virtual void paodanHarm(){enemyLife -= 40;}
}
