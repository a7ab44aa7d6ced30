/*
 * Holds the game's saved settings in static fields, so their values survive loading other scenes,
 * and also runs the main menu. On the first Start it fills those fields from PlayerPrefs,
 * decrypting each stored string through SecurityCode and parsing it as an int. Menu buttons set
 * isAdventure or isShop and then load the "map" scene, which reads those flags. The tu0, tu1 and
 * tu2 panels are shown one at a time by moving them in y. isInTur, set by the Show methods and
 * cleared by BackTu, decides whether Escape closes a panel or quits.
 */
using UnityEngine;

public class MenuControl : MonoBehaviour {
	
	public static bool isShop=false;	//游戏场景，1代表进入商店场景，0代表游戏场景
	
	public static int finalWaveNew=0;      //Survival新模式最高波数
	public static int highestScoreNew=0;	//生存新模式最高分
	public static int finalWave1=0;		//Survival第1种模式的最高波数
	public static int highestScore1=0;		//Survival第1种模式的最高分
	public static int finalWave2=0;			//Survival第2种模式的最高波数
	public static int highestScore2=0;		//Survival第2种模式的最高分
	public static int finalWave3=0;			//Survival第3种模式的最高波数
	public static int highestScore3=0;		//Survival第3种模式的最高分
	
	/// <summary>
	/// These static values are only starting defaults; Start overwrites them from saved data while
	/// isInitial is false.
	/// </summary>
	public static int playerTotalGold=100;	//玩家的金豆总数量
	public static int currentBRNum=0;	//（玩家已经解锁的）火箭的当前数量（玩家购买放空的情况）
	public static int currentFireNum=0;	//（玩家已经解锁的）火焰弹的当前数量（玩家购买放空的情况）
	public static int currentWaveNum=0;	//（玩家已经解锁的）波波炸弹的当前数量（玩家购买放空的情况）
	public static int currentGreenNum=0;	//（玩家已经解锁的）绿激光的当前数量（玩家购买放空的情况）
	public static int currentSandanNum=0;	//（玩家已经解锁的）三连火弹的当前数量（玩家购买放空的情况）
	public static int isShowDownOnce=0;		//游戏中道具的提示，是不是只弹下去一次，0代表弹下去提示框，1代表不再弹
	
	public static bool isAdventure=true;	//模式的选择，true代表冒险模式，false代表生存模式
	public static int suitFlag=0;	//0代表穿新的士兵套装，1代表穿原来的套装
	public static int currentMaxLevel=1;	//冒险模式当前最大的关卡（对应于maincamera的currentLevel）
	public static int maxRankNum=1;	//冒险模式当前最大的关卡（对应于maincamera的currentLevel）
	
	public static int rankLevelNew=1555555550;	//新方案：十进制的10位数字对应关卡（0,1）
	public static int rankLevel1=1555555550;	//方案一，十进制的10位数字对应关卡
	public static int rankLevel2=1555555555;	//方案二，十进制的10位数字对应关卡
	public static int rankLevel3=1555555555;	//方案三，十进制的10位数字对应关卡
	public static int MaxLifeNum=3;		//最大生命数，商店的1000元改变，商店初始为3
	public static int currentBBID=0;	//当前道具购买和装备状态的数字标志，0代表没购买，1代表已经购买，2代表已经装备
	
	public Transform tu0;
	public Transform tu1;
	public Transform tu2;
	public Transform runda;
	
	private string tempStr="";
	/// <summary>
	/// True while one of the tu panels is raised; Update then treats Escape as a request to close
	/// it.
	/// </summary>
	private bool isInTur=false;
	/// <summary>
	/// Time of the last BackTu call, used to keep the same Escape press from also quitting.
	/// </summary>
	private float tempTimeEscape=0f;
	public static bool isInitial=false;
	
	private SecurityCode Decode;
	// Use this for initialization
	void Start () {
		Decode=new SecurityCode();
		if(!isInitial)	//如果没初始化过才执行
		{
			//读取本子上存储的情况，给脚本上的变量赋值
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("jbzd"));
			if(tempStr=="N/A"){tempStr="0";}
			currentBBID=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("hlzd"));
			if(tempStr=="N/A"){tempStr="0";}
			currentBRNum=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("hyzd"));
			if(tempStr=="N/A"){tempStr="0";}
			currentFireNum=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("bgzd"));
			if(tempStr=="N/A"){tempStr="0";}
			currentWaveNum=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("lszd"));
			if(tempStr=="N/A"){tempStr="0";}
			currentGreenNum=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("sdzd"));
			if(tempStr=="N/A"){tempStr="0";}
			currentSandanNum=int.Parse(tempStr);

			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("sdtz"));
			if(tempStr=="N/A"){tempStr="0";}
			suitFlag=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("sms"));
			if(tempStr=="N/A"){tempStr="3";}
			MaxLifeNum=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("zjb"));
			// A missing gold entry becomes 0 here, not the 100 that the field initializer gives.
			if(tempStr=="N/A"){tempStr="0";}
			playerTotalGold=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("cjs"));
			if(tempStr=="N/A"){tempStr="1";}
			currentMaxLevel=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("zdg"));
			if(tempStr=="N/A"){tempStr="1";}
			maxRankNum=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("cjxi"));
			if(tempStr=="N/A"){tempStr="1555555550";}
			rankLevelNew=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("cjyi"));
			if(tempStr=="N/A"){tempStr="1555555550";}
			rankLevel1=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("cjer"));
			if(tempStr=="N/A"){tempStr="1555555555";}
			rankLevel2=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("cjsa"));
			if(tempStr=="N/A"){tempStr="1555555555";}
			rankLevel3=int.Parse(tempStr);

			tempStr=Decode.Decrypt(PlayerPrefs.GetString("zhxi"));
			if(tempStr=="N/A"){tempStr="0";}
			finalWaveNew=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("zgxi"));
			if(tempStr=="N/A"){tempStr="0";}
			highestScoreNew=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("zhyi"));
			if(tempStr=="N/A"){tempStr="0";}
			finalWave1=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("zgyi"));
			if(tempStr=="N/A"){tempStr="0";}
			highestScore1=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("zher"));
			if(tempStr=="N/A"){tempStr="0";}
			finalWave2=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("zger"));
			if(tempStr=="N/A"){tempStr="0";}
			highestScore2=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("zhsa"));
			if(tempStr=="N/A"){tempStr="0";}
			finalWave3=int.Parse(tempStr);
			
			tempStr=Decode.Decrypt(PlayerPrefs.GetString("zgsa"));
			if(tempStr=="N/A"){tempStr="0";}
			highestScore3=int.Parse(tempStr);
			
			adControl.iniAdControl();
			//出场动画
			// runda is placed at y=0 here and moved to y=10 by Update after 1.2 s, so it shows
			// only briefly on the first load.
			Vector3 runPos=runda.position;
			runPos.y=0;
			runda.position=runPos;
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		//出场动画
		if(Time.timeSinceLevelLoad>1.2f)
		{
			Vector3 runPos=runda.position;
			runPos.y=10;
			runda.position=runPos;
		}
		
		// Escape is ignored for the first 0.7 s of the scene.
		if(Time.timeSinceLevelLoad>0.7f)
		{
			if(Input.GetKey(KeyCode.Escape))
			{
				// GetKey is true on every frame the key is held, so holding Escape keeps calling
				// BackTu and refreshing tempTimeEscape; quitting needs no open panel and more than
				// 0.8 s since the last BackTu. Example: BackTu at 5.0 s and Escape still held at
				// 5.5 s: 5.5 is not above 5.8, so BackTu runs again and the window restarts.
				if(isInTur==false && Time.timeSinceLevelLoad>tempTimeEscape+0.8f)
					Application.Quit();
				else
					BackTu();
			}	
		}
		
	}
	
	public void QuitGame()  //退出游戏
	{
		Application.Quit();
	}
	
	public void ClickCircle()	//冒险模式
	{
		// isAdventure is static, so the value set here is still there when the "map" scene loads.
		isAdventure=true;
		Application.LoadLevel("map");//加载主要场景
	}
	
	public void ClickSurvival()	//生存模式
	{
		isAdventure=false;
		Application.LoadLevel("map");//加载主要场景
	}
	
	public void ClickShop()	//商店
	{
		// Leaves isAdventure as it was, so only isShop changes before the map scene loads.
		isShop=true;
		Application.LoadLevel("map");//加载主要场景
	}
	
	public void DeleteData()  //删除数据
	{
		// Clears every PlayerPrefs key, but the static fields already in memory keep their values.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}
	
	public void ShowTu0()  //tu0显示出来
	{
		// tu0 is raised to y=0 and the other two are sent to y=10, the same spot where BackTu
		// hides them.
		Vector3 tu0Pos=tu0.position;
		tu0Pos.y=0;
		tu0.position=tu0Pos;
		
		Vector3 tu2Pos=tu2.position;
		tu2Pos.y=10;
		tu2.position=tu2Pos;
		
		Vector3 tu1Pos=tu1.position;
		tu1Pos.y=10;
		tu1.position=tu1Pos;
		
		// Makes the next Escape close this panel instead of quitting.
		isInTur=true;
	}
	
	public void ShowTu1()  //tu1显示出来
	{
		Vector3 tu1Pos=tu1.position;
		tu1Pos.y=1.65f;
		tu1.position=tu1Pos;
		
		Vector3 tu2Pos=tu2.position;
		tu2Pos.y=10;
		tu2.position=tu2Pos;
		
		Vector3 tu0Pos=tu0.position;
		tu0Pos.y=10;
		tu0.position=tu0Pos;
		
		isInTur=true;
	}
	
	public void ShowTu2()  //tu2显示出来
	{
		Vector3 tu2Pos=tu2.position;
		tu2Pos.y=1.8f;
		tu2.position=tu2Pos;
		
		Vector3 tu1Pos=tu1.position;
		tu1Pos.y=10;
		tu1.position=tu1Pos;
		
		Vector3 tu0Pos=tu0.position;
		tu0Pos.y=10;
		tu0.position=tu0Pos;
		
		isInTur=true;
	}
	
	public void BackTu()  //隐藏所有tu
	{
		Vector3 tu2Pos=tu2.position;
		tu2Pos.y=10;
		tu2.position=tu2Pos;
		
		Vector3 tu1Pos=tu1.position;
		tu1Pos.y=10;
		tu1.position=tu1Pos;
		
		Vector3 tu0Pos=tu0.position;
		tu0Pos.y=10;
		tu0.position=tu0Pos;
		
		isInTur=false;
		// Recording the time here starts the 0.8 s window in Update during which Escape cannot
		// quit.
		tempTimeEscape=Time.timeSinceLevelLoad;
	}
	
	public void MoreGame()	//更多游戏
	{
		// Opens the page in the device's browser through Application.OpenURL.
		Application.OpenURL("http://play.cn/");
	}
	
}
