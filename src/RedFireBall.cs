/*
 * Moves an enemy projectile forward until lifeTime runs out and, on first overlap with the
 * Player-tagged collider, damages or slows the player through the PlayerCollision that OnEnable
 * looks up by tag.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public  class RedFireBall : MonoBehaviour
{
	// 初始化赋值部分
	public float speed = 5f;
	public float lifeTime = 1.5f;
	public GameObject explosionPrefab;

	// 本地需要被调用的部分
	private float bornTime;
	private PlayerCollision objPlayer;

	private Transform tr;
	private bool isHit;
	public LayerMask ignoreLayers;
	public float radius;
	// 当球体生成时，寻找场景中的组件对象
	public virtual void OnEnable()
	{
		tr = (gameObject.GetComponent(typeof(Transform)) as Transform);
		bornTime = Time.timeSinceLevelLoad;

		objPlayer = GameObject.FindWithTag("Player").GetComponent(typeof(PlayerCollision)) as PlayerCollision;
	}

	public virtual void Update()
	{
		if(Time.timeSinceLevelLoad >= bornTime + lifeTime)
		{
			Destroy(this.gameObject); 
		}
		else
		{
			if(speed>0)
				tr.position += tr.forward*speed*Time.deltaTime;
		}
		// 判定对象与玩家的击中
		if(isHit==false)
		{
			Collider[] hitColliders = Physics.OverlapSphere (tr.position, radius,~ignoreLayers.value);
			for (int i = 0; i < hitColliders.Length; i++) 
			{
				if(hitColliders[i].gameObject.tag == "Player")
				{
					if(speed>0)
					{
						// Destroy is deferred to the end of the frame, so the name check and the
						// calls below still run.
						Destroy(this.gameObject);
						if(gameObject.name=="snowBall(Clone)")
							objPlayer.StartCoroutine(objPlayer.slowSpeed());
						else
							objPlayer.harmFromEnemy();

					}
					else
					{
						// A stationary ball stays 0.5 s, long enough for delayHarm's 0.2 s delay
						// to finish on this object.
						Destroy(this.gameObject, 0.5f);
						StartCoroutine(delayHarm());
					}
					isHit = true;
					if(explosionPrefab!=null)
						Instantiate(explosionPrefab, tr.position, tr.rotation);
				}

			}
		}
		

	}

	public virtual IEnumerator delayHarm()
	{
		yield return new WaitForSeconds(0.2f);
		objPlayer.harmFromEnemy();
	}
}
