/*
 * Handles the player's pickups, damage, invulnerability, death, tank transformation and win
 * sequence. OnControllerColliderHit dispatches on the hit object's tag to weapon switching, tank
 * mode or healing, while enemy projectiles call harmFromEnemy or slowSpeed from outside. Update
 * reads the state those calls leave behind: playerLife starts the one-time death effects,
 * isGodMode and nextMode drive blinking and the end of invulnerability, isTankFlash tints the
 * tank, and isToTarget starts Win. Start must run first because it caches the gun, cannon,
 * animation and control components found by scene path.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]// PlayerCollision
/* 类，实现玩家命中爆炸特效与音效并判定游戏胜负 */
public  class PlayerCollision : MonoBehaviour
{
	// — 玩家控制命中相关

	// 获取当前对象
	private Transform tr;
	// 自动开火相关
	private AutoFire autoFireLeft;
	private AutoFire autoFireRight;
	// 组合武器相关
	private paodanLauncher paodanLau;

	private AnimationController animationCon;
	private Control ControlPlayer;
	// 玩家受击模式相关
	private float godTime;
	/// <summary>
	/// Deadline in Time.timeSinceLevelLoad, set by harmFromEnemy and RelifeChicken to end
	/// invulnerability and by the death branch of Update.
	/// </summary>
	private float nextMode = 0f;
	private bool isGodMode = false;
	// 玩家得分
	public int score = 0;

	/// <summary>
	/// Set true in Start and cleared on the first frame with playerLife at 0, so the death
	/// particle, sound and animation play once.
	/// </summary>
	public bool isBiaoxue;

	/// <summary>
	/// Nearest enemy offset in the XZ plane for auto-aim; it starts at length 0.6*waveHitRadius,
	/// the search radius, so only enemies inside that radius replace it.
	/// </summary>
	private Vector2 closestDistance;
	private float menuFly = 0f;

	// 被击中特效相关
	public GameObject chicken;
	public GameObject tank;

	public LayerMask ignoreLayers;
	public int playerLife;
	public Transform hitParticlePlayer; 
	public Transform dieParticlePlayer; 
	// 与吃包相关的特效
	public Transform eatWeaParticle; 
	public ParticleEmitter eatLifeParticle; 

	public bool isNoDie = false;
	public float waveHitRadius = 4f;
	// 音效
	public AudioClip hurtSound; 
	public AudioClip dieSound; 
	public AudioClip bagEatSound; 
	public AudioClip winSound; 
	public AudioClip tankSound; 
	public AudioClip enSound; 


	// 与目标相关
	public bool isToTarget;
	public bool isShowClear = false;
	public bool isShowWin = false;
	/// <summary>
	/// Set at the start of Win, so Update, which checks isToTarget every frame, starts that
	/// coroutine only once.
	/// </summary>
	private bool isWin = false;

	public GUISkin skin;
	// 服装变换，修改使用的贴图集
	public SkinnedMeshRenderer chickenRender;
	public Texture chTexture;
	public MeshRenderer tankRender;
	public Texture chtankTexture;
	private float tankFlashRate = 4f;
	private Color colorStart = Color.white;
	private Color colorEnd = Color.red;
	private float duration = 1f;
	private float lerp;
	public Transform shockWave;

	private bool isTankFlash = false;
	private bool isTankMode = false;
	public float flashFrameRate = 4f;
	private bool isSee = true;

	public int totalScore = 1;
	public int currentBlueNumber = 1;


	public virtual void Start()
	{
		if (chTexture!=null&&MenuControl.suitFlag==1)
			chickenRender.material.mainTexture = chTexture;
		if (chtankTexture!=null&&MenuControl.suitFlag==1)
			tankRender.material.mainTexture = chtankTexture;

		tr = transform; // Whatever object this is attached to
		autoFireLeft = GameObject.Find("/Player/chicken/leftGunCube").GetComponent(typeof(AutoFire)) as AutoFire;
		autoFireRight = GameObject.Find("/Player/chicken/rightGunCube").GetComponent(typeof(AutoFire)) as AutoFire;
		paodanLau = GameObject.Find("/Player/chicken/paodanCube").GetComponent(typeof(paodanLauncher)) as paodanLauncher;

		animationCon = GameObject.Find("Player").GetComponent(typeof(AnimationController))  as AnimationController;
		ControlPlayer = GameObject.Find("Player").GetComponent(typeof(Control)) as Control;

		eatLifeParticle.emit = false;
		// Makes colorEnd (1, 0.4, 0.4), the pale red the tank fades toward while flashing.
		colorEnd.g = 0.4f;
		colorEnd.b = 0.4f;
		this.godTime = 2f;
		this.nextMode = 0f;
		this.score = 0;
		menuFly = 0;
		this.isGodMode = false;
		this.isBiaoxue = true;
		closestDistance = new Vector2(0f, 0.6f*waveHitRadius);
		// Win sets timeScale to 0, so it is restored to normal speed here.
		Time.timeScale = 1.0f;
	}

	public virtual void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if(hit.gameObject.tag == "weaponItem")
		{
			Destroy(hit.gameObject);
			if(eatWeaParticle!=null)
				Instantiate(eatWeaParticle, tr.position, tr.rotation);  
			AudioSource.PlayClipAtPoint(bagEatSound, transform.position, 1.0f);
			weaponSelected(hit);
			animationCon.turnOnBulletAnima();
			

		}
		else if( hit.gameObject.tag == "paodanItem" )
		{
			Destroy(hit.gameObject);
			if(eatWeaParticle!=null)
				Instantiate(eatWeaParticle, tr.position, tr.rotation);  
			AudioSource.PlayClipAtPoint(bagEatSound, transform.position, 1.0f);
			// A cannon pickup switches both side guns off and the cannon on; weaponSelected does
			// the reverse.
			autoFireLeft.turnOffBullet();
			autoFireRight.turnOffBullet();
			paodanLau.turnOnPaodan();
			animationCon.turnOffBulletAnima();

		}
		else if( hit.gameObject.tag == "tankItem" )
		{
			Destroy(hit.gameObject);
			AudioSource.PlayClipAtPoint(bagEatSound, transform.position, 1.0f);
			// isTankMode is set before ChangeMode's first yield, so another tank pickup during
			// tank mode is destroyed without restarting it.
			if(isTankMode==false)
				StartCoroutine(ChangeMode());

		}
		else if(hit.gameObject.tag == "lifeItem")
		{
			// Healing applies only while the player is alive and below MenuControl.MaxLifeNum, so
			// one pickup raises life to at most that value; the item is destroyed either way.
			if(playerLife<MenuControl.MaxLifeNum&&playerLife>0)
				StartCoroutine(curePlayer());
			Destroy(hit.gameObject );
		}
	}

	public virtual void weaponSelected(ControllerColliderHit hitWeapon)
	{
		int weaponID = 0; // 本变量记录当前吃到的武器  0 pea     1bluered   2fire
		int energyNum = 0;
		// Matches both the prefab name and the "(Clone)" name Unity gives instantiated copies.
		if((hitWeapon.gameObject.name == "blueredBullet(Clone)") || (hitWeapon.gameObject.name == "blueredBullet"))
		{
			weaponID = 1;
			energyNum = 120;
		}
		else if((hitWeapon.gameObject.name == "fireBullet(Clone)") || (hitWeapon.gameObject.name == "fireBullet"))
		{
			weaponID = 2;
			energyNum = 60;
		}
		else if((hitWeapon.gameObject.name == "waveBullet(Clone)") || (hitWeapon.gameObject.name == "waveBullet"))
		{
			weaponID = 3;
			energyNum = 60;
		}
		else if((hitWeapon.gameObject.name == "greenBullet(Clone)") || (hitWeapon.gameObject.name == "greenBullet"))
		{
			weaponID = 4;
			energyNum = 60;
		}
		else if((hitWeapon.gameObject.name == "sandanBullet(Clone)") || (hitWeapon.gameObject.name == "sandanBullet"))
		{
			weaponID = 5;
			energyNum = 60;
		}
		else
		{
			weaponID = 0;
			// Any other name falls back to weapon 0 with this energy value.
			energyNum = 16777216;
		}
		autoFireLeft.changeWeapon(weaponID, energyNum);
		autoFireRight.changeWeapon(weaponID, energyNum);
		// Picking up a side-gun weapon always turns the cannon off.
		paodanLau.turnOffPaodan();
	}

	public virtual void harmPlayer()
	{
		if (playerLife > 0)
		{ 
			// isNoDie keeps the life count but still plays the hit particle and sound; at
			// playerLife 0 nothing happens, so life is not lowered below 0 here.
			if(isNoDie==false)
				playerLife--;
			Instantiate(hitParticlePlayer, transform.position+new Vector3(0,-0.4f,0),transform.rotation); 
			AudioSource.PlayClipAtPoint(hurtSound, transform.position,0.4f);
		}
	}

	// 当敌人子弹碰到玩家对象后执行，改变玩家对象的无敌状态
	public virtual void harmFromEnemy()
	{ 
		// Hits are ignored during invulnerability and tank mode. After a hit the player is
		// invulnerable for godTime (2 s) and moves at 2.5 or 3.5 depending on the suit; Update
		// ends this and sets speed 1.75 once Time.timeSinceLevelLoad passes nextMode.
		if(isGodMode==false && isTankMode==false)
		{
			harmPlayer();
			isGodMode = true;
			chickenRender.material.color = new Color(1,1,1,1);
			// 依据不同的服装模式设置不同的速度参数
			if(MenuControl.suitFlag==1) // 普通状态
				ControlPlayer.SetPlayerSpeed(2.5f);
			else
				ControlPlayer.SetPlayerSpeed(3.5f);

			// 设置无敌状态结束的时间参数
			nextMode = Time.timeSinceLevelLoad+godTime;

		}
	}
	//  游戏复活模式
	public virtual void RelifeChicken()
	{
		playerLife = 3;
		if(isGodMode==false && isTankMode==false)
		{
			isGodMode = true;
			chickenRender.material.color = new Color(1,1,1,1);
			// 依据不同的服装模式设置不同的速度参数
			if(MenuControl.suitFlag==1) // 普通状态
				ControlPlayer.SetPlayerSpeed(2.5f);
			else
				ControlPlayer.SetPlayerSpeed(3.5f);

			// 设置无敌状态结束的时间参数
			nextMode = Time.timeSinceLevelLoad+godTime;
		}
		animationCon.playRelifeAnimation();
		ControlPlayer.OnableButton();
	}
	// 玩家碰到包要吃后，执行此代码，玩家生命值不加多
	public virtual IEnumerator curePlayer()
	{
		AudioSource.PlayClipAtPoint(bagEatSound, transform.position, 1.0f);
		if(eatLifeParticle!=null)
			eatLifeParticle.emit = true;
		// The 0.8 s wait only times the particle emission; the life point is added at once.
		playerLife++;
		yield return new WaitForSeconds(0.8f);  
		if(eatLifeParticle!=null)
			eatLifeParticle.emit = false;

	}

	public virtual void addScore(int scoreAdd)
	{
		score+=scoreAdd;
	}

	public virtual int GetCurrentScore()
	{
		return score;
	}

	public virtual IEnumerator Win()
	{
		
		isWin = true;
		// WaitForSeconds runs on scaled time, so freezing time has to come last; the win sound
		// plays until 0.3 s before its end, then buttons are disabled, the sound stopped and
		// isShowWin raised.
		yield return new WaitForSeconds(1); 
		isShowClear = true; 
		audio.clip = winSound;  
		audio.Play();
		yield return new WaitForSeconds(audio.clip.length-0.3f); 
		ControlPlayer.DisableButton();
		audio.Stop();    
		Time.timeScale = 0.0f;
		isShowWin = true;
	}

	// 播放音效
	public virtual void PlaySound()
	{
		audio.Play();
	}
	public virtual void DisableSound()
	{
		audio.Stop();
	}

	public virtual void Update()
	{
		
		// The death and life branches exclude each other, so blinking, tank tint, auto-aim and the
		// win check run only while playerLife is not 0.
		if(playerLife==0 ) // 玩家生命为0时，调用死亡方法，执行一次
		{
			if(isBiaoxue==true)
			{
				isBiaoxue = false;   // 控制一次人的九次特效
				Instantiate(dieParticlePlayer, transform.position+new Vector3(0,-0.4f,0),transform.rotation); 
				AudioSource.PlayClipAtPoint(dieSound, transform.position,0.8f);


				animationCon.playDieAnimation();
				ControlPlayer.DisableButton();
				nextMode = Time.timeSinceLevelLoad + 2*godTime;
			}
		}
		else // 如果玩家的生命大于0
		{
			// 判断玩家对象是否处于无敌状态
			if(isGodMode==true)
			{

				// With flashFrameRate 4 the renderer toggles on frames 0, 4, 8 and so on, so it is
				// visible four frames and hidden four.
				if(Time.frameCount%flashFrameRate==0) // 每数帧闪烁
				{
					isSee = !isSee;
					if(chickenRender!=null)
						chickenRender.enabled = isSee;
				}
                
                
				// 判断减速状态结束时间
				if(nextMode<Time.timeSinceLevelLoad)
				{ 
					isGodMode = false;
					chickenRender.enabled = true;
					ControlPlayer.SetPlayerSpeed(1.75f);
				}
			}

			if(isTankFlash==true)
			{
				// PingPong of 4*t over duration 1 runs from 0 to 1 and back every 0.5 s; at t =
				// 0.125 s lerp is 0.5, halfway between white and colorEnd.
				lerp = Mathf.PingPong(tankFlashRate*Time.timeSinceLevelLoad, duration) / duration;
				tankRender.material.color = Color.Lerp(colorStart, colorEnd, lerp);
			}


            
			// Auto-aim runs only on every 8th frame.
			if(MapSelect.isAutoAim==true&&Time.frameCount%8==0)
            
			{
				// 判定对象周围的敌人，设置最近的敌人向量
				Collider[] hitColliders = Physics.OverlapSphere (tr.position, 0.6f*waveHitRadius,~ignoreLayers.value);
				Vector2 offset;
				for (int i = 0; i < hitColliders.Length; i++) 
				{
					if(hitColliders[i].gameObject.tag == "enemys") // 挑选出所有敌人
					{
						offset = new Vector2(tr.position.x - hitColliders[i].gameObject.transform.position.x ,
						               tr.position.z - hitColliders[i].gameObject.transform.position.z);
						if(offset.sqrMagnitude <= closestDistance.sqrMagnitude)
							closestDistance = offset;
					}
				}
				// The threshold is the starting length squared, 0.36*r². With waveHitRadius 4 that
				// is 5.76; an enemy at offset (1, 1) has 2, replaces the start value and gives
				// true, while no enemy leaves 5.76 and gives false.
				if(closestDistance.sqrMagnitude < 0.36f*waveHitRadius*waveHitRadius)
					ControlPlayer.closestEnemy(closestDistance, true);
				else
                                   ControlPlayer.closestEnemy(closestDistance, false); // 最近的敌人
             
				// The reset points the other way but has the same length, so the next search
				// starts from the same threshold.
				closestDistance = new Vector2(0f, -0.6f*waveHitRadius);
			}

			// 判定此场景是否是最终场景
			if(isToTarget==true&&playerLife>0 && isWin==false)
            
			{
				StartCoroutine(Win());   
			}
		}
	}

	public virtual IEnumerator slowSpeed()
	{
		ControlPlayer.SetPlayerSpeed(0.8f);
		chickenRender.material.color = new Color(0.5f,0.8f,1,1);

		yield return new WaitForSeconds(3); 
		// While invulnerable, its end in Update sets speed 1.75 itself, so this resets speed only
		// when not invulnerable; the tint is always cleared.
		if(isGodMode==false)   
			ControlPlayer.SetPlayerSpeed(1.75f);
		chickenRender.material.color = new Color(1,1,1,1);
	}

	public virtual IEnumerator ChangeMode()
	{
		chicken.SetActiveRecursively(false);
		tank.SetActiveRecursively(true);

		audio.clip = tankSound; 
		audio.volume = 1f; // 设置音量
		audio.Play();
		isTankMode = true;
		// Tank mode lasts 11 s, then 3 s of warning sound and red flashing; harm is blocked for
		// all 14 s.
		yield return new WaitForSeconds(11);  // 坦克模式时间
		audio.clip = enSound; 
		audio.volume = 0.8f; // 设置音量
		audio.Play();
		isTankFlash = true;
		yield return new WaitForSeconds(3); 
		isTankFlash = false;
		isTankMode = false;
		// Clears any tint left mid-flash before the tank is hidden.
		tankRender.material.color = colorStart;
		if(shockWave!=null)
			Instantiate(shockWave, tr.position, tr.rotation);
		tank.SetActiveRecursively(false);     // 坦克关闭
		chicken.SetActiveRecursively(true);   // 恢复玩家形象
		paodanLau.PaoToFire();
		autoFireLeft.BackToChicken();
		autoFireRight.BackToChicken();
		print("ChangeMode()");

	}

}
