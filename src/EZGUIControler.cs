/*
 * Runs the in-level HUD and the end-of-level panels for a Unity game, and stores progress in
 * PlayerPrefs. Start binds to the PlayerCollision and Control components on the object tagged
 * "Player". Update reads that PlayerCollision each frame to refresh the score and hearts, slide
 * banner tips across the screen, and open the death or win panel once, gated by isShowOnce.
 * showDead and showWin fill one shared panel, work out gold, update the static MenuControl records
 * and save them encrypted by SecurityCode, with per-rank star states packed as decimal digits.
 * Pause, continue, retry, next, shop and revive handlers move panels by x position, and PauseGame
 * sets Time.timeScale to 0 while the other navigation handlers set it back to 1.
 */
using UnityEngine;
using System.Collections;

	[System.Serializable]
public class EZGUIControler : MonoBehaviour
{
						
		/// <summary>
		/// Source of score, lives and the isShowClear/isShowWin flags that Update polls; set in
		/// Start, so the scene must hold an object tagged "Player" with this component.
		/// </summary>
		private PlayerCollision playerCol;
		private Control playerCon;
		/// <summary>
		/// Loop index reused by the heart refresh in Update; it holds no state between frames.
		/// </summary>
		private int heartID;
	
		public Transform dialogDownTr;
		public Transform dialogFuhuo;
	
		public bool isPause;

		public SpriteText scoreNumber;
	
		public GameObject[] heartObject;
		public MeshRenderer[] heart;
	
		public Transform panelTr;
	
		public GameObject Zzanting;
		public GameObject Zshengli;
		public GameObject Zshibai;
		
		public GameObject Zdefen;
		public GameObject Zshijian;
		public GameObject Zjinqian;
		public GameObject Zboshu;
		
		public GameObject nextIcon;
		public GameObject continueIcon;
		public GameObject shopIcon;
		
		public GameObject fuhuoIcon;
		public GameObject fuhuoTip;
	
		public SpriteText CurrentRank;
	
		public GameObject winBoard;
		public GameObject shopTip;
		
		public UIStateToggleBtn thisStar;
		
		public SpriteText thisScore;
		public SpriteText thisTime;
		public SpriteText thisGold;

		public Transform finalWave;
		public Transform hugeWave;
		public Transform Wave;
		public Transform Clear;
		public Transform missionPC;
		public float tipSpeedPub = 15;
		/// <summary>
		/// One speed shared by all four banner tips; it grows while a tip slides and is reset to
		/// tipSpeedPub when a tip leaves the screen.
		/// </summary>
		private float tipSpeed = 15;
		/// <summary>
		/// Level time at which a tip that has reached the centre starts moving off again.
		/// </summary>
		private float tipMoveTime;
		/// <summary>
		/// True until a tip first arrives; that arrival sets tipMoveTime once, and leaving the
		/// screen sets it back to true.
		/// </summary>
		private bool isStay = true;
		public bool isFinalActive;
		public bool isHugeActive;
		public bool isWaveActive;
		/// <summary>
		/// X position where every tip starts and is parked again after it exits.
		/// </summary>
		public float tipOriginX = -10;

		public Transform newHighScore;
		public float newScaleSpeed = 0.25f;
		private bool isNewScore;
		private bool isShowNewScore;
		public float thisBestTime;
		public int thisBasicGold;
		/// <summary>
		/// Keeps its last value when showDead meets a mapID outside 0 to 3, so 100 is used if no
		/// gold was computed before.
		/// </summary>
		private int thisFinalGold = 100;
		/// <summary>
		/// Gold already added to the total for this run, so that a second death after a revive adds
		/// only the difference.
		/// </summary>
		private int thisPaidGold;
		public float mutiply = 1;
		/// <summary>
		/// Star count from 1 to 3 set by CaculateGoldHonor and written into the rank digits by
		/// showWin.
		/// </summary>
		private int thisStarNum;
	
		public int thisWave;
	
		/// <summary>
		/// Stays true while no end panel is shown; it blocks a second death or win panel and stops
		/// Escape or app pause from opening the pause panel over one.
		/// </summary>
		public bool isShowOnce = true;
	
		private SecurityCode ReCode;
		/// <summary>
		/// Scratch holder for each encrypted string just before it is written to PlayerPrefs.
		/// </summary>
		private string encryptedValue = "0";
	
		public virtual void  Start ()
		{
				
				ReCode = new SecurityCode();
				// Both lookups use FindWithTag, so both components must sit on the same tagged
				// object.
				playerCol = (PlayerCollision)GameObject.FindWithTag("Player").GetComponent(typeof(PlayerCollision));
				playerCon = (Control)GameObject.FindWithTag("Player").GetComponent(typeof(Control));
				scoreNumber.Text = "0";
				
				// Adventure mode shows "map-rank", with "N" for map 0, e.g. map 2 rank 4 gives
				// "2-4"; any other mode shows the wave counter instead.
				if(MenuControl.isAdventure){
					if(MapSelect.mapID==0)
						CurrentRank.Text = "N-" + MapSelect.currentRank;
					else
						CurrentRank.Text = MapSelect.mapID + "-" + MapSelect.currentRank;
				}else{
					Zboshu.SetActiveRecursively(true);
					CurrentRank.Text = "      " + thisWave;
				}
				
				int i ;
				// Parks the wave tips at the start point so that Update slides them in from there.
				finalWave.position = new Vector3(tipOriginX, finalWave.position.y, finalWave.position.z);
				hugeWave.position = new Vector3(tipOriginX, hugeWave.position.y, hugeWave.position.z);
				Wave.position = new Vector3(tipOriginX, Wave.position.y, Wave.position.z);		
				tipSpeed = tipSpeedPub;
					
				// Hides heart slots from index 7 down to MaxLifeNum, e.g. MaxLifeNum 5 hides slots
				// 7, 6 and 5 and leaves eight slots in total.
				for(i=7;i>MenuControl.MaxLifeNum-1;i--)
						heartObject[i].SetActiveRecursively(false);
				 
				// Starts the player at full life so that the heart display and the star rating
				// both count from MaxLifeNum.
				playerCol.playerLife = MenuControl.MaxLifeNum;
				
				
		}

		public virtual void  Update ()
		{
				
				// The score and heart refresh runs only every tenth frame, on frames 10, 20, 30
				// and so on.
				if(Time.frameCount %10==0)
				{
						scoreNumber.Text = playerCol.score.ToString();
						
						
						// All heart renderers are cleared and then the first playerLife are turned
						// back on; the break at index 7 caps the display at eight hearts.
						heartID=0;
						for(;heartID<MenuControl.MaxLifeNum;heartID++)
								heart[heartID].enabled = false;
						
						heartID=0;
						while(heartID<playerCol.playerLife)
						{
								heart[heartID].enabled = true;
								if(heartID==7)
									break;
								heartID++;
						}
				}
				// Unity also reports the Android back button as Escape; the isShowOnce check keeps
				// this from pausing over an end panel.
				if(Input.GetKey(KeyCode.Escape) && isShowOnce  )
			PauseGame();
				
				// isShowOnce is cleared at once, so the coroutine starts one time and not on every
				// frame while life stays below 1.
				if(playerCol.playerLife<1 && isShowOnce )
				{
						StartCoroutine( showDead() );
						isShowOnce = false;
				}
			  
			  if(playerCol.isShowWin && isShowOnce)
			  {
			  	showWin();
			  	isShowOnce = false;
			  }
			  
			  // The clear tip and the three wave tips below run the same sequence: slide right
			  // while x < -0.2, adding 0.3 to the speed each frame, hold for 2 seconds, then slide
			  // right until x > 15 and reset.
			  if(playerCol.isShowClear && playerCol.playerLife>0)
			  {
			  		if(Clear.position.x <-0.2f)
			  		{
			            // The speed grows per frame, not per second, e.g. with tipSpeedPub 15 the
			            // speed is 18 after ten frames.
			            Clear.position += new Vector3(tipSpeed * Time.deltaTime, 0, 0);
			            tipSpeed+=0.3f;
			        }else
			        {
			            
			            if(isStay)
			            {
			               // Set only on the first frame of arrival, so the hold lasts 2 seconds
			               // of level time.
			               tipMoveTime = Time.timeSinceLevelLoad + 2;
			               isStay = false;
			            }
			            if(Time.timeSinceLevelLoad>tipMoveTime){
				            Clear.position += new Vector3(tipSpeed * Time.deltaTime, 0, 0);
				               
				            if(Clear.position.x >15)
				            {
				               isStay = true;
				                 Clear.position = new Vector3(tipOriginX, Clear.position.y, Clear.position.z);
				                 tipSpeed = tipSpeedPub;
				                  // Clearing the flag on exit also lets PauseGame work again,
				                  // since it refuses while isShowClear is set.
				                  playerCol.isShowClear = false;
				            }
			            }
			        }
			  }
			  
        // This tip shares tipSpeed, isStay and tipMoveTime with the others, so tips active at the
        // same time move at one speed and use one hold timer.
        if(isWaveActive && playerCol.playerLife>0)
			  {
			  	
			  		if(Wave.position.x <-0.2f)
			  		{     
			            Wave.position += new Vector3(tipSpeed * Time.deltaTime, 0, 0);
			            tipSpeed+=0.3f;
			        }else 
			        {
			            if(isStay)
			            {
			               tipMoveTime = Time.timeSinceLevelLoad + 2;
			               isStay = false;
			            }
			            if(Time.timeSinceLevelLoad>tipMoveTime){
				            Wave.position += new Vector3(tipSpeed * Time.deltaTime, 0, 0);
				               
				            if(Wave.position.x >15)
				            {
				               isStay = true;
				                 Wave.position = new Vector3(tipOriginX, Wave.position.y, Wave.position.z);
				                 tipSpeed = tipSpeedPub;
				                  isWaveActive = false;
				            }
			            }
			        }
			  }
			  
				// Same slide, hold and exit sequence for the final-wave tip.
				if(isFinalActive   && playerCol.playerLife>0)
        {
            if(finalWave.position.x <-0.2f)
            {
                finalWave.position += new Vector3(tipSpeed * Time.deltaTime, 0, 0);
                tipSpeed+=0.3f;
            }else 
            {
                if(isStay)
                {
                   tipMoveTime = Time.timeSinceLevelLoad + 2;
                   isStay = false;
                }
                if(Time.timeSinceLevelLoad>tipMoveTime){
	                finalWave.position += new Vector3(tipSpeed * Time.deltaTime, 0, 0);
	                   
	                if(finalWave.position.x >15)
	                {
	                   isStay = true;
	                     finalWave.position = new Vector3(tipOriginX, finalWave.position.y, finalWave.position.z);
	                     tipSpeed = tipSpeedPub;
	                     isFinalActive = false;
	                }
                }
            }
        }
				// Same sequence for the huge-wave tip.
				if(isHugeActive && playerCol.playerLife>0 )
        {
            if(hugeWave.position.x <-0.2f)
            {
                hugeWave.position += new Vector3(tipSpeed * Time.deltaTime, 0, 0);
                tipSpeed+=0.3f;
            }else 
            {
                if(isStay)
                {
                   tipMoveTime = Time.timeSinceLevelLoad + 2;
                   isStay = false;
                }
                if(Time.timeSinceLevelLoad>tipMoveTime){
	                hugeWave.position += new Vector3(tipSpeed * Time.deltaTime, 0, 0);
	                   
	                if(hugeWave.position.x >15)
	                {
	                   isStay = true;
	                     hugeWave.position = new Vector3(tipOriginX, hugeWave.position.y, hugeWave.position.z);
	                     tipSpeed = tipSpeedPub;
	                     isHugeActive = false;
	                }
                }
            }
        }
    	
    	// Shrinks x by newScaleSpeed per frame and copies it to y, e.g. from 1.0 with 0.25 it goes
    	// to 0.75, then 0.5, and stops below 0.65.
    	if(isShowNewScore && newHighScore)
    	{
    			if(newHighScore.localScale.x>0.65f)
    			{
    					newHighScore.localScale -= new Vector3(newScaleSpeed, 0, 0);
    					
    					newHighScore.localScale = new Vector3(newHighScore.localScale.x, newHighScore.localScale.x, newHighScore.localScale.z);
    			}
    	}

		}

		public virtual void  PauseGame ()
		{
				
				// Pauses only while the player is alive and no clear tip is showing, and only once
				// until Continue clears isPause.
				if(!isPause && playerCol.playerLife>0 &&!playerCol.isShowClear)
				{
						if(!MenuControl.isAdventure)		 CurrentRank.Text="      " + thisWave;
						
						Zshengli.SetActiveRecursively(false);
						Zshibai.SetActiveRecursively(false);
						Zzanting.SetActiveRecursively(true);
						isPause=true;
						playerCol.DisableSound();
						// With a time scale of 0, deltaTime-based motion such as the tips freezes
						// until a handler sets it back to 1.
						Time.timeScale=0;
						
						nextIcon.SetActiveRecursively(false);
						if(fuhuoIcon)	 fuhuoIcon.SetActiveRecursively(false);
						if(fuhuoTip)	 fuhuoTip.SetActiveRecursively(false);
						
						continueIcon.SetActiveRecursively(true);
						shopIcon.SetActiveRecursively(false);
						winBoard.SetActiveRecursively(false);
						
						// The pause panel shares its transform with the end panels; x = 0 shows it
						// and Continue moves it to x = -20.
						panelTr.position = new Vector3(0, panelTr.position.y, panelTr.position.z);
						
						playerCon.DisableButton();
						
				}
		}

		public virtual void  MainMenu ()
		{
				// Time.timeScale carries across scene loads, so it is reset here to undo
				// PauseGame.
				Application.LoadLevel("map");
				Time.timeScale=1;
		}

		public virtual  void  Retry ()
		{
				Application.LoadLevel(Application.loadedLevelName);
				Time.timeScale=1;
		}

		public virtual void  Continue ()
		{
				Time.timeScale=1;
		isPause = false;
				playerCol.PlaySound();
				panelTr.position = new Vector3(-20, panelTr.position.y, panelTr.position.z);
				
				playerCon.OnableButton();
		}

		public virtual void  Next ()
		{
				// Ranks run from 1 to 9; going past 9 moves to rank 1 of the next map, e.g. map 2
				// rank 9 leads to "level3".
				MapSelect.currentRank++;
				Time.timeScale=1;
				if(MapSelect.currentRank>9)
				{
						MapSelect.currentRank=1;
						MapSelect.mapID++;
						 // Reached only from map 0, which becomes 1 after the increment.
						 if(MapSelect.mapID ==1)
						 {
						  		MainMenu();
						 }
						 else if(MapSelect.mapID == 2 && MenuControl.currentMaxLevel ==1)
						 {
						  		// Map 2 while currentMaxLevel is 1 opens the unlock dialog instead
						  		// of loading a level.
						  		ShowHideUnlockDialog(true);
						 }else if(MapSelect.mapID<4)
					 {
						 		Application.LoadLevel("level"+MapSelect.mapID);
						 }else
						 {
						 		// Past map 3 the campaign wraps to map 1 and returns to the map
						 		// scene.
						 		if(missionPC)	 missionPC.position = new Vector3(missionPC.position.x, 10, missionPC.position.z);
						 		MapSelect.mapID =1;
						 		Application.LoadLevel("map");
						 }
				
				}else
				 		Application.LoadLevel(Application.loadedLevelName);
		}

		public virtual void  ShowHideUnlockDialog ( bool isShow  )
		{
				if(isShow)
				{
						// The dialog is shown at x = 0 and hidden at x = 100.
						if(dialogDownTr)  dialogDownTr.position = new Vector3(0, dialogDownTr.position.y, dialogDownTr.position.z);
				}else
				{
						if(dialogDownTr)  dialogDownTr.position = new Vector3(100, dialogDownTr.position.y, dialogDownTr.position.z);
				}
		}

		public virtual void  ShowFuhuoDialog ()
		{
				// Same effect as ShowHideFuhuoDialog(true).
				if(dialogFuhuo) dialogFuhuo.position = new Vector3(0, dialogFuhuo.position.y, dialogFuhuo.position.z);
		}

		public virtual void  ShowHideFuhuoDialog ( bool isShow  )
		{
				if(isShow)
				{
						if(dialogFuhuo) dialogFuhuo.position = new Vector3(0, dialogFuhuo.position.y, dialogFuhuo.position.z);
				}else
				{
						if(dialogFuhuo) dialogFuhuo.position = new Vector3(100, dialogFuhuo.position.y, dialogFuhuo.position.z);
				}
		}

	public virtual IEnumerator  showDead()
	{
		 // One ammo charge is spent before the 2-second wait.
		 FreshBasicBullet();
		 yield return new WaitForSeconds(2) ;
		 
		  // The revive button and tip appear only once currentMaxLevel reaches 2.
		  if(MenuControl.currentMaxLevel < 2)
		 {
		 			if(fuhuoIcon)		fuhuoIcon.SetActiveRecursively(false);
					if(fuhuoTip)		fuhuoTip.SetActiveRecursively(false);
		 }else
		 {
		 	
		 	 		if(fuhuoIcon)		fuhuoIcon.SetActiveRecursively(true);
					if(fuhuoTip)		fuhuoTip.SetActiveRecursively(true);
		 	}
		 
		 nextIcon.SetActiveRecursively(false);
		 continueIcon.SetActiveRecursively(false);
		 shopIcon.SetActiveRecursively(true);
		 
		 // The adventure branch shows only the failure title and the shop tip; only the other
		 // branch computes gold, updates records and writes PlayerPrefs.
		 if(MenuControl.isAdventure)
		 {
		 		winBoard.SetActiveRecursively(false);
		 			if(shopTip)		shopTip.SetActiveRecursively(true);
			
			
					Zboshu.SetActiveRecursively(false);
						Zshengli.SetActiveRecursively(false);
						Zshibai.SetActiveRecursively(true);
						Zzanting.SetActiveRecursively(false);
		 }else
		 {   
					CurrentRank.Text="      " + thisWave;
		 			Zboshu.SetActiveRecursively(true);
					Zshengli.SetActiveRecursively(false);
					Zshibai.SetActiveRecursively(false);
					Zzanting.SetActiveRecursively(false);
					
					Zdefen.SetActiveRecursively(true);
					Zshijian.SetActiveRecursively(true);
					Zjinqian.SetActiveRecursively(true);
					
					winBoard.SetActiveRecursively(true);
					thisStar.gameObject.SetActiveRecursively(false);
					
					thisScore.Text = " "+playerCol.score;
					// Whole seconds become minutes'seconds", e.g. 135 s shows as 2'15".
					thisTime.Text = " " +Mathf.FloorToInt(Time.timeSinceLevelLoad)/60 +"'"+Mathf.FloorToInt(Time.timeSinceLevelLoad)%60 +"\"";
					
					 // Gold is floor(score × map factor) plus the wave times 13 with auto aim or
					 // 12 without, e.g. auto aim, map 1, score 100, wave 5 gives 110 + 65 = 175.
					 if(MapSelect.isAutoAim)
		    	{
		    			if(MapSelect.mapID ==1)			thisFinalGold = Mathf.FloorToInt(playerCol.score*1.1f)+thisWave*13; 
							else if(MapSelect.mapID ==2)	 thisFinalGold = Mathf.FloorToInt(playerCol.score*1.2f)+thisWave*13; 
							else if(MapSelect.mapID ==3)	 thisFinalGold = Mathf.FloorToInt(playerCol.score*1.3f)+thisWave*13;
							else if(MapSelect.mapID ==0)	 thisFinalGold = Mathf.FloorToInt(playerCol.score*1.2f)+thisWave*13;
		    	}else
		    	{
		    			if(MapSelect.mapID ==1)			 thisFinalGold = Mathf.FloorToInt(playerCol.score*1.2f)+thisWave*12; 
							else if(MapSelect.mapID ==2)	 thisFinalGold = Mathf.FloorToInt(playerCol.score*1.3f)+thisWave*12; 
							else if(MapSelect.mapID ==3)	 thisFinalGold = Mathf.FloorToInt(playerCol.score*1.4f)+thisWave*12;
							else if(MapSelect.mapID ==0)	 thisFinalGold = Mathf.FloorToInt(playerCol.score*1.3f)+thisWave*12;
					 }
		
			thisGold.Text =" " + thisFinalGold;
			
			// After a revive the score runs on, so only the gold not yet paid this run is added.
			MenuControl.playerTotalGold += thisFinalGold - thisPaidGold;
			thisPaidGold = thisFinalGold;
			
					// Each map keeps its own best wave and best score; a higher score sets
					// isNewScore for the badge below.
					switch(MapSelect.mapID)
					{
						 
								case 1:
										if(thisWave>MenuControl.finalWave1)	 MenuControl.finalWave1 = thisWave;
										if(playerCol.score>MenuControl.highestScore1)	{MenuControl.highestScore1 = playerCol.score ;isNewScore =true;}
										
										break;
								case 2:
										if(thisWave>MenuControl.finalWave2)	 MenuControl.finalWave2 = thisWave;
										if(playerCol.score>MenuControl.highestScore2)		{MenuControl.highestScore2 = playerCol.score ;isNewScore =true;}
										
										break;
								case 3:
										if(thisWave>MenuControl.finalWave3)	 MenuControl.finalWave3 = thisWave;
										if(playerCol.score >MenuControl.highestScore3)	{MenuControl.highestScore3 = playerCol.score ;isNewScore =true;}
										
										break;
								case 0:
										if(thisWave>MenuControl.finalWaveNew)	 MenuControl.finalWaveNew = thisWave;
										if(playerCol.score>MenuControl.highestScoreNew)	{ MenuControl.highestScoreNew = playerCol.score ;isNewScore =true;}
										
										 
										 break;	
						
					}
				// Every total and record is written under its own key, whichever map changed.
				encryptedValue = ReCode.Encrypt(MenuControl.playerTotalGold.ToString()) ;
				PlayerPrefs.SetString("zjb",encryptedValue);
				encryptedValue = ReCode.Encrypt(MenuControl.finalWave1.ToString()) ;
				PlayerPrefs.SetString("zhyi",encryptedValue);
				encryptedValue = ReCode.Encrypt(MenuControl.highestScore1.ToString()) ;
				PlayerPrefs.SetString("zgyi",encryptedValue);
				encryptedValue = ReCode.Encrypt(MenuControl.finalWave2.ToString()) ;
				PlayerPrefs.SetString("zher" ,encryptedValue);
				encryptedValue = ReCode.Encrypt(MenuControl.highestScore2.ToString()) ;
				PlayerPrefs.SetString("zger",encryptedValue);
				encryptedValue = ReCode.Encrypt(MenuControl.finalWave3.ToString()) ;
				PlayerPrefs.SetString("zhsa" ,encryptedValue);
				encryptedValue = ReCode.Encrypt(MenuControl.highestScore3.ToString()) ;
				PlayerPrefs.SetString("zgsa",encryptedValue);
				encryptedValue = ReCode.Encrypt(MenuControl.finalWaveNew.ToString()) ;
				PlayerPrefs.SetString("zhxi" ,encryptedValue);
				encryptedValue = ReCode.Encrypt(MenuControl.highestScoreNew.ToString()) ;
				PlayerPrefs.SetString("zgxi",encryptedValue);
			
			
		}
		
		 
					// Both branches show the panel; the badge waits 0.2 s after it.
					panelTr.position = new Vector3(0, panelTr.position.y, panelTr.position.z);
          yield return new WaitForSeconds(.2f);
          
        // isNewScore is set only by the record checks in the non-adventure branch.
        if(isNewScore)	
        {
        		newHighScore.gameObject.SetActiveRecursively(true);
        		isShowNewScore =true;
        }
			
		
	}

		public virtual void  showWin ()
		{
				// A win spends one ammo charge, as a death does.
				FreshBasicBullet() ;
			 Zboshu.SetActiveRecursively(false);
					Zshengli.SetActiveRecursively(true);
					Zshibai.SetActiveRecursively(false);
					Zzanting.SetActiveRecursively(false);
					
					Zdefen.SetActiveRecursively(true);
					Zshijian.SetActiveRecursively(true);
					Zjinqian.SetActiveRecursively(true);
	 
	    nextIcon.SetActiveRecursively(true);
		 	if(fuhuoIcon)		fuhuoIcon.SetActiveRecursively(false);
			if(fuhuoTip)		fuhuoTip.SetActiveRecursively(false);
			if(shopTip)		shopTip.SetActiveRecursively(false);
		 continueIcon.SetActiveRecursively(false);
		 shopIcon.SetActiveRecursively(true);
		 
		 winBoard.SetActiveRecursively(true);
		 
		 thisScore.Text = " "+playerCol.score;
		 thisTime.Text = " " +Mathf.FloorToInt(Time.timeSinceLevelLoad)/60 +"'"+Mathf.FloorToInt(Time.timeSinceLevelLoad)%60 +"\"";
		 
		 // Sets thisStarNum and thisFinalGold and adds that gold to the total, so it must run
		 // before thisGold is filled and before the rank digits are updated.
		 CaculateGoldHonor();
		 thisGold.Text =" " + thisFinalGold;
		 	  panelTr.position = new Vector3(0, panelTr.position.y, panelTr.position.z);
		 
				// Each map's rankLevel holds one decimal digit per rank, with rank 1 in the units
				// place; a new star count replaces the digit only when it is higher.
				switch(MapSelect.mapID)
				{
						 
						 
										case 1:
										
											if(thisStarNum>CallRankState(MenuControl.rankLevel1,MapSelect.currentRank))	MenuControl.rankLevel1 = ChangeRankState(MenuControl.rankLevel1,MapSelect.currentRank,thisStarNum);
										
											Debug.Log("MenuControl.rankLevel1" + MenuControl.rankLevel1);
											
											// If the next rank's digit is 5 it is set to 0; rank 9
											// has no next rank inside this map.
											if(CallRankState(MenuControl.rankLevel1,MapSelect.currentRank+1) ==5 && MapSelect.currentRank <9)	MenuControl.rankLevel1 = ChangeRankState(MenuControl.rankLevel1 ,MapSelect.currentRank+1,0);
											Debug.Log("MenuControl.rankLevel1" + MenuControl.rankLevel1);
			
											// maxRankNum counts ranks across maps 1 to 3, so map 2
											// rank r is global rank r + 9 and map 3 is r + 18; it
											// advances only when the current rank equals it.
											if(MapSelect.currentRank == MenuControl.maxRankNum)
			    							  {
														UnlockAchive1();													
			    							  		MenuControl.maxRankNum++;
			    							  }
											
											
											break;
								case 2:
											if(thisStarNum>CallRankState(MenuControl.rankLevel2,MapSelect.currentRank))	MenuControl.rankLevel2 = ChangeRankState(MenuControl.rankLevel2,MapSelect.currentRank,thisStarNum);
												
											if(CallRankState(MenuControl.rankLevel2,MapSelect.currentRank+1) ==5 && MapSelect.currentRank <9)	MenuControl.rankLevel2 = ChangeRankState(MenuControl.rankLevel2 ,MapSelect.currentRank+1,0);
												
												
												  if(MapSelect.currentRank+9 == MenuControl.maxRankNum)
			    							  {
			    							  			UnlockAchive2();													
			    							  			MenuControl.maxRankNum++;
													}
													
											 
											 break;	
								case 3:
												if(thisStarNum>CallRankState(MenuControl.rankLevel3,MapSelect.currentRank))	MenuControl.rankLevel3 = ChangeRankState(MenuControl.rankLevel3,MapSelect.currentRank,thisStarNum);
												if(CallRankState(MenuControl.rankLevel3,MapSelect.currentRank+1) ==5 && MapSelect.currentRank <9)	MenuControl.rankLevel3 = ChangeRankState(MenuControl.rankLevel3 ,MapSelect.currentRank+1,0);
											   if(MapSelect.currentRank+18 == MenuControl.maxRankNum)
			    							  {
			    							  		UnlockAchive3();											
			    							  		MenuControl.maxRankNum++;
			    							  }
			    							  
											 break;	
								// Map 0 updates only its own digits and never advances maxRankNum.
								case 0:
											if(thisStarNum>CallRankState(MenuControl.rankLevelNew,MapSelect.currentRank))	MenuControl.rankLevelNew = ChangeRankState(MenuControl.rankLevelNew,MapSelect.currentRank,thisStarNum);
											if(CallRankState(MenuControl.rankLevelNew,MapSelect.currentRank+1) ==5 && MapSelect.currentRank <9)	MenuControl.rankLevelNew = ChangeRankState(MenuControl.rankLevelNew ,MapSelect.currentRank+1,0);
										
											
											 break;	
						
				}
				
				// Winning rank 9 of map 2 in adventure mode raises currentMaxLevel to 3 and
				// subtracts 5 from map 3's rank-1 digit, e.g. 555555555 becomes 555555550.
				if(MapSelect.currentRank == 9)
				{
						if(MenuControl.isAdventure && MapSelect.mapID == 2 && MenuControl.currentMaxLevel==2 )
						{
								MenuControl.currentMaxLevel = 3;
								
						    MenuControl.rankLevel3-=5;
						}
				}
				
				  // Stars, level unlock, global rank and gold are saved together after each win.
				  encryptedValue = ReCode.Encrypt  ( MenuControl.rankLevel1.ToString()) ;
						PlayerPrefs.SetString("cjyi" ,encryptedValue);
						encryptedValue = ReCode.Encrypt  ( MenuControl.rankLevel2.ToString()) ;
						PlayerPrefs.SetString("cjer" ,encryptedValue);
						encryptedValue = ReCode.Encrypt  ( MenuControl.rankLevel3.ToString()) ;
						PlayerPrefs.SetString("cjsa",encryptedValue);
						encryptedValue = ReCode.Encrypt  ( MenuControl.rankLevelNew.ToString()) ;
						PlayerPrefs.SetString("cjxi" ,encryptedValue);
						encryptedValue = ReCode.Encrypt  ( MenuControl.currentMaxLevel.ToString()) ;
						PlayerPrefs.SetString("cjs",encryptedValue);
						
						encryptedValue = ReCode.Encrypt  ( MenuControl.maxRankNum.ToString()) ;
						PlayerPrefs.SetString("zdg",encryptedValue);
						encryptedValue = ReCode.Encrypt  ( MenuControl.playerTotalGold.ToString()) ;
						PlayerPrefs.SetString("zjb",encryptedValue);
		}

		/// <summary>
		/// Has no body; showWin calls it just before maxRankNum advances.
		/// </summary>
		public virtual void  UnlockAchive1 ()
		{
		}

		public virtual void  UnlockAchive2 ()
		{
		}

		public virtual void  UnlockAchive3 ()
		{
			
		}

		/// <summary>
		/// Unity calls this when the app loses or regains focus; leaving the app pauses the game
		/// unless an end panel is showing.
		/// </summary>
		public virtual void  OnApplicationPause ( bool pause  )
		{
				if (pause && isShowOnce)
				{
						PauseGame();
				}
		}

		/// <summary>
		/// Divides by 10 (whichRank - 1) times and returns the last digit, e.g. 5321 with rank 2
		/// gives 532 and then 2; a whichRank of 1 or less returns the units digit.
		/// </summary>
		public virtual int  CallRankState ( int rankLevel , int whichRank  )
		{
				int tempRankNum;
				
				for(tempRankNum = 1 ;tempRankNum<whichRank ; tempRankNum++)
				
						rankLevel /= 10;
				
				tempRankNum = rankLevel % 10;
				
				return tempRankNum;
		}

		/// <summary>
		/// placeValue is 10^(whichRank - 1); the old digit is taken out and the new one put in,
		/// e.g. 5321, rank 2, state 3 gives 5321 - 20 + 30 = 5331.
		/// </summary>
		public virtual int  ChangeRankState ( int rankLevel , int whichRank , int stateNum  )
		{
				int tempRankNum=0;
				int placeValue  =1 ;
				for(tempRankNum = 1 ;tempRankNum<whichRank ; tempRankNum++)
				
						placeValue *= 10;
						
						
				tempRankNum = CallRankState(rankLevel,whichRank);
				rankLevel = rankLevel - tempRankNum*placeValue + stateNum*placeValue; 
				
				Debug.Log("ChangeRankState" + rankLevel);
				return rankLevel ;
		}

		public virtual void  CaculateGoldHonor ()
		{
				// No life lost gives 3 stars and ×1.3; finishing within thisBestTime + 10 seconds
				// with fewer than 3 lives lost gives 2 stars and ×1.1; anything else gives 1 star
				// and ×1.0.
				if(MenuControl.MaxLifeNum - playerCol.playerLife ==0)
				{
						mutiply = 1.3f;
						thisStarNum =3;
						thisStar.SetToggleState("3");
				}else if(Time.timeSinceLevelLoad <= thisBestTime + 10  && (MenuControl.MaxLifeNum - playerCol.playerLife <3))
				{
						mutiply = 1.1f;
						thisStarNum =2;
						thisStar.SetToggleState("2");
				}
				else
				{
						mutiply = 1.0f;
						thisStarNum =1;
						thisStar.SetToggleState("1");
				}
				
				// For example, thisBasicGold 100 with 2 stars gives floor(110) = 110, which is
				// added to the total at once.
				thisFinalGold =  Mathf.FloorToInt(thisBasicGold * mutiply);
				
				MenuControl.playerTotalGold += thisFinalGold;
				
				Debug.LogWarning("playerTotalGold "+MenuControl.playerTotalGold +" thisFinalGold "  + thisFinalGold);		
				
		}

		public virtual void  OpenShop ()
		{
				// The flag is set before the map scene loads, and the time scale is reset so the
				// shop does not open frozen.
				MenuControl.isShop = true;
				Time.timeScale = 1;
				Application.LoadLevel("map");
		}
		
		/// <summary>
		/// This uses one charge of the equipped special ammo each round. When it runs out, ammo ID
		/// 0 is selected. Each ammo's remaining charges are saved under its own key, and the
		/// selected ID is always saved.
		/// </summary>
		public virtual void  FreshBasicBullet ()
		{
				// Case 0 and unknown IDs spend nothing.
				switch (MenuControl.currentBBID)
				{
						
						case 0:
			
							break;
						case 1:
									// For example, one charge left drops to 0 and sets the
									// selected ammo to 0.
									MenuControl.currentBRNum--;
									
									if(MenuControl.currentBRNum <1)	MenuControl.currentBBID = 0;
									
									encryptedValue = ReCode.Encrypt(MenuControl.currentBRNum.ToString()) ;
									PlayerPrefs.SetString("hlzd",encryptedValue);
							 break;
						case 2:
								MenuControl.currentFireNum--;
								if(MenuControl.currentFireNum <1)	MenuControl.currentBBID = 0;
								PlayerPrefs.SetString("hyzd",ReCode.Encrypt(MenuControl.currentFireNum.ToString()));
							 break;
						case 3:
								MenuControl.currentWaveNum--;
								if(MenuControl.currentWaveNum <1)	MenuControl.currentBBID = 0;
								PlayerPrefs.SetString("bgzd",ReCode.Encrypt(MenuControl.currentWaveNum.ToString()));
							 break;
						case 4:
								MenuControl.currentGreenNum--;
								if(MenuControl.currentGreenNum <1)	MenuControl.currentBBID = 0;
								PlayerPrefs.SetString("lszd",ReCode.Encrypt(MenuControl.currentGreenNum.ToString()));
							 break;
						case 5:
								MenuControl.currentSandanNum--;
								if(MenuControl.currentSandanNum <1)	MenuControl.currentBBID = 0;
								PlayerPrefs.SetString("sdzd",ReCode.Encrypt(MenuControl.currentSandanNum.ToString()));
							 break;
						default:
							 break;	
						
						
				}
				// Written on every call, so the saved selection follows any fall back to ammo 0.
				encryptedValue = ReCode.Encrypt(MenuControl.currentBBID.ToString()) ;
				PlayerPrefs.SetString("jbzd",encryptedValue);
				
		}

	
	public virtual void  YesUnlock()
	{
			// Index 2 goes with the unlock dialog; ClickFuHuo uses index 1.
			adControl.feeIndex = 2;
			adControl.PayFee();
			ShowHideUnlockDialog(false);
	}
	
	public virtual void  LaterUnlock()
	{
			MainMenu();
	}
	
	public virtual void  ClickFuHuo()
	{
			ShowHideFuhuoDialog(false);
			// The end panel is moved off to x = -20 before the payment call.
			panelTr.position = new Vector3(-20, panelTr.position.y, panelTr.position.z);
			adControl.feeIndex = 1;
			adControl.PayFee();
	}
	
	public virtual void  DoRelife()
	{
			playerCol.RelifeChicken();
			playerCol.isBiaoxue = true;
			// Re-arming isShowOnce lets a later death or win open its panel again, and
			// thisPaidGold keeps gold from being counted twice.
			isShowOnce = true;
	}
  
   public virtual void  Main(){}
 
	}
