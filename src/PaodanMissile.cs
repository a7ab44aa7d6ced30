/*
 * Moves a projectile forward at speed each frame. When it hits something, or when lifeTime seconds
 * have passed since it was last enabled, it replaces itself with an explosion and removes itself
 * through Spawner.Destroy.
 */
using UnityEngine;

public class PaodanMissile : MonoBehaviour {
	
	public float speed =10;
	
	public float lifeTime=0.6f;
	private float spawnTime;
	
	public int harmDegree;
	
	public Transform explosion;
	
	private Transform tr;
	private BoxCollider _boxcollider;

	public void OnCollisionEnter (Collision collision) 
	{			
		Spawner.Destroy(gameObject);
		
		ContactPoint contact=collision.contacts[0];

		// The explosion is turned so that its up axis follows the surface normal at the first
		// contact point.
		Quaternion rotation=Quaternion.FromToRotation(Vector3.up,contact.normal);
		
		Instantiate(explosion,contact.point,rotation);

	}
	
	public void OnEnable()  
	{  
		tr = transform;  
		_boxcollider=(BoxCollider)gameObject.GetComponent(typeof(BoxCollider));
		// Resetting spawnTime on every enable restarts the lifetime each time the object is
		// reactivated.
		spawnTime=Time.timeSinceLevelLoad;
	}
	
	public void Update () {
		tr.position = tr.position + tr.forward * speed * Time.deltaTime;
		
		// Example: enabled at 3.0 s with lifeTime 0.6, it explodes on the first frame after 3.6 s,
		// at its current position and rotation.
		if(Time.timeSinceLevelLoad>spawnTime+lifeTime){
			Spawner.Destroy(gameObject);
			
			Instantiate(explosion,tr.position,tr.rotation);
		}
	}
	
}
