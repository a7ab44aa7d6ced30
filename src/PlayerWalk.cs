/*
 * Switches the player's model between a looping fire animation, shown for idleTime seconds, and
 * run, with a new fire window starting every runTime seconds.
 */
using UnityEngine;

[System.Serializable]// PlayerWalk
/* 类，实现玩家对象特有的动画播放 */
public  class PlayerWalk : MonoBehaviour
{
	// 动画组件
	public Animation animationTarget; 
	public float runTime;
	public float idleTime;
	private float nextTime;
	private bool wasFiring = true;
	public virtual void Start()
	{

		nextTime = 0;
		animationTarget.wrapMode = WrapMode.Loop;
		animationTarget["run"].speed = 0.9f;
		animationTarget["firerun"].speed = 0.9f;
    
	}

	public virtual void Update()
	{
		if(Time.timeSinceLevelLoad>nextTime&&Time.timeSinceLevelLoad<nextTime+idleTime)
		{
			// 播放攻击动作
			animationTarget.CrossFade("fire");
			wasFiring = true;
		}
		else
		{
			animationTarget.CrossFade("run");
			if(wasFiring==true)
			{
				// With runTime 3 and idleTime 1: fire during (0, 1), run until 3, fire during (3,
				// 4), and so on.
				nextTime = nextTime + runTime;
				wasFiring = false;
			}
		}
	}
}
