//Open Feint 控制类
using UnityEngine;


public class OpenFeintController : MonoBehaviour{

	string tempStr="";
	SecurityCode Decode;
	public OpenFeintController()
	{
		// The decoder is created in the constructor, not in Start, so it exists as soon as the
		// component object is built.
		Decode=new SecurityCode();
	}
	
	// Use this for initialization
	void Start () {

	}
	
	public void Init()
	{
	}
	
	public static void ViewDashboard()
	{
	}
	
	public static void ReportAchive(int achiveID, string obj, string callback)
	{	
	}
	
	public static void ReportScore(int leaderboard, int score)
	{
	}
	
}
