/*
 * Moves a bullet along its forward axis at speed units per second and hands it to Spawner.Destroy
 * after 0.4 s.
 */
using UnityEngine;

[System.Serializable]
public  class SimpleBullet : MonoBehaviour
{
	// 初始化赋值部分
	public float speed = 10;
	private float lifeTime = 0.4f;
    // 游戏角色伤害值  普通敌人可伤害于玩家的子弹的威力系数一律是1
    public int harmDegree;

	// 本地需要被调用的部分
	private float spawnTime;

	private Transform tr; 
	private BoxCollider _boxcollider; 
	public virtual void OnEnable()
	{
		tr = transform;
		_boxcollider = (gameObject.GetComponent(typeof(BoxCollider)) as BoxCollider);
		// Reset in OnEnable, so each enable gets a full lifetime.
		spawnTime = Time.timeSinceLevelLoad;
	}

	public virtual void Update()
	{
		tr.position += tr.forward*speed*Time.deltaTime;
		if (Time.timeSinceLevelLoad > spawnTime + lifeTime) 
		{
			Spawner.Destroy(gameObject); 
		}
	}
}
