/*
 * Spawns enemies at timed intervals for a level, choosing a spawn point and an enemy kind by
 * weighted chance. Each Update that is due and under the blue cap picks a point and lets one of
 * two pacing routines adjust the interval, weight table and cool-down. In adventure mode those are
 * score bands from the rank's factor table; otherwise they are score-driven waves. It then
 * instantiates the chosen kind. Each spawn charges the kind's value to the shared PlayerCollision
 * counters, which in turn drive the pacing, and Start must run first to resolve the collaborating
 * components and the rank tables.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class enemyPawner0 : MonoBehaviour
{
	public Transform[] pawnPoint;	
	public Transform[] enemyKind;
	
	float pawnRate;
	float nextPawnTime;	
	public int maxBlueEnemy;
	
	Transform currentPawnPoint;
	int totalRedEnemy;
	int onceNumber;
	int lastPawnNumber;
	int currentEnemyID;
	int lastEnemyID;
	bool isTowerActive;
	
	PlayerCollision playerCol;
	TowerLauncher towerLau;
	EZGUIControler GUIControler;
	
	bool isShowDebug = true;
	bool isCoolDown;
	bool switchCoolDown = true;
	float coolTimeStart;
	
	public int targetScore;
	
	float rNum = 0.1f;
	
	/// <summary>
	/// Per-rank pacing table: entries 0 to 2 are spawn intervals in seconds, and entries 3 to 5 are
	/// the totalScore thresholds that end each band, as read by ChangePawnRate.
	/// </summary>
	float[] pawnFa;
    float[] pawnFactorA = new float[] {3, 2.0f , 1.0f, 5, 25, 50};
	float[] pawnFactorB = new float[] {2 , 1.5f , 0.8f, 10, 30, 60};
	float[] pawnFactorC = {1.8f , 1.2f , 0.7f, 10, 50, 80};
	float[] pawnFactorD = new float[] {2 , 1   , 0.6f, 15, 50, 90};
	float[] pawnFactorE = {1.8f , 1   , 0.7f, 20, 80, 120};
	float[] pawnFactorF = {1.5f , 0.8f, 0.5f, 20, 100, 140};
	float[] pawnFactorG = {2.0f , 1   , 0.6f, 30, 120, 220};
	float[] pawnFactorH = {1.5f , 0.9f, 0.5f, 30, 150, 300};
	float[] pawnFactorI = {1.0f , 0.6f, 0.4f, 50, 200, 420};
	
	/// <summary>
	/// Weight tables with one entry per enemyKind index 0 to 8, read cumulatively by
	/// ChangeEnemyKind; proO allows kind 0 only.
	/// </summary>
	float[] pro;
	float[] proA = {0.7f, 0.1f, 0.2f , 0, 0, 0, 0, 0, 0};	
	float[] proB = {0.7f, 0.2f, 0   , 0.1f, 0 , 0, 0, 0, 0};
	float[] proC = {0.6f, 0.2f, 0.1f, 0   , 0.1f, 0, 0, 0, 0};
	float[] proD = {0.55f, 0.3f, 0.05f, 0.1f, 0 , 0, 0, 0, 0};
	float[] proE = {0.5f , 0.3f, 0.1f , 0.1f, 0 , 0, 0, 0, 0};
	float[] proF = {0.5f, 0.2f, 0.1f, 0.1f, 0 , 0, 0, 0, 0.1f};
	float[] proG = {0.2f, 0.25f, 0.1f, 0.1f, 0.1f, 0.1f, 0 , 0, 0.15f};
	float[] proH = {0.2f, 0.2f, 0.1f, 0.1f, 0.1f, 0.1f, 0.02f , 0 , 0.18f};
	float[] proI = {0.2f, 0.2f, 0.1f, 0.1f, 0.1f, 0.1f, 0 , 0.1f , 0.1f};
	float[] proX = {0.2f, 0.1f, 0.1f, 0.1f, 0.1f, 0.15f, 0.15f , 0.1f , 0};
	float[] proO = {1   , 0   , 0   , 0   , 0   , 0   , 0   , 0   , 0};
	
	/// <summary>
	/// Intervals for the three waves of each endless-mode cycle; after use, ChangeProRate lowers an
	/// entry by rateDown while it is above 0.2, so the second cycle uses 1.5, 1.1 and 0.7.
	/// </summary>
	float[] pawnRateThree = new float[] {
		1.6f,	
		1.2f,
		0.8f
	};
	
	int rateNum;
	public float rateDown = 0.1f;
	
	/// <summary>
	/// Endless mode: the totalScore that opens the next wave; waveScoreDif is the gap to the one
	/// after, and that gap itself grows by difFactor.
	/// </summary>
	int waveScore;
	int waveScoreDif = 15;
	public int difFactor = 25;
	
	int proNum = 1;
	float[] bestRankTime = new float[] {75,70,88
		,90,85,95,89,85,100};
	int[] rankBasicGold = new int[]{80
		,100,150,200,250,300,450,650,900};
	
	/// <summary>
	/// Endless-mode pacing. Because waveScore starts at 0, the first call always opens a wave. With
	/// the default difFactor of 25, thresholds run 0, 15, 55, 120, since the gaps grow 15, 40, 65.
	/// rateNum walks the three pawnRateThree entries; after the third it wraps to 0 and a huge wave
	/// is announced. Each wave sets a 5 s cool-down, except the first of a cycle when fewer than 90
	/// s have passed since load.
	/// </summary>
	public virtual void ChangeProRate(){
		if(playerCol.totalScore >= waveScore){
			Debug.Log("waveScore  "+waveScore);
			GUIControler.thisWave++;
			waveScore+=waveScoreDif;
			waveScoreDif+=difFactor;
			
			pawnRate = pawnRateThree[rateNum];
			Debug.Log("pawnRate  "+pawnRate);
			if(pawnRateThree[rateNum]>0.2f)
			 pawnRateThree[rateNum]-=rateDown;
			rateNum++;
			
			if(rateNum==1){
				if(Time.timeSinceLevelLoad>90){
				coolTimeStart = Time.timeSinceLevelLoad+5;
				StartCoroutine(SetWave());}
			}
			else if(rateNum==2){
				coolTimeStart = Time.timeSinceLevelLoad+5;
				StartCoroutine(SetWave());
			}	
			else if(rateNum>2){
				rateNum=0;
				coolTimeStart = Time.timeSinceLevelLoad+5;
				StartCoroutine(SetHugeWave());
			}
			
			// proNum steps through tables 1 to 12 once, then loops over 7 to 12 (G, H, X, G, I,
			// X). Case 9 is reached on every loop, and each time it also activates the towers and
			// adds 70 to totalScore.
			switch(proNum){
			case 1:
				pro = proA;
				proNum++;
			break;
			case 2:
				pro = proB;
				proNum++;
			break;
			case 3:
				pro = proC;
				proNum++;
			break;
			case 4:
				pro = proE;
				proNum++;
			break;
			case 5:
				pro = proF;
				proNum++;
			break;
			case 6:
				pro = proI;
				proNum++;
			break;
			case 7:
				pro = proG;
				proNum++;
			break;
			case 8:
				pro = proH;
				proNum++;
			break;
			case 9:
				pro = proX;
				proNum++;
				towerLau.setTowerActive(75,50);
				playerCol.totalScore+=70;
			break;
			case 10:
				pro = proG;
				proNum++;
			break;
			case 11:
				pro = proI;
				proNum++;
			break;
			case 12:
				pro = proX;
				proNum=7;
			break;
			}
		}
		
		
		// Nothing spawns until the clock passes coolTimeStart; Update still advances nextPawnTime
		// during this time.
		if(Time.timeSinceLevelLoad>coolTimeStart)
			isCoolDown = false;
		else
			isCoolDown = true;
	}	
	
	// Use this for initialization
	public virtual void Start ()
	{
		nextPawnTime = 0;		
		pawnRate = 0.9f;
		maxBlueEnemy = 24;
		onceNumber = 3;
		
		currentEnemyID = 0;
		isTowerActive = false;
		
		// These lookups need a Player-tagged object and the named Towers and EZguiController
		// objects in the scene.
		playerCol = (PlayerCollision)(GameObject.FindWithTag("Player").GetComponent(typeof(PlayerCollision)));	
		towerLau = (TowerLauncher)(GameObject.Find("Towers").GetComponent(typeof(TowerLauncher)));	
		GUIControler = (EZGUIControler)(GameObject.Find("/PanelController/EZguiController").GetComponent(typeof(EZGUIControler)));	
		
		
		
		
		// The tables cover ranks 1 to 9. In endless mode, the first ChangeProRate call replaces
		// pro with proA and pawnRate with 1.6.
		switch(MapSelect.currentRank){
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

			GUIControler.thisBestTime = bestRankTime[MapSelect.currentRank-1];
			GUIControler.thisBasicGold = rankBasicGold[MapSelect.currentRank-1];
	}
	
	public virtual void Update ()
	{	
		// nextPawnTime grows by pawnRate from zero rather than from now; while the blue cap holds
		// it waits at the clock, so freed places do not bring a burst of catch-up spawns.
		if( Time.timeSinceLevelLoad > nextPawnTime && playerCol.currentBlueNumber < maxBlueEnemy){
			ChoicePwanPoint();
			
			if(MenuControl.isAdventure){
			ChangePawnRate();
			if(!isCoolDown)ChangeEnemyKind();
			}
			else{
			ChangeProRate();
			if(!isCoolDown)ChangeEnemyKind();
			}
			
			if( !isCoolDown){
				Instantiate(enemyKind[currentEnemyID], currentPawnPoint.position, currentPawnPoint.rotation);			
			}
			nextPawnTime +=pawnRate;			
		}
		else nextPawnTime = Mathf.Max(nextPawnTime, Time.timeSinceLevelLoad);
		
		
		// Adventure mode: marks the target reached once score is at least the last band threshold
		// plus one and equals totalScore, the sum charged as enemies are spawned.
		if(playerCol.score>=pawnFa[5]+1 && 
				playerCol.score == playerCol.totalScore && !playerCol.isToTarget && MenuControl.isAdventure){
			playerCol.isToTarget = true;
		}
	}
	
	public virtual void ChoicePwanPoint(){
		int currentPawnNumber;
		
		while(true){
			// Random.Range with float bounds can return 5 itself, which the modulo folds into 0.
			// The loop retries until the point differs from the previous one, so with
			// lastPawnNumber starting at 0 the first spawn never uses point 0. pawnPoint needs at
			// least five entries.
			currentPawnNumber = Mathf.FloorToInt(UnityEngine.Random.Range(0f,5f))%5;
			
			if(lastPawnNumber!=currentPawnNumber) break;
		}
		
		lastPawnNumber = currentPawnNumber;
		
		currentPawnPoint = pawnPoint[currentPawnNumber];
	}
	
	/// <summary>
	/// Adventure-mode pacing by score band. With pawnFactorA, a totalScore of 4 gives a 3 s
	/// interval, 20 gives 2 s and 40 gives 1 s; above 50 the interval becomes 100 s and only kind 0
	/// can be chosen. Entering the third band starts a single 7 s cool-down, gated by
	/// switchCoolDown.
	/// </summary>
	public virtual void ChangePawnRate(){			
		
		
		if(playerCol.totalScore<=pawnFa[3]){
			pawnRate = pawnFa[0];
			if(isShowDebug){
				Debug.Log("pawnRate      "+pawnRate);
				isShowDebug = false;				
			}
		}else if(playerCol.totalScore> pawnFa[3] && playerCol.totalScore <= pawnFa[4]){
			pawnRate = pawnFa[1];
			if(!isShowDebug){
				Debug.Log("pawnRate      "+pawnRate);
				isShowDebug = true;
			}
		}else if(playerCol.totalScore> pawnFa[4] && playerCol.totalScore <= pawnFa[5]){
			if(switchCoolDown){
				coolTimeStart = Time.timeSinceLevelLoad+7;
			switchCoolDown = false;}

			pawnRate = pawnFa[2];
			// On rank 9 the towers activate once in this band, and the 70 added can carry
			// totalScore into the last band sooner.
			if(MapSelect.currentRank==9 && !isTowerActive){
				towerLau.setTowerActive(100,1000);
				isTowerActive = true;
				playerCol.totalScore+=70;			
			}
		
			Debug.Log(playerCol.totalScore);
			// isShowDebug is set false in the first band and true in the second, so the final-wave
			// notice starts only when this band is entered after the second band has set it back
			// to true.
			if(isShowDebug){
				Debug.Log("pawnRate      "+pawnRate);
				isShowDebug = false;
				StartCoroutine(SetFinalWave());
			}
		}else{
			pawnRate = 100;
				pro = proO;
		}
		
		
		if(Time.timeSinceLevelLoad>coolTimeStart)
			isCoolDown = false;
		else
			isCoolDown = true;
	}
	
	public virtual IEnumerator SetFinalWave(){
		yield return new WaitForSeconds(8);
		GUIControler.isFinalActive = true;
	}
	
	public virtual IEnumerator SetWave(){
		yield return new WaitForSeconds(7);
		GUIControler.isWaveActive = true;
	}
	
	public virtual IEnumerator SetHugeWave(){
		yield return new WaitForSeconds(7);
		GUIControler.isHugeActive = true;
	}
	
	public virtual void  ChangeEnemyKind (){	
		// rNum takes two-decimal steps from 0 to 1, and each branch compares it with a running sum
		// of pro. With proA, 0.75 is above 0.7 and at most 0.8, so kind 1 is chosen. Values past
		// the whole sum fall to kind 0.
		rNum = Mathf.FloorToInt(UnityEngine.Random.value*100)*0.01f;

		if(rNum <= pro[0]) currentEnemyID = 0;
		else if(rNum > pro[0]		&& rNum <= pro[0]+pro[1]) currentEnemyID = 1;
		else if(rNum > pro[0]+pro[1]	&& rNum <= pro[0]+pro[1]+pro[2]) currentEnemyID = 2;
		else if(rNum > pro[0]+pro[1]+pro[2]	&& rNum <= pro[0]+pro[1]+pro[2]+pro[3]) currentEnemyID = 3;
		else if(rNum > pro[0]+pro[1]+pro[2]+pro[3]	&& rNum <= pro[0]+pro[1]+pro[2]+pro[3]+pro[4]) currentEnemyID = 4;
		else if(rNum > pro[0]+pro[1]+pro[2]+pro[3]+pro[4]	&& rNum <= pro[0]+pro[1]+pro[2]+pro[3]+pro[4]+pro[5]) currentEnemyID = 5;
		else if(rNum > pro[0]+pro[1]+pro[2]+pro[3]+pro[4]+pro[5]	&& rNum <= pro[0]+pro[1]+pro[2]+pro[3]+pro[4]+pro[5]+pro[6]) currentEnemyID = 6;
		else if(rNum > pro[0]+pro[1]+pro[2]+pro[3]+pro[4]+pro[5]+pro[6]	&& rNum <= pro[0]+pro[1]+pro[2]+pro[3]+pro[4]+pro[5]+pro[6]+pro[7]) currentEnemyID = 7;
		else if(rNum > pro[0]+pro[1]+pro[2]+pro[3]+pro[4]+pro[5]+pro[6]+pro[7]	&& rNum <= pro[0]+pro[1]+pro[2]+pro[3]+pro[4]+pro[5]+pro[6]+pro[7]+pro[8]) {
			// In adventure mode, kind 8 needs totalScore past the second threshold and fewer than
			// five red enemies so far; otherwise kind 1 is used.
			if(MenuControl.isAdventure){
				if(playerCol.totalScore >pawnFa[4] && totalRedEnemy <5) currentEnemyID = 8;
				else currentEnemyID = 1;
			}
			else currentEnemyID = 8;
		}else{
			currentEnemyID = 0;		
		}
				
		// No kind other than 0 can be picked twice in a row; a repeat becomes kind 0.
		if(currentEnemyID == lastEnemyID) currentEnemyID = 0;				
		
		// Charges the chosen kind to the shared counters before Update instantiates it. Kinds 2, 3
		// and 8 add to totalScore but not to currentBlueNumber, so they do not count against
		// maxBlueEnemy.
		switch(currentEnemyID){
		case 0:	
			playerCol.currentBlueNumber += 1;
			playerCol.totalScore += 1;
			break;
		case 1:	
			playerCol.currentBlueNumber += 3;
			playerCol.totalScore +=  3;
			break;
		case 2:	
			playerCol.totalScore +=  10;
			break;
		case 3:	
			playerCol.totalScore +=  15;
			break;
		case 4:	
			playerCol.currentBlueNumber += 5;
			playerCol.totalScore += 5;
			break;
		case 5:	
			playerCol.currentBlueNumber +=3;
			playerCol.totalScore +=13;
			break;
		case 6:	
			playerCol.currentBlueNumber +=3;
			playerCol.totalScore +=18;
			break;
		case 7:	
			playerCol.currentBlueNumber +=7;
			playerCol.totalScore +=7;
			break;
		case 8:	
			playerCol.totalScore +=30;
			totalRedEnemy +=1;
			break;
		}
		
		lastEnemyID = currentEnemyID;
	}
}
