/*
 * Applies the reward selected by the static adControl.feeIndex when DoEgame is called, and then
 * resets that index. Each reward changes a static MenuControl value, stores it in PlayerPrefs
 * after passing it through ReCode.Encrypt, and refreshes whichever map, shop or GUI controllers
 * are assigned. Start must run before any case that stores a value, because ReCode is created
 * there. CancelDoEgame only closes dialogs and returns to the main menu.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

[Serializable]
public class Egame : MonoBehaviour {
	private string tt="-_-!";
	private SecurityCode ReCode;
	public MapSelect MapController;
	public ShopControl ShopController;
	public EZGUIControler EzController;
	public void Start(){
		ReCode = new SecurityCode ();
	}
	public virtual void DoEgame(string pre){
		// Holds each encrypted string just before it is stored; the initial value is never
		// written.
		string hashtext="0";
		switch (adControl.feeIndex){
		case 1:
			EzController.DoRelife();
			break;
		case 2:
			// The raise happens only while the level is below 2, so repeating this case cannot
			// take another 5 from rankLevel2.
			if(MenuControl.currentMaxLevel<2){
				MenuControl.currentMaxLevel=2;
				MenuControl.rankLevel2-=5;
				hashtext = ReCode.Encrypt(MenuControl.currentMaxLevel.ToString());
				PlayerPrefs.SetString("cjs",hashtext);
				hashtext = ReCode.Encrypt(MenuControl.rankLevel2.ToString());
				PlayerPrefs.SetString("cjer",hashtext);
				FreshMapState();
			}
			break;
		case 3:
			// The flag is saved only on its first change, but the shop is refreshed either way.
			if(MenuControl.suitFlag==0){
				MenuControl.suitFlag=1;
				hashtext = ReCode.Encrypt(MenuControl.suitFlag.ToString());
				PlayerPrefs.SetString("sdtz",hashtext);
			}
			FreshShopState();
			break;
		case 4:
			// Cases 4 to 8 each add 100000 to one counter, save it, and select bullet index 1 to 5
			// in the same order; a count of 20 becomes 100020.
			MenuControl.currentBRNum+=100000;
			hashtext = ReCode.Encrypt(MenuControl.currentBRNum.ToString());
			PlayerPrefs.SetString("hlzd",hashtext);
			FreshShopState();
			SetCurBullet(1);
			break;
		case 5:
			MenuControl.currentFireNum+=100000;
			hashtext = ReCode.Encrypt(MenuControl.currentFireNum.ToString());
			PlayerPrefs.SetString("hyzd",hashtext);
			FreshShopState();
			SetCurBullet(2);
			break;
		case 6:
			MenuControl.currentWaveNum+=100000;
			hashtext = ReCode.Encrypt(MenuControl.currentWaveNum.ToString());
			PlayerPrefs.SetString("bgzd",hashtext);
			FreshShopState();
			SetCurBullet(3);
			break;
		case 7:
			MenuControl.currentGreenNum+=100000;
			hashtext = ReCode.Encrypt(MenuControl.currentGreenNum.ToString());
			PlayerPrefs.SetString("lszd",hashtext);
			FreshShopState();
			SetCurBullet(4);
			break;
		case 8:
			MenuControl.currentSandanNum+=100000;
			hashtext = ReCode.Encrypt(MenuControl.currentSandanNum.ToString());
			PlayerPrefs.SetString("sdzd",hashtext);
			FreshShopState();
			SetCurBullet(5);
			break;
		default:
			break;
		}
		// Clearing the index makes a second call without a new feeIndex fall through to the
		// default case and do nothing.
		adControl.feeIndex=0;
	}
	public void CancelDoEgame(string pre){
		// The Unity object checks skip any controller that is not assigned.
		if(MapController)MapController.HideAllDialog ();
		if(EzController)EzController.MainMenu ();
	}
	public void FailDoEgame(string pre){
			
	}
	public virtual void FreshMapState(){
		if (MapController) {
			MapController.FreshState ();
			MapController.HideAllDialog ();
		}
		// Closes the unlock dialog whether or not a map controller exists.
		if(EzController)EzController.ShowHideUnlockDialog(false);
	}
	public virtual void FreshShopState(){
		if (MapController) {
			MapController.freshData();
			MapController.HideAllDialog();
		}
		if(ShopController)ShopController.FreshShopItem();
	}
	public virtual void SetCurBullet(int ind){
		if(MapController)MapController.SetCurBulletIndex(ind);
	}
	public virtual void Main(){
	}

}
