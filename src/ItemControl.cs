/*
 * Gives a pickup a 10 second life counted from when it is enabled. During the last 3 seconds its
 * material pulses between white and red. At the end it spawns destroyWave, plays destroySound and
 * removes itself. HitTank ends it early the same way, and isDestroyed stops either path from
 * running twice.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemControl : MonoBehaviour {
	
	public Transform destroyWave;
	public AudioClip destroySound;
	private float  bagPawnTime;
	private bool isDestroyed;
	private float bagLiveTime;
	
	private MeshRenderer bagRender ;
	private float bagFlashRate=1.5f;
	private Color colorStart = Color.white;
	private Color colorEnd = Color.red;
	private float duration = 1.0f;
	private float lerp;
	
	// Use this for initialization
	public virtual void OnEnable () {
		bagPawnTime=Time.timeSinceLevelLoad;
		bagRender = (MeshRenderer) gameObject.GetComponent(typeof(MeshRenderer));
		isDestroyed=false;
		bagLiveTime=10;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		if(!isDestroyed)
		if(Time.timeSinceLevelLoad > bagPawnTime + bagLiveTime-3 ){
			// At 8.2 s, 1.5 × 8.2 = 12.3 and PingPong(12.3, 1) is 0.3, so the color sits 30% of
			// the way toward red.
			lerp = Mathf.PingPong (bagFlashRate*Time.timeSinceLevelLoad, duration) / duration;
			bagRender.material.color=Color.Lerp(colorStart,colorEnd,lerp);
		}
		if(Time.timeSinceLevelLoad > bagPawnTime + bagLiveTime &&!isDestroyed){
			Instantiate(destroyWave, transform.position, transform.rotation);
			AudioSource.PlayClipAtPoint(destroySound, transform.position,1.2f);
			Destroy(gameObject,0.3f);
			isDestroyed=true;
		}
	}
	public virtual void HitTank (){
		isDestroyed=true;
		Instantiate(destroyWave, transform.position, transform.rotation);
		// Removing the rigidbody at once takes the item out of physics during the 0.1 second
		// delay.
		Destroy(rigidbody);
		Destroy(gameObject,0.1f);
		AudioSource.PlayClipAtPoint(destroySound, transform.position,1.2f);
	}
	public virtual void Main(){
	}
}
