/*
 * Refreshes the shop screen: the suit entry is disabled and its three labels blanked once
 * MenuControl.suitFlag is not 0, and each weapon's three list items are disabled and nine labels
 * blanked once its MenuControl count reaches 10000.
 */
using UnityEngine;

[System.Serializable]
public  class ShopControl : MonoBehaviour
{
	public UIListItem suitItem;
	public UIListItem[] blueredItem;
	public UIListItem[] fireItem;
    public UIListItem[] greenItem;
    public UIListItem[] sandanItem;
    public UIListItem[] waveItem;
	public SpriteText[] bloodText;
	public SpriteText[] suitText;
	public SpriteText[] blueredText;
	public SpriteText[] fireText;
	public SpriteText[] greenText;
	public SpriteText[] sandanText;
	public SpriteText[] waveText;
	/// <summary>
	/// Field reused as the loop counter by every loop in FreshShopItem.
	/// </summary>
	private int tempID;



	// 更新购物界面
	public virtual void FreshShopItem()
	{
		if (MenuControl.suitFlag != 0)
		{
			if(suitItem!=null) suitItem.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			// suitText needs at least 3 entries.
			if(suitText[0]!=null) suitText[0].Text = " ";
			if(suitText[1]!=null) suitText[1].Text = " ";
            if (suitText[2] != null) suitText[2].Text = " ";
		}
		// A count of exactly 10000 already disables the entries, since the test is >=; lower
		// counts leave them unchanged.
		if (MenuControl.currentBRNum >= 10000)
		{
			// Each item array needs at least 3 entries and each text array at least 9, or these
			// loops throw IndexOutOfRangeException; null entries are skipped.
			for(tempID=0; tempID<3; tempID++)
			{
				if(blueredItem[tempID]!=null) blueredItem[tempID].SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			for(tempID=0; tempID<9; tempID++)
			{
				if(blueredText[tempID]!=null) blueredText[tempID].Text = " ";
			}
		}
		// The same rule repeats for fire, green, sandan and wave, each against its own MenuControl
		// count.
		if (MenuControl.currentFireNum >= 10000)
		{
			for(tempID=0; tempID<3; tempID++)
			{
				if(fireItem[tempID]!=null) fireItem[tempID].SetControlState(UIButton.CONTROL_STATE.DISABLED);
			}
			for(tempID=0; tempID<9; tempID++)
			{
				if(fireText[tempID]!=null) fireText[tempID].Text = " ";
			}
		}
        if (MenuControl.currentGreenNum >= 10000)
        {
            for (tempID = 0; tempID < 3; tempID++)
            {
                if (greenItem[tempID] != null) greenItem[tempID].SetControlState(UIButton.CONTROL_STATE.DISABLED);
            }
            for (tempID = 0; tempID < 9; tempID++)
            {
                if (greenText[tempID] != null) greenText[tempID].Text = " ";
            }
        }
        if (MenuControl.currentSandanNum >= 10000)
        {
            for (tempID = 0; tempID < 3; tempID++)
            {
                if (sandanItem[tempID] != null) sandanItem[tempID].SetControlState(UIButton.CONTROL_STATE.DISABLED);
            }
            for (tempID = 0; tempID < 9; tempID++)
            {
                if (sandanText[tempID] != null) sandanText[tempID].Text = " ";
            }
        }
        if (MenuControl.currentWaveNum >= 10000)
        {
            for (tempID = 0; tempID < 3; tempID++)
            {
                if (waveItem[tempID] != null) waveItem[tempID].SetControlState(UIButton.CONTROL_STATE.DISABLED);
            }
            for (tempID = 0; tempID < 9; tempID++)
            {
                if (waveText[tempID] != null)waveText[tempID].Text = " ";
            }
        }
        	
	}



}
