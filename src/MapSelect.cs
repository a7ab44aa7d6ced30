/*
 * Runs a map and rank selection screen that also hosts a shop. Start wires the toggle and radio
 * callbacks, places panels according to the shared MenuControl flags, and draws the chosen map.
 * The chosen map is kept in the static mapID. FreshState decodes that map's packed rank digits
 * from MenuControl into button states and into maxRankAva. The TapRank handlers check maxRankAva
 * before loading the scene named "level" plus mapID. Purchases go through adControl.feeIndex and
 * PayFee; gold, bullet choice and suit flag are encrypted with SecurityCode into PlayerPrefs, and
 * freshData then redraws the counters.
 */
using UnityEngine;
using System;

[System.Serializable]
public class MapSelect : MonoBehaviour
{
	
	/// <summary>
	/// Static, so the choice survives Application.LoadLevel. Values 0 to 3 are handled, and 0
	/// selects the "New" transforms and button array.
	/// </summary>
	[System.NonSerialized] public static int mapID = 1;
	
	/// <summary>
	/// Set to 1 through 9 by the TapRank handlers just before a level scene is loaded.
	/// </summary>
	[System.NonSerialized] public static int currentRank = 1;
	
	/// <summary>
	/// Written by AutoFreeSwitch and mirrored back onto the autoAim toggle at the end of
	/// FreshState.
	/// </summary>
	[System.NonSerialized] public static bool isAutoAim = false;
	
	/// <summary>
	/// Reassigned by FreshState per map: 1.2 for maps 0 and 1, 1.4 for map 2, 1.6 for map 3.
	/// </summary>
	[System.NonSerialized] public static float bluePublicSpeed = 1.2f;
	
	[System.NonSerialized] public static int isShowRateOnce = 0;
	
	private bool isGoldAdd = true;
	
	public  Transform mapLableNew;
	
	public  Transform mapLable1;
	
	public  Transform mapLable2;
	
	public  Transform mapLable3;
	
	public  Transform ranksTr1;

	public  Transform ranksTr2;
	
	public  Transform ranksTr3;
	
	public  Transform ranksTrNew;
	
	public  Transform bannerTr;
	
	public GameObject startButton;
	
	public GameObject suoButton;
	
	public GameObject zuidabo;
	
	public GameObject zuigaofen;
	
	/// <summary>
	/// Each rank array needs at least nine entries; index 0 is rank 1.
	/// </summary>
	public UIStateToggleBtn[] rankBtn;
	
	public UIStateToggleBtn[] rankBtn2;
	
	public UIStateToggleBtn[] rankBtn3;
	
	public UIStateToggleBtn[] rankBtnNew;
	
	public UIStateToggleBtn backGP;
	
	public UIStateToggleBtn autoAim;
	
	public MeshRenderer backTextRen;
	
	/// <summary>
	/// Local x of every map label that is not selected; MoveMapLable puts the selected one at
	/// lableMoX.
	/// </summary>
	public float lableOriX = 0;
	
	public float lableMoX = -2;
	
	public SpriteText finalWave;
	
	public SpriteText highestScore;
	
	int wanpuJifen = 0;
	
	public  UIScrollList list  = null;

	private int itemPrice = 0;
	
	private int itemTimes = 0;
	
	public  Transform shopTr;
	
	public  Transform dialogTr;
	
	public  Transform dialogNoMoneyTr;
	
	public  Transform dialogDownTr;
	
	public  Transform dialogCanBuy;
	
	/// <summary>
	/// Indexed by the selected shop item's data; ShowDialog hides the first six and then shows one.
	/// </summary>
	public  GameObject[] buyTips;
	
	public  SpriteText totalGoldTx;
	
	public  SpriteText BRNumTx;
	
	public  SpriteText FireNumTx;
	
	public  SpriteText WaveNumTx;
	
	public  SpriteText GreenNumTx;
	
	public  SpriteText SandanNumTx;
		
	public  GameObject YellowNumIcon;
	
	public  GameObject BRNumIcon;
	
	public  GameObject FireNumIcon;
	
	public  GameObject WaveNumIcon;
	
	public  GameObject GreenNumIcon;
	
	public  GameObject SandanNumIcon;
	
	public  GameObject suitIcon;
	
	private  UIStateToggleBtn suitToggleBtn;
	
	UIRadioBtn YellowRadio;
	
	UIRadioBtn BRRadio;

	UIRadioBtn FireRadio;

	UIRadioBtn WaveRadio;

	UIRadioBtn GreenRadio;

	UIRadioBtn SandanRadio;
	
	/// <summary>
	/// Needs at least five entries, one per life above three.
	/// </summary>
	public  GameObject[] heartIcon;
	
	private  int newBulletID = 0;
	
	public  ShopControl shopShow;
	
	/// <summary>
	/// Scratch fields reused by each FreshState loop; rankState is consumed one decimal digit per
	/// rank.
	/// </summary>
	private int rankState = 0;
	
	private int thisRankState = 0;

	private int rankIndex = 0;
	
	private Transform backTr;
	
	/// <summary>
	/// Index of the first rank whose digit is 5, or 9 when none is; rank N can be played only while
	/// N is not above it.
	/// </summary>
	private int maxRankAva;
	
	private bool isMaxFound = false;
	
	/// <summary>
	/// Only reset to false in TapMap handlers; while true, those handlers leave backGP's state
	/// alone.
	/// </summary>
	private bool isDirectBG = false;
	
	private SecurityCode Recode;
	
	/// <summary>
	/// Holds the last encrypted string just before it is written to PlayerPrefs.
	/// </summary>
	private string encryptedValue = "0";
	
	public virtual void Start ()
	{
		// Sets the shared MenuControl.isInitial flag on entry.
		MenuControl.isInitial = true;

		Recode = new SecurityCode();
		
		// Cached for the scene-change calls that push the back group to z 2.
		backTr = (Transform)backGP.gameObject.GetComponent(typeof(Transform));
		
		backTextRen.enabled = false;
		
		MoveMapLable();
		
		backGP.SetValueChangedDelegate(MapChoice);
		
		autoAim.SetValueChangedDelegate(AutoFreeSwitch);
			
		// In adventure mode, the rank panel of the current map moves to y 0 and the rest, plus the
		// banner, to y 30. Otherwise every rank panel is parked and the banner is shown.
		if(MenuControl.isAdventure == true){
			
			if(mapID == 0){
				
				SetPosY(ranksTrNew, 0);
				
				SetPosY(ranksTr3, 30);
				
				SetPosY(ranksTr2, 30);
				
				SetPosY(ranksTr1, 30);
				
			}else if(mapID == 1){
				
				SetPosY(ranksTr1, 0);
				
				SetPosY(ranksTr3, 30);
				
				SetPosY(ranksTr2, 30);
				
				SetPosY(ranksTrNew, 30);
				
			}else if(mapID == 2){
				
				SetPosY(ranksTr2, 0);
				
				SetPosY(ranksTr3, 30);
				
				SetPosY(ranksTr1, 30);
				
				SetPosY(ranksTrNew, 30);
				
			}else if(mapID == 3){
				
				SetPosY(ranksTr3, 0);
				
				SetPosY(ranksTr1, 30);
				
				SetPosY(ranksTr2, 30);
				
				SetPosY(ranksTrNew, 30);
			}
			
			SetPosY(bannerTr, 30);
			
		}else{
			
			SetPosY(ranksTr3, 30);
			
			SetPosY(ranksTr2, 30);
			
			SetPosY(ranksTr1, 30);
			
			SetPosY(ranksTrNew, 30);
			
			SetPosY(bannerTr, 0);
		}
		
		SetBackGP();
		
		FreshState();
		
		// The shop panel opens at once when MenuControl.isShop was set before this scene loaded.
		if(MenuControl.isShop == true){
			SetPosX(shopTr, 0);
		}else{
			SetPosX(shopTr, 100);
		}
		
		// Tags the first six list items with data 0 to 5, which ShowDialog, YesBUY and YesBuyFee
		// read back as the item index. This requires list.sceneItems to hold at least six items.
		for( int i = 0; i < 6; i++){
			
			((UIListItem)list.sceneItems[i].GetComponent(typeof(UIListItem))).data  = i ;
		}
		
		// Selects item 0 so SelectedItem is not empty when a buy dialog opens first.
		list.SetSelectedItem(0); 
		
		freshData();
		
		shopShow.FreshShopItem();	
		
		ShowHideUnlockDialog(false);

		YellowRadio = (UIRadioBtn)YellowNumIcon.GetComponent(typeof(UIRadioBtn));
		BRRadio = (UIRadioBtn)BRNumIcon.GetComponent(typeof(UIRadioBtn));
		FireRadio = (UIRadioBtn)FireNumIcon.GetComponent(typeof(UIRadioBtn));
		WaveRadio = (UIRadioBtn)WaveNumIcon.GetComponent(typeof(UIRadioBtn));
		GreenRadio = (UIRadioBtn)GreenNumIcon.GetComponent(typeof(UIRadioBtn));
		SandanRadio = (UIRadioBtn)SandanNumIcon.GetComponent(typeof(UIRadioBtn));
		
		suitToggleBtn = (UIStateToggleBtn)suitIcon.GetComponent(typeof(UIStateToggleBtn));
		suitToggleBtn.SetValueChangedDelegate(SuitOn);
		
		// suitFlag 1 maps to toggle state 0 and -1 to state 1, matching SuitOn; 0 leaves the
		// toggle as it is, and freshData hides the icon.
		if(MenuControl.suitFlag == 1)	suitToggleBtn.SetToggleState(0);
		else if(MenuControl.suitFlag == -1) suitToggleBtn.SetToggleState(1);
		
		// The saved bullet choice is restored before any radio delegate is registered, so
		// RadioButtonSelected is not attached yet while this runs.
		switch(MenuControl.currentBBID)
		{
			case 0:
				YellowRadio.Value = true;
				break;
			case 1:
				BRRadio.Value = true;
				break;
			case 2:
				FireRadio.Value = true;
				break;		
			case 3:
				WaveRadio.Value = true;
				break;
			case 4:
				GreenRadio.Value = true;
				break;
			case 5:
				SandanRadio.Value = true;
				break;
			default:
				YellowRadio.Value = true;			
				break;				
		}
		
		YellowRadio.SetValueChangedDelegate(RadioButtonSelected);
		BRRadio.SetValueChangedDelegate(RadioButtonSelected);
		FireRadio.SetValueChangedDelegate(RadioButtonSelected);
		WaveRadio.SetValueChangedDelegate(RadioButtonSelected);
		GreenRadio.SetValueChangedDelegate(RadioButtonSelected);
		SandanRadio.SetValueChangedDelegate(RadioButtonSelected);
		
		// RadioButtonSelected copies data into currentBBID, so these values must match the switch
		// above.
		YellowRadio.data = 0;
		BRRadio.data = 1;
		FireRadio.data = 2;
		WaveRadio.data = 3;
		GreenRadio.data = 4;
		SandanRadio.data = 5;

	}

	public virtual void Update () { 
			
				
		// GetKey is checked every frame, so holding Escape calls BackMenu on each frame until the
		// menu scene loads; it is ignored while the shop is open.
		if(Input.GetKey(KeyCode.Escape) && !MenuControl.isShop)	
			BackMenu();	
	}

	/// <summary>
	/// Any mapID outside 0 to 3 leaves backGP in its current state.
	/// </summary>
	public virtual void SetBackGP()
	{		
		switch(mapID)
		{
			case 0:
				backGP.SetToggleState("map0");
				break;		
			case 1:
				backGP.SetToggleState("map1");
				break;
			case 2:
				backGP.SetToggleState("map2");
				break;
			case 3:
				backGP.SetToggleState("map3");
				break;				
		}

		
	}
	
	public virtual void FreshState()
	{		
		// Reset on each call, so a map with no digit 5 allows all nine ranks.
		maxRankAva = 9;
		switch(mapID)
		{
			case 0:
			
				rankState = MenuControl.rankLevelNew;
				bluePublicSpeed = 1.2f;
				MoveMapLable();
							
				isMaxFound = false;
				
				// Reads rankLevelNew as nine decimal digits, least significant first, for ranks 1
				// to 9. For example 555555211 gives ranks 1 and 2 state 1, rank 3 state 2 and rank
				// 4 state 5. Rank 4 gets blank text and maxRankAva becomes 3. Each digit string is
				// used directly as a toggle state name.
				for( rankIndex = 0; rankIndex < 9; rankIndex++)
				{
					thisRankState = rankState % 10;
					rankState = rankState / 10;
					
					rankBtnNew[rankIndex].SetToggleState(thisRankState.ToString());
					
					// Only the first 5 sets maxRankAva; later 5s are blanked but leave the cap as
					// it is.
					if(thisRankState == 5 )
					{
						rankBtnNew[rankIndex].Text = " ";
						
						if(!isMaxFound){							
							isMaxFound = true;
							maxRankAva = rankIndex;
						}
					}else
						rankBtnNew[rankIndex].Text = (rankIndex + 1).ToString();
										
				}
				
				finalWave.Text = " " + MenuControl.finalWaveNew;
				
				highestScore.Text = " " + MenuControl.highestScoreNew;
				
				zuidabo.SetActiveRecursively(true);
				zuigaofen.SetActiveRecursively(true);
						
				startButton.SetActiveRecursively(true);
				suoButton.SetActiveRecursively(false);
				break;		
			case 1:
			
				rankState = MenuControl.rankLevel1;
				bluePublicSpeed = 1.2f;
				MoveMapLable();
							
				isMaxFound = false;
				
				for( rankIndex = 0; rankIndex < 9; rankIndex++)
				{
					thisRankState = rankState % 10;
					rankState = rankState / 10;
					
					rankBtn[rankIndex].SetToggleState(thisRankState.ToString());
					
					if(thisRankState == 5 )
					{
						rankBtn[rankIndex].Text = " ";
						
						if(!isMaxFound){							
							isMaxFound = true;
							maxRankAva = rankIndex;
						}
					}else
						rankBtn[rankIndex].Text = (rankIndex + 1).ToString();
					
				}
				
				finalWave.Text = " " + MenuControl.finalWave1;
				
				highestScore.Text = " " + MenuControl.highestScore1;
				
				zuidabo.SetActiveRecursively(true);
				zuigaofen.SetActiveRecursively(true);
						
				startButton.SetActiveRecursively(true);
				suoButton.SetActiveRecursively(false);
				break;
			case 2:
			
				rankState = MenuControl.rankLevel2;
				bluePublicSpeed = 1.4f;
				MoveMapLable();
				
				isMaxFound = false;
				
				for( rankIndex = 0; rankIndex < 9; rankIndex++)
				{					
					thisRankState = rankState % 10;
					rankState = rankState / 10;
										
					rankBtn2[rankIndex].SetToggleState(thisRankState.ToString());
					
					
					if(thisRankState == 5 )
					{
						rankBtn2[rankIndex].Text = " ";
						
						if(!isMaxFound){							
							isMaxFound = true;
							maxRankAva = rankIndex;
						}
					}else
						rankBtn2[rankIndex].Text = (rankIndex + 1).ToString();
				}
				
				// Map 2 is playable only when currentMaxLevel reaches 2. Otherwise the stats are
				// blanked and the start button is swapped for suoButton, although the rank buttons
				// are still drawn.
				if(MenuControl.currentMaxLevel >= 2)
				{
					finalWave.Text = " " + MenuControl.finalWave2;
				
					highestScore.Text = " " + MenuControl.highestScore2;					
					
					zuidabo.SetActiveRecursively(true);
					zuigaofen.SetActiveRecursively(true);
					
					startButton.SetActiveRecursively(true);
					suoButton.SetActiveRecursively(false);
				}else{
					finalWave.Text = " ";
				
					highestScore.Text = " " ;					
					
					zuidabo.SetActiveRecursively(false);
					zuigaofen.SetActiveRecursively(false);
					startButton.SetActiveRecursively(false);
					suoButton.SetActiveRecursively(true);					
				}
				break;	
			case 3:
			
				rankState = MenuControl.rankLevel3;
				bluePublicSpeed = 1.6f;
				MoveMapLable();
				
				isMaxFound = false;
				
				for( rankIndex = 0; rankIndex < 9; rankIndex++)
				{					
					thisRankState = rankState % 10;
					rankState = rankState / 10;
										
					rankBtn3[rankIndex].SetToggleState(thisRankState.ToString());
					
					
					if(thisRankState == 5 )
					{
						rankBtn3[rankIndex].Text = " ";
						
						if(!isMaxFound){							
							isMaxFound = true;
							maxRankAva = rankIndex;
						}
					}else
						rankBtn3[rankIndex].Text = (rankIndex + 1).ToString();
				}
				
				// Same gating as map 2, with a threshold of 3.
				if(MenuControl.currentMaxLevel >= 3)
				{
					finalWave.Text = " " + MenuControl.finalWave3;
				
					highestScore.Text = " " + MenuControl.highestScore3;					
					
					zuidabo.SetActiveRecursively(true);
					zuigaofen.SetActiveRecursively(true);
					
					startButton.SetActiveRecursively(true);
					suoButton.SetActiveRecursively(false);
				}else{
					finalWave.Text = " ";
				
					highestScore.Text = " " ;					
					
					zuidabo.SetActiveRecursively(false);
					zuigaofen.SetActiveRecursively(false);
					startButton.SetActiveRecursively(false);
					suoButton.SetActiveRecursively(true);					
				}
				break;			
		}
		
		if(isAutoAim == true)	autoAim.SetToggleState("on");

		else	autoAim.SetToggleState("off");
		
	}

	public virtual void TapMapNew()
	{
		mapID = 0;
		
		if(MenuControl.isAdventure == true){		
			SetPosY(ranksTrNew, 0);
			
			SetPosY(ranksTr3, 30);
			
			SetPosY(ranksTr2, 30);
			
			SetPosY(ranksTr1, 30);			
		}	
		
		// With isDirectBG false, the background toggle follows the tapped map; the flag is cleared
		// afterwards either way.
		if(!isDirectBG)		
			backGP.SetToggleState("map0");
		
		isDirectBG = false;
		
		MoveMapLable();
		
		FreshState();		
		
	}
	public virtual void TapMap1()
	{
		mapID = 1;
		
		if(MenuControl.isAdventure == true){		
			SetPosY(ranksTr1, 0);
			
			SetPosY(ranksTr3, 30);
			
			SetPosY(ranksTr2, 30);
			
			SetPosY(ranksTrNew, 30);			
		}	
		
		if(!isDirectBG)		
			backGP.SetToggleState("map1");
		
		isDirectBG = false;
		
		MoveMapLable();
		
		FreshState();		
	}
	
	public virtual void TapMap2()
	{
		mapID = 2;		
		
		if(MenuControl.isAdventure == true){		
			SetPosY(ranksTr2, 0);
			
			SetPosY(ranksTr3, 30);
			
			SetPosY(ranksTr1, 30);
			
			SetPosY(ranksTrNew, 30);			
		}	
		
		if(!isDirectBG)
			backGP.SetToggleState("map2");
		
		isDirectBG = false;
		
		MoveMapLable();
		
		FreshState();		
		
		// Runs after FreshState so the unlock dialog appears over an already refreshed map 2.
		ShowUnlockDialog();
		
		
	}
	
	public virtual void ShowUnlockDialog()
	{
		// Only shown when the player has reached exactly level 1, not below it.
		if(mapID == 2 && MenuControl.currentMaxLevel == 1)
			ShowHideUnlockDialog(true);		
	}
	
	public virtual void TapMap3()
	{
		mapID = 3;		
		
		if(MenuControl.isAdventure == true){		
			SetPosY(ranksTr3, 0);
			
			SetPosY(ranksTrNew, 30);
			
			SetPosY(ranksTr2, 30);
			
			SetPosY(ranksTr1, 30);			
		}	
		if(!isDirectBG)
			backGP.SetToggleState("map3");
		
		isDirectBG = false;
		
		MoveMapLable();
		
		FreshState();		
	}
	
	public virtual void TapRank1()
	{		
		// maxRankAva 3, for example, lets TapRank1 to TapRank3 load the level, while TapRank4 only
		// redraws the state. The same check with N is repeated in each TapRank handler.
		if(1 > maxRankAva ){
			FreshState();
		}else{	
			currentRank = 1;			
			// Pushing the back group to z 2 and enabling the back text is done before every scene
			// load in this class.
			SetPosZ(backTr, 2);		
			backTextRen.enabled = true;		
			Debug.Log("level" + mapID + "  " + currentRank);
			Application.LoadLevel("level" + mapID);
		}		
	}
	
	public virtual void TapRank2()
	{
		if(2 > maxRankAva ){
			FreshState();
		}else{	
			currentRank = 2;			
			SetPosZ(backTr, 2);		
			backTextRen.enabled = true;		
			Debug.Log("level" + mapID + "  " + currentRank);
			Application.LoadLevel("level" + mapID);
		}		
		
	}
	
	public virtual void TapRank3()
	{
		if(3 > maxRankAva ){
			FreshState();
		}else{	
			currentRank = 3;			
			SetPosZ(backTr, 2);		
			backTextRen.enabled = true;		
			Debug.Log("level" + mapID + "  " + currentRank);
			Application.LoadLevel("level" + mapID);
		}		
		
	}
	
	public virtual void TapRank4()
	{
		if(4 > maxRankAva ){
			FreshState();
		}else{	
			currentRank = 4;			
			SetPosZ(backTr, 2);		
			backTextRen.enabled = true;		
			Debug.Log("level" + mapID + "  " + currentRank);
			Application.LoadLevel("level" + mapID);
		}		
		
	}
	
	public virtual void TapRank5()
	{
		if(5 > maxRankAva ){
			FreshState();
		}else{	
			currentRank = 5;			
			SetPosZ(backTr, 2);		
			backTextRen.enabled = true;		
			Debug.Log("level" + mapID + "  " + currentRank);
			Application.LoadLevel("level" + mapID);
		}		
		
	}
	
	public virtual void TapRank6()
	{
		if(6 > maxRankAva ){
			FreshState();
		}else{	
			currentRank = 6;			
			SetPosZ(backTr, 2);		
			backTextRen.enabled = true;		
			Debug.Log("level" + mapID + "  " + currentRank);
			Application.LoadLevel("level" + mapID);
		}		
		
	}
	
	public virtual void TapRank7()
	{
		if(7 > maxRankAva ){
			FreshState();
		}else{	
			currentRank = 7;			
			SetPosZ(backTr, 2);		
			backTextRen.enabled = true;		
			Debug.Log("level" + mapID + "  " + currentRank);
			Application.LoadLevel("level" + mapID);
		}		
		
	}
	
	public virtual void TapRank8()
	{
		if(8 > maxRankAva ){
			FreshState();
		}else{	
			currentRank = 8;			
			SetPosZ(backTr, 2);		
			backTextRen.enabled = true;		
			Application.LoadLevel("level" + mapID);
		}		
		
	}
	
	public virtual void TapRank9()
	{
		if(9 > maxRankAva ){
			FreshState();
		}else{	
			currentRank = 9;			
			SetPosZ(backTr, 2);		
			backTextRen.enabled = true;		
			Application.LoadLevel("level" + mapID);
		}		
	}
	
	/// <summary>
	/// Moves the selected map's label to lableMoX and returns the others to lableOriX, all in local
	/// x.
	/// </summary>
	public virtual void MoveMapLable()
	{
		switch(mapID){
			
			case 1:
			
				SetLocalPosX(mapLableNew, lableOriX);								
			
				SetLocalPosX(mapLable1, lableMoX);
				
				SetLocalPosX(mapLable2, lableOriX);
				
				SetLocalPosX(mapLable3, lableOriX);
				break;
		
			case 2:
			
				SetLocalPosX(mapLableNew, lableOriX);								
			
				SetLocalPosX(mapLable1, lableOriX);
				
				SetLocalPosX(mapLable2, lableMoX); 
				
				SetLocalPosX(mapLable3, lableOriX);
				break;
			
			case 3:
			
				SetLocalPosX(mapLableNew, lableOriX);								
			
				SetLocalPosX(mapLable1, lableOriX);
				
				SetLocalPosX(mapLable2, lableOriX);
				
				SetLocalPosX(mapLable3, lableMoX);
				break;
			
			case 0:
			
				SetLocalPosX(mapLableNew, lableMoX);								
			
				SetLocalPosX(mapLable1, lableOriX);
				
				SetLocalPosX(mapLable2, lableOriX);
				
				SetLocalPosX(mapLable3, lableOriX);
				
				break;
					
		}		
	}	
	
	public virtual void BackMenu()
	{
					
		SetPosZ(backTr, 2);
		
		backTextRen.enabled = true;
		
		// Cleared so that the next entry into this scene does not open the shop.
		MenuControl.isShop = false;
		
		Application.LoadLevel("menu");		
		
	}
	
	/// <summary>
	/// Loads the current map without setting currentRank, so the previous value is kept.
	/// </summary>
	public virtual void StartSurvival()
	{
		SetPosZ(backTr, 2);
		
		backTextRen.enabled = true;
		
		Application.LoadLevel("level" + mapID);		
	}

	/// <summary>
	/// Maps the doubled state names such as "map11" back to "map1"; any other state is left as is.
	/// </summary>
	public virtual void MapChoice(IUIObject obj)
	{
		UIStateToggleBtn btn = (UIStateToggleBtn)obj;
		
		string tStateName = btn.StateName;
		

		switch(tStateName)
		{
			case "map11":
				backGP.SetToggleState("map1");
				break;		
			case "map22":
				backGP.SetToggleState("map2");
				break;
			case "map33":
				backGP.SetToggleState("map3");
				break;
			case "map00":
				backGP.SetToggleState("map0");
				break;				
		}		
	}

	public virtual void AutoFreeSwitch(IUIObject obj)
	{
		UIStateToggleBtn btn = (UIStateToggleBtn)obj;	
		
		string tStateName = btn.StateName;
		

		switch(tStateName)
		{
			case "on":
				isAutoAim = true;
				break;		
			case "off":
				isAutoAim = false;
				break;		
		}
	}
	
	public virtual void ShowDialog()
	{
		// Below level 2 the can-buy dialog opens instead of the purchase dialog.
		if(MenuControl.currentMaxLevel < 2){
			ShowHideCanBuy(true);
			return;
		}else{
			
		SetPosX(dialogTr, 0);		
		
		for(int i = 0; i < 6; i++){		
			
			// Null entries are skipped while hiding.
			if(buyTips[i])		
				buyTips[i].SetActive(false);			
		}		
		
		int itemDataNumber = (int)list.SelectedItem.Data;		
		
		if(itemDataNumber == 0)						
			buyTips[0].SetActive(true);
		
		else if(itemDataNumber == 1)		
			buyTips[1].SetActive(true);

		else if(itemDataNumber == 2)		
			buyTips[2].SetActive(true);

		else if(itemDataNumber == 3)		
			buyTips[3].SetActive(true);

		else if(itemDataNumber == 4)		
			buyTips[4].SetActive(true);

		else if(itemDataNumber == 5)		
			buyTips[5].SetActive(true);
		
		else if(itemDataNumber == 6)		
			buyTips[6].SetActive(true);
		
		else						
			buyTips[0].SetActive(true);
		}
	}
	
	/// <summary>
	/// MaxLifeNum values 3 to 8 each have a price, for example 5 gives 2500. Any other value,
	/// including below 3, falls back to 300.
	/// </summary>
	public virtual int BloodPrice()
	{		
		int tempPrice = 300;
		
		if(MenuControl.MaxLifeNum == 3)		
			tempPrice = 300;
		
		else if(MenuControl.MaxLifeNum == 4)		
			tempPrice = 900;
		
		else if(MenuControl.MaxLifeNum == 5)		
			tempPrice = 2500;
		
		else if(MenuControl.MaxLifeNum == 6)		
			tempPrice = 8000;
				
		else if(MenuControl.MaxLifeNum == 7)		
			tempPrice = 24000;
		
		else if(MenuControl.MaxLifeNum == 8)		
			tempPrice = 16777216;
		
			
		return tempPrice;
	}
	
	public virtual void ChangeBloodPrice(){}
		
		
	
	/// <summary>
	/// Item data 1 to 3 select fee index 4, 4 to 6 select 5, and so on in steps of three up to 15.
	/// Item 0 requests nothing, but the dialogs are still hidden.
	/// </summary>
	public virtual void YesBuyFee()
	{
		
		int itemDataNumber = (int)list.SelectedItem.Data;		
		
		if(itemDataNumber == 1 || itemDataNumber == 2 || itemDataNumber == 3)
		{		
			adControl.feeIndex = 4;
			adControl.PayFee();
		}
		else if(itemDataNumber == 4 || itemDataNumber == 5 || itemDataNumber == 6)
		{		
			adControl.feeIndex = 5;
			adControl.PayFee();
		}
		else if(itemDataNumber == 7 || itemDataNumber == 8 || itemDataNumber == 9)
		{		
			adControl.feeIndex = 6;
			adControl.PayFee();
		}
		else if(itemDataNumber == 10 || itemDataNumber == 11 || itemDataNumber == 12)
		{		
			adControl.feeIndex = 7;
			adControl.PayFee();
		}
		else if(itemDataNumber == 13 || itemDataNumber == 14 || itemDataNumber == 15)
		{		
			adControl.feeIndex = 8;
			adControl.PayFee();
		}
		
		
		HideAllDialog();
	}
	
	public virtual void YesBUY()
	{
		Debug.Log("...SelectedItem" + list.SelectedItem.Data);	

		newBulletID = 0;

		
		// Item data 0 to 5 map to fee indexes 3 to 8; other data skip the payment but still save
		// and redraw.
		int itemDataNumber = (int)list.SelectedItem.Data;		
		
		if(itemDataNumber == 0)
		{		
			adControl.feeIndex = 3;
			adControl.PayFee();			
		}
		else if(itemDataNumber == 1)
		{		
			adControl.feeIndex = 4;
			adControl.PayFee();
		}
		else if(itemDataNumber == 2)
		{		
			adControl.feeIndex = 5;
			adControl.PayFee();
		}
		else if(itemDataNumber == 3)
		{		
			adControl.feeIndex = 6;
			adControl.PayFee();
		}
		else if(itemDataNumber == 4)
		{		
			adControl.feeIndex = 7;
			adControl.PayFee();
		}
		else if(itemDataNumber == 5)
		{		
			adControl.feeIndex = 8;
			adControl.PayFee();
		}
		
		
		// Gold is re-encrypted and stored under "zjb" after the payment call, whether or not it
		// changed.
		encryptedValue = Recode.Encrypt(MenuControl.playerTotalGold.ToString());
		PlayerPrefs.SetString("zjb",encryptedValue);
		
		freshData();
		
		shopShow.FreshShopItem();

		if(newBulletID > 0)
			MenuControl.currentBBID = newBulletID;
		
		// Re-syncs the radio buttons to currentBBID; values outside 0 to 5 leave them untouched
		// here.
		switch(MenuControl.currentBBID)
		{
			case 0:
				YellowRadio.Value = true;
				break;
			case 1:
				BRRadio.Value = true;
				break;
			case 2:
				FireRadio.Value = true;
				break;		
			case 3:
				WaveRadio.Value = true;
				break;
			case 4:
				GreenRadio.Value = true;
				break;
			case 5:
				SandanRadio.Value = true;
				break;
		}
		
	}
	
	/// <summary>
	/// Out-of-range indexes are still stored in currentBBID, while the yellow radio is shown as
	/// selected.
	/// </summary>
	public virtual void SetCurBulletIndex(int index)
	{
		MenuControl.currentBBID = index;

		switch(MenuControl.currentBBID)
		{
			case 0:
				YellowRadio.Value = true;
				break;
			case 1:
				BRRadio.Value = true;
				break;
			case 2:
				FireRadio.Value = true;
				break;		
			case 3:
				WaveRadio.Value = true;
				break;
			case 4:
				GreenRadio.Value = true;
				break;
			case 5:
				SandanRadio.Value = true;
				break;
			default:
				YellowRadio.Value = true;			
				break;	
		}
	}
	
	public virtual void NoBUY()
	{
		
		Debug.Log("...SelectedItem" + list.SelectedItem.Data);	
		
		SetPosX(dialogTr, 100);

	}
	
	public virtual void ShowNoMoney()
	{		
		// Relative moves: each ShowNoMoney pulls the dialog 2 nearer on z and each NoBUYMoney
		// pushes it back by 2, so calls must pair up. HideAllDialog instead resets local z to 1.
		SetPosZ(dialogNoMoneyTr, dialogNoMoneyTr.position.z - 2);
		
		Debug.Log("ShowNoMoney");
	}
	
	/// <summary>
	/// Parks every dialog: the no-money one by local z and the others at x 100.
	/// </summary>
	public virtual void HideAllDialog()
	{
		SetLocalPosZ(dialogNoMoneyTr, 1);
		
		SetPosX(dialogTr, 100);
		
		SetPosX(dialogDownTr, 100);
		
		SetPosX(dialogCanBuy, 100);
	}
	
	public virtual void paymentCallback(string message)
	{
		// Only messages starting with "1" credit 1000 gold, play this object's audio and save the
		// total. Every other message is ignored.
		if(message.StartsWith("1")){
			
			MenuControl.playerTotalGold += 1000;
			
			audio.Play();
			
			encryptedValue = Recode.Encrypt(MenuControl.playerTotalGold.ToString());
			PlayerPrefs.SetString("zjb",encryptedValue);
			
			freshData();
		}
		
	}
	
	public virtual void NoBUYMoney()
	{
		SetPosZ(dialogNoMoneyTr, dialogNoMoneyTr.position.z + 2);		
		
		SetPosX(dialogTr, 100);
	}
	
	/// <summary>
	/// Inserts one comma before the last three digits. For example 12345 gives "12,345" and 1234567
	/// gives "1234,567". Values below 1000, including negatives, are printed plainly.
	/// </summary>
	public virtual string switchGold(int goldNum)
	{
		string tempGoldDisplay = string.Empty;
		
		if(goldNum >= 1000)
			tempGoldDisplay = string.Empty + (goldNum / 1000) + ","+ (goldNum / 100 %10) + (goldNum / 10 %10) + (goldNum % 10);
		else
			tempGoldDisplay = string.Empty + goldNum;
			
		return tempGoldDisplay;
	}
	
	public virtual void freshData()
	{
		int eachHeart = 0;
		
		totalGoldTx.Text = switchGold(MenuControl.playerTotalGold);
		
		// All five hearts are hidden first so that a lower MaxLifeNum also clears icons shown
		// earlier.
		for(  eachHeart = 0; eachHeart < 5; eachHeart++)		
			heartIcon[eachHeart].SetActiveRecursively(false);		
		
		// Shows MaxLifeNum minus 3 hearts, capped at five; for example MaxLifeNum 5 lights two.
		// Three or fewer lights none.
		for(  eachHeart = 0; eachHeart < MenuControl.MaxLifeNum - 3; eachHeart++){				
			if(eachHeart < 5)
				heartIcon[eachHeart].SetActiveRecursively(true);
		}	
		ChangeBloodPrice();
		
		if(MenuControl.suitFlag == 0)
			suitIcon.SetActiveRecursively(false);
		else
			suitIcon.SetActiveRecursively(true);
		
		
		// Each item count follows the same rule: zero or less hides the icon, 1 to 9999 shows "x"
		// plus the count, and 10000 or more shows "oo". The text is not updated while the icon is
		// hidden.
		if(MenuControl.currentBRNum <= 0)
			BRNumIcon.SetActiveRecursively(false);
		else if(MenuControl.currentBRNum < 10000 && MenuControl.currentBRNum > 0)
		{
			BRNumIcon.SetActiveRecursively(true);			
			BRNumTx.Text = "x" + MenuControl.currentBRNum;
		}else{			
			BRNumIcon.SetActiveRecursively(true);			
			BRNumTx.Text = "oo";
		}
		
		
		if(MenuControl.currentFireNum <= 0)
			FireNumIcon.SetActiveRecursively(false);
		else if(MenuControl.currentFireNum < 10000 && MenuControl.currentFireNum > 0)
		{
			FireNumIcon.SetActiveRecursively(true);			
			FireNumTx.Text = "x" + MenuControl.currentFireNum;
		}else{			
			FireNumIcon.SetActiveRecursively(true);			
			FireNumTx.Text = "oo";
		}
		
		if(MenuControl.currentWaveNum <= 0)
			WaveNumIcon.SetActiveRecursively(false);
		else if(MenuControl.currentWaveNum < 10000 && MenuControl.currentWaveNum > 0)
		{
			WaveNumIcon.SetActiveRecursively(true);			
			WaveNumTx.Text = "x" + MenuControl.currentWaveNum;
		}else{			
			WaveNumIcon.SetActiveRecursively(true);			
			WaveNumTx.Text = "oo";
		}
		
		
		if(MenuControl.currentGreenNum <= 0)
			GreenNumIcon.SetActiveRecursively(false);
		else if(MenuControl.currentGreenNum < 10000 && MenuControl.currentGreenNum > 0)
		{
			GreenNumIcon.SetActiveRecursively(true);			
			GreenNumTx.Text = "x" + MenuControl.currentGreenNum;
		}else{			
			GreenNumIcon.SetActiveRecursively(true);			
			GreenNumTx.Text = "oo";
		}
		
		if(MenuControl.currentSandanNum <= 0)
			SandanNumIcon.SetActiveRecursively(false);
		else if(MenuControl.currentSandanNum < 10000 && MenuControl.currentSandanNum > 0)
		{
			SandanNumIcon.SetActiveRecursively(true);			
			SandanNumTx.Text = "x" + MenuControl.currentSandanNum;
		}else{			
			SandanNumIcon.SetActiveRecursively(true);			
			SandanNumTx.Text = "oo";
		}
		
		
	}
	
	public virtual void freshItemState(){}
	
	/// <summary>
	/// Saves the bullet choice under "jbzd" and the suit flag under "sdtz", encrypted, before
	/// closing the shop panel.
	/// </summary>
	public virtual void ShopOut()
	{
		encryptedValue = Recode.Encrypt(MenuControl.currentBBID.ToString());
		PlayerPrefs.SetString("jbzd",encryptedValue);
		
		encryptedValue = Recode.Encrypt(MenuControl.suitFlag.ToString());
		PlayerPrefs.SetString("sdtz",encryptedValue);
		
		MenuControl.isShop = false;
		SetPosX(shopTr, 100);
	}
	
	public virtual void RadioButtonSelected(IUIObject obj)
	{
		UIRadioBtn btn = (UIRadioBtn)obj;
		// The cast relies on data being set in Start; it holds 0 to 5.
		MenuControl.currentBBID = (int)btn.data; 
	}
	
	/// <summary>
	/// x 0 is the shown position and x 100 the parked one, as with the other dialogs.
	/// </summary>
	public virtual void ShowHideUnlockDialog(bool isShow)
	{
		if(isShow){
			SetPosX(dialogDownTr, 0);
		}else{
			SetPosX(dialogDownTr, 100);
		}
	}
	
	public virtual void ShowHideCanBuy(bool isShow)
	{
		if(isShow){
			SetPosX(dialogCanBuy, 0);
		}else{
			SetPosX(dialogCanBuy, 100);
		}
	}
	
	public virtual void YesUnlock()
	{
		adControl.feeIndex = 2;
		adControl.PayFee();
	}
	
	public virtual void LaterUnlock()
	{
		ShowHideUnlockDialog(false);
	}
	
	public virtual void pointMessage(string message)
	{
		// int.Parse throws FormatException for text that is not an integer, so the value of
		// wanpuJifen is not changed.
		wanpuJifen = int.Parse(message);
	}
	
	
	
	
	/// <summary>
	/// Adds to the shared total, then saves and redraws in the same order as paymentCallback.
	/// </summary>
	public virtual void AddGold(int addedGold)
	{
		MenuControl.playerTotalGold += addedGold;
		
		encryptedValue = Recode.Encrypt(MenuControl.playerTotalGold.ToString());
		PlayerPrefs.SetString("zjb",encryptedValue);
		
		freshData();
	}
	
	public virtual void SuitOn(IUIObject obj)
	{
		UIStateToggleBtn btn = (UIStateToggleBtn)obj;	
		
		int tStateNum = btn.StateNum;
		

		// Toggle state 0 stores suitFlag 1 and state 1 stores -1, the inverse of the mapping in
		// Start.
		switch(tStateNum)
		{
			case 0:
				MenuControl.suitFlag = 1;
				break;		
			case 1:
				MenuControl.suitFlag = -1;
				break;		
		}
	}
	
	/// <summary>
	/// Transform.position returns a Vector3 copy, so each helper edits the copy and assigns it
	/// back; setting a component on the property directly does not compile.
	/// </summary>
	private static void SetPosX(Transform tr, float x)
	{
		Vector3 pos = tr.position;
		pos.x = x;
		tr.position = pos;
	}
	
	private static void SetPosY(Transform tr, float y)
	{
		Vector3 pos = tr.position;
		pos.y = y;
		tr.position = pos;
	}
	
	private static void SetPosZ(Transform tr, float z)
	{
		Vector3 pos = tr.position;
		pos.z = z;
		tr.position = pos;
	}
	
	private static void SetLocalPosX(Transform tr, float x)
	{
		Vector3 pos = tr.localPosition;
		pos.x = x;
		tr.localPosition = pos;
	}
	
	private static void SetLocalPosZ(Transform tr, float z)
	{
		Vector3 pos = tr.localPosition;
		pos.z = z;
		tr.localPosition = pos;
	}
}
