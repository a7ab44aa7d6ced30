/*
 * Spawns enemies at a timed rate from a set of spawn points. Start uses MapSelect.currentRank to
 * pick a rank's rate table and kind probabilities. Each time nextPawnTime passes while the blue
 * count is under maxBlueEnemy, Update picks a spawn point different from the last one. In
 * adventure mode it then adjusts the rate with ChangePawnRate; otherwise it uses ChangeProRate.
 * Outside cooldown it rolls a kind and instantiates it. ChangeEnemyKind adds per-kind amounts to
 * playerCol.totalScore and currentBlueNumber, and those totals drive stage and wave progression in
 * both modes. The coroutines set GUIControler flags after a delay.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class enemyPawner : MonoBehaviour 
{
	#region 产生点定义
	/// <summary>
	/// ChoicePwanPoint indexes entries 0 to 4.
	/// </summary>
	public Transform[] pawnPoint;
	#endregion
	
	#region 敌人种类&个数定义
	/// <summary>
	/// This is indexed by currentEnemyID, which ranges from 0 to 8.
	/// </summary>
	public Transform[] enemyKind;
	public int maxBlueEnemy;
	public int targetScore;
	#endregion
	
	#region 产生率定义
	private float pawnRate;
	private float nextPawnTime;
	private Transform currentPawnPoint;

	private int totalRedEnemy;
	
	#endregion
	
	#region 每波产生数定义
	private int onceNumber;
	private int lastPawnNumber;
	private int currentEnemyID;
	private int lastEnemyID;
	#endregion
	#region 死亡奖励&警报判断
	private bool isTowerActive;
	#endregion
	#region 脚本控制定义
	private PlayerCollision playerCol;
	private TowerLauncher towerLau;
	private EZGUIControler GUIControler;
	#endregion
	#region 调试类变量定义
	private bool isShowDebug = true;
	#endregion
	#region 冷却计时定义
	private bool isCoolDown;
	private bool switchCoolDown = true;
	private float coolTimeStart;
	#endregion
	#region 概率定义
	private float rNum = 0.1f;
	#endregion
	#region 波频率三种及变量定义
	private float[] pawnFa;
	#endregion
	
	#region 敌人种类概率及变量定义
	private float[] pawnFactorA;
	private float[] pawnFactorB;
	private float[] pawnFactorC;
	private float[] pawnFactorD;
	private float[] pawnFactorE;
	private float[] pawnFactorF;
	private float[] pawnFactorG;
	private float[] pawnFactorH;
	private float[] pawnFactorI;

	
	private float[] pro;
	private float[] proA;
	private float[] proB;
	private float[] proC;
	private float[] proD;
	private float[] proE;
	private float[] proF;
	private float[] proG;
	private float[] proH;
	private float[] proI;
	private float[] proX;
	private float[] proO;
	
	private float[] pawnRateThree;
	private int rateNum;
	public float rateDown = 0.1f;
	#endregion
	#region 积分波促进变量
	private int waveScore;
	private int waveScoreDif = 15;
	public int difFactor = 25;
	private int proNum = 1;
	#endregion

	#region 天梯数据
	private float[] bestRankTime;
	private int[] rankBasicGold;
	#endregion
	// Use this for initialization
	public virtual void  Start (){
		nextPawnTime = 0;
		
		pawnRate = 0.9f;
		// This overwrites any Inspector value for maxBlueEnemy.
		maxBlueEnemy = 24;
		onceNumber = 3;
		currentEnemyID = 0;
		isTowerActive = false;

		playerCol = GameObject.FindWithTag("Player").GetComponent(typeof(PlayerCollision)) as PlayerCollision;
		towerLau = GameObject.Find("Towers").GetComponent(typeof(TowerLauncher)) as TowerLauncher;
		GUIControler = GameObject.Find("/PanelController/EZguiController").GetComponent(typeof(EZGUIControler)) as EZGUIControler;
		
		// Entries 0 to 2 are spawn intervals in seconds, and entries 3 to 5 are totalScore limits
		// for those intervals. For example, rank 1 spawns every 3 s up to 5 points, every 2 s up
		// to 25 and every 1 s up to 45, then stops.
		pawnFactorA = new float[]{3f,2f,1f,5f,25f,45f};
		pawnFactorB = new float[]{2f,1.5f,0.8f,10f,30f,50f};
		pawnFactorC = new float[]{1.8f,1.2f,0.7f,10f,50f,80f};
		pawnFactorD = new float[]{2f,1f,0.6f,15f,50f,90f};
		pawnFactorE = new float[]{1.8f,1f,0.7f,20f,60f,90f};
		pawnFactorF = new float[]{1.5f,0.8f,0.5f,20f,80f,110f};
		pawnFactorG = new float[]{2f,1f,0.6f,30f,80f,160f};
		pawnFactorH = new float[]{1.5f,0.9f,0.5f,30f,120f,200f};
		pawnFactorI = new float[]{1f,0.6f,0.4f,50f,140f,300f};

		// Each array gives the chance of kinds 0 to 8 and sums to 1. ChangeEnemyKind walks these
		// values cumulatively.
		proA = new float[]{0.8f,0,0,0.2f,0,0,0,0,0};
		proB = new float[]{0.7f,0.2f,0.1f,0,0,0,0,0,0};
		proC = new float[]{0.6f,0.2f,0.1f,0,0.1f,0,0,0,0};
		proD = new float[]{0.7f,0.2f,0,0.1f,0,0,0,0,0};
		proE = new float[]{0.5f,0.3f,0.1f,0.1f,0,0,0,0,0};
		proF = new float[]{0.55f,0.2f,0.05f,0.15f,0,0,0,0,0.05f};
		proG = new float[]{0.2f,0.4f,0.1f,0.1f,0.05f,0.1f,0,0,0.05f};
		proH = new float[]{0.3f,0.2f,0.1f,0.1f,0.1f,0.1f,0.02f,0,0.08f};
		proI = new float[]{0.2f,0.2f,0.1f,0.1f,0.1f,0.1f,0,0.1f,0.1f};
		proX = new float[]{0.1f,0.1f,0.1f,0.1f,0.1f,0.15f,0.15f,0.1f,0.1f};
		proO = new float[]{1,0,0,0,0,0,0,0,0};

		// ChangeProRate cycles through these three intervals with rateNum. After each use, the
		// entry drops by rateDown while it is above 0.2.
		pawnRateThree = new float[]{1.5f,1.0f,0.6f};

		bestRankTime = new float[]{75,70,88,90,85,95,89,85,100};
		// currentRank is used as a 1-based index, and valid values run from 1 to 9. The switch
		// below has no default, so any other rank leaves pro and pawnFa unset.
		GUIControler.thisBestTime = bestRankTime[MapSelect.currentRank-1];

		rankBasicGold = new int[]{50,80,100,150,180,250,350,400,600};
		GUIControler.thisBasicGold = rankBasicGold[MapSelect.currentRank-1];
		switch (MapSelect.currentRank)
		{
		case 1:
		pro = proA;
		pawnFa = pawnFactorA;
		break;
		case 2:
		pro = proB;
		pawnFa = pawnFactorB;
		break;
		case 3:
		pro = proC;
		pawnFa = pawnFactorC;
		break;
		case 4:
		pro = proD;
		pawnFa = pawnFactorD;
		break;
		case 5:
		pro = proE;
		pawnFa = pawnFactorE;
		break;
		case 6:
		pro = proF;
		pawnFa = pawnFactorF;
		break;
		case 7:
		pro = proG;
		pawnFa = pawnFactorG;
		break;
		case 8:
		pro = proH;
		pawnFa = pawnFactorH;
		break;
		case 9:
		pro = proI;
		pawnFa = pawnFactorI;	
		break;
		}
	}	

	public virtual void ChangeProRate()
	{
		// waveScore starts at 0, so the first call starts wave 1. The thresholds then go 15, 55,
		// 120, because waveScoreDif grows by difFactor each time (15, 40, 65…).
		if (playerCol.totalScore >= waveScore)
		{
			Debug.Log("waveScore  " + waveScore);
			GUIControler.thisWave += 1;
			waveScore += waveScoreDif;
			waveScoreDif += difFactor;

			// The interval is taken before its entry is lowered.
			pawnRate = pawnRateThree[rateNum];
			Debug.Log("pawnRate  " + pawnRate);

			if (pawnRateThree[rateNum] > 0.2f)
			pawnRateThree[rateNum] = pawnRateThree[rateNum]  - rateDown ;
			rateNum += 1;
			// After the increment, rateNum 1 announces a wave only after 90 s, rateNum 2 always
			// announces one, and 3 wraps to 0 with a huge wave. Each announcement starts a 5 s
			// cooldown with no spawns.
			if ((rateNum == 1)&&(Time.timeSinceLevelLoad > 90))
			{
				coolTimeStart = Time.timeSinceLevelLoad + 5f;
				StartCoroutine(SetWave());
			}
			if (rateNum == 2)
			{
				coolTimeStart = Time.timeSinceLevelLoad + 5f;
				StartCoroutine(SetWave());	
			}

			if (rateNum > 2)
			{
				rateNum = 0;
				coolTimeStart = Time.timeSinceLevelLoad + 5f;
				StartCoroutine(SetHugeWave());
			}

			// The table order runs A, E, F, G, H, I, G, H, X, and then proNum goes back to 7, so
			// G, H and X repeat. Step 7 also activates the towers and adds 70 to totalScore.
			switch(proNum)
			{
				case 1:
				pro = proA;
				proNum += 1;
				break;
				case 2:
				pro = proE;
				proNum += 1;
				break;
				case 3:
				pro = proF;
				proNum += 1;
				break;
				case 4:
				pro = proG;
				proNum += 1;
				break;
				case 5:
				pro = proH;
				proNum += 1;
				break;
				case 6:
				pro = proI;
				proNum += 1;
				break;
				case 7:
				pro = proG;
				proNum += 1;
					towerLau.setTowerActive(75,50);
							playerCol.totalScore += 70;
				break;
				case 8:
				pro = proH;
				proNum += 1;
				break;
				case 9:
				pro = proX;
				proNum = 7;
				break;
			}



		}
		// Cooldown is recomputed on every call from coolTimeStart.
		if (Time.timeSinceLevelLoad > coolTimeStart)
		isCoolDown = false;
		else isCoolDown = true;

	}
	
	// Update is called once per frame
	public virtual void  Update (){
		// nextPawnTime advances from its own previous value, so timing stays steady and does not
		// drift with frame time.
		if (Time.timeSinceLevelLoad > nextPawnTime)
		{
			if (playerCol.currentBlueNumber < maxBlueEnemy )
			{
				//选择产生点
				ChoicePwanPoint();
				//改变产生种类和频率
				if (MenuControl.isAdventure)
				{
					ChangePawnRate();
					if (isCoolDown == false)
					ChangeEnemyKind();
				
				}
				else
				{
					ChangeProRate();
					if (isCoolDown == false)
					ChangeEnemyKind();
				}
				// During cooldown nothing spawns, but nextPawnTime still advances, so that slot is
				// lost.
				if (isCoolDown == false)
				Instantiate(enemyKind[currentEnemyID],currentPawnPoint.position,currentPawnPoint.rotation);
				nextPawnTime += pawnRate;
			}
			// While the blue cap holds, the schedule waits at the clock, so freed places do not
			// bring a burst of catch-up spawns.
			else nextPawnTime = Time.timeSinceLevelLoad;
		}
		
		// In adventure mode, this marks the target as reached once score exceeds the last
		// threshold and equals totalScore.
		if ((playerCol.score >= (pawnFa[5] + 1))&&(playerCol.score == playerCol.totalScore)&&(playerCol.isToTarget == false)&&(MenuControl.isAdventure))
		playerCol.isToTarget = true;
		
	}
	public virtual void ChoicePwanPoint()
	{
		int currentPawnNumber;
		// Float Random.Range includes 5, so %5 folds 5 into 0. The loop repeats until the index
		// differs from the last one. lastPawnNumber starts at 0, so the first spawn never uses
		// point 0.
		while (true)
		{
			currentPawnNumber = Mathf.FloorToInt(Random.Range(0f,5.0f))%5;
			if (lastPawnNumber != currentPawnNumber)
			{	
				break;
			}	
		}
		lastPawnNumber = currentPawnNumber;
		currentPawnPoint = pawnPoint[currentPawnNumber];
	}
	
	public virtual void ChangePawnRate()
	{
		// The limits in pawnFa[3..5] split play into three stages. Past the last limit, the rate
		// becomes 100 s and every roll gives kind 0.
		if (playerCol.totalScore <= pawnFa[3])
		{
			pawnRate = pawnFa[0];
			if (isShowDebug)
			{
				Debug.Log("pawnRate      " +  pawnRate);
				isShowDebug = false;
			}
		}
		else if ((playerCol.totalScore > pawnFa[3])&&(playerCol.totalScore <= pawnFa[4]))
		{
			pawnRate = pawnFa[1];
			if (!isShowDebug)
			{
				Debug.Log("pawnRate      " + pawnRate);
				isShowDebug = true;
			}
		}
		else if ((playerCol.totalScore > pawnFa[4])&&(playerCol.totalScore <= (pawnFa[5])))
		{
			// switchCoolDown makes the 7 s pause happen only once, when the final stage begins.
			if (switchCoolDown)
			{
			coolTimeStart = Time.timeSinceLevelLoad + 7f;
			switchCoolDown = false;
			}
			pawnRate = pawnFa[2];
			// On rank 9 only, the towers activate once and 70 points are added.
			if ((MapSelect.currentRank == 9)&&(!isTowerActive))
			{
				towerLau.setTowerActive(100,1000f);
				isTowerActive = true;
				playerCol.totalScore += 70;
			}
			Debug.Log(playerCol.totalScore);
			// isShowDebug is false after stage 1 and true after stage 2. The first frame of stage
			// 3 therefore sees true once, logs, and starts SetFinalWave a single time.
			if (isShowDebug)
			{
				Debug.Log("pawnRate      " + pawnRate);
				isShowDebug = false;
				StartCoroutine(SetFinalWave());
			}
		}
		else
		{
			pawnRate = 100;
			pro = proO;
		}
		if (Time.timeSinceLevelLoad > coolTimeStart)
			isCoolDown = false;
		else isCoolDown = true;
	}
	
	public virtual IEnumerator SetFinalWave()
	{
		yield return new WaitForSeconds(8);
		GUIControler.isFinalActive = true;
	}
	public virtual IEnumerator SetWave()
	{
		yield return new WaitForSeconds(7);
		GUIControler.isWaveActive = true;
	}
	public virtual IEnumerator SetHugeWave()
	{
		yield return new WaitForSeconds(7);
		GUIControler.isHugeActive = true;
	}
	
	public virtual void ChangeEnemyKind()
	{
		// rNum takes hundredths from 0 to 1, and each kind's probability is added to a running
		// sum. For example, with proB, rNum 0.75 is above 0.7 and at most 0.9, so it gives kind 1.
		// Kind 8 in adventure mode is used only past pawnFa[4] with fewer than 3 reds; otherwise
		// it becomes 1. If no sum covers rNum, kind 0 is used.
		rNum = Mathf.FloorToInt(Random.value * 100)  * 0.01f;
		if (rNum <= pro[0])
		currentEnemyID = 0;
		else if ((rNum > pro[0]) && (rNum <= (pro[0] + pro[1])))
		currentEnemyID = 1;
		else if ((rNum > (pro[0] + pro[1])) && (rNum <= (pro[0] + pro[1] + pro[2])))
		currentEnemyID = 2;
		else if ((rNum > (pro[0] + pro[1] + pro[2])) && (rNum <= (pro[0] + pro[1] + pro[2] + pro[3])))
		currentEnemyID = 3;
		else if ((rNum > (pro[0] + pro[1] + pro[2] + pro[3])) && (rNum <= (pro[0] + pro[1] + pro[2] + pro[3] + pro[4])))
		currentEnemyID = 4;
		else if ((rNum > (pro[0] + pro[1] + pro[2] + pro[3] + pro[4])) && (rNum <= (pro[0] + pro[1] + pro[2] + pro[3] + pro[4] + pro[5])))
		currentEnemyID = 5;
		else if ((rNum > (pro[0] + pro[1] + pro[2] + pro[3] + pro[4] + pro[5])) && (rNum <= (pro[0] + pro[1] + pro[2] + pro[3] + pro[4] + pro[5] + pro[6])))
		currentEnemyID = 6;
		else if ((rNum > (pro[0] + pro[1] + pro[2] + pro[3] + pro[4] + pro[5] + pro[6])) && (rNum <= (pro[0] + pro[1] + pro[2] + pro[3] + pro[4] + pro[5] + pro[6] + pro[7])))
		currentEnemyID = 7;
		else if ((rNum > (pro[0] + pro[1] + pro[2] + pro[3] + pro[4] + pro[5] + pro[6] + pro[7])) && (rNum <= (pro[0] + pro[1] + pro[2] + pro[3] + pro[4] + pro[5] + pro[6] + pro[7] + pro[8])))
		if(MenuControl.isAdventure)
		if ((playerCol.totalScore >pawnFa[4])&&(totalRedEnemy<3))
		currentEnemyID = 8;
		else currentEnemyID = 1;
		else
		currentEnemyID = 8;
		else currentEnemyID = 0;
		
		// Rolling the same kind twice in a row turns it into kind 0.
		if (currentEnemyID == lastEnemyID)
		currentEnemyID = 0;
		
		// Each kind adds its own amounts to the blue count, which feeds the maxBlueEnemy cap, and
		// to totalScore, which drives stages and waves. This happens at roll time, before the
		// enemy is instantiated.
		switch (currentEnemyID) 
		{
			case 0:
				//The enemy kind is Blue enemy.
				playerCol.currentBlueNumber += 1;
				playerCol.totalScore += 1;
				break;
				
			case 1:
				//The enemy kind is Green enemy.
				playerCol.currentBlueNumber += 3;
				playerCol.totalScore += 3;
				break;
				
			case 2:
				//The enemy kind is Blue enemy.
				playerCol.totalScore += 5;
				break;
				
			case 3:
				//The enemy kind is Yellow enemy.
				playerCol.totalScore += 5;
				break;
				
			case 4:
				//The enemy kind is Orange enemy.
				playerCol.currentBlueNumber += 5;
				playerCol.totalScore += 5;
				break;
				
			case 5:
				//The enemy kind is Slown enemy.
				playerCol.currentBlueNumber += 3;
				playerCol.totalScore += 8;
				break;
				
			case 6:
				//The enemy kind is greON enemy.
				playerCol.currentBlueNumber += 3;
				playerCol.totalScore += 8;
				break;
				
			case 7:
				//The enemy kind is PurpleON enemy.
				playerCol.currentBlueNumber += 7;
				playerCol.totalScore += 7;
				break;
				
			case 8:
				//The enemy kind is Red enemy.
				playerCol.totalScore += 20;
				totalRedEnemy ++;
				break;
		}
		// The value stored here is the one after the repeat rule, so a forced 0 becomes the new
		// last kind.
		lastEnemyID = currentEnemyID;
	}
}//enemypawner
