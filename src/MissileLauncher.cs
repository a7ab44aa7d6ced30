/*
 * Fires projectile prefabs from this transform while firing is on, at most once per fireRate
 * seconds. StartFire and StopFire switch firing and the muzzle flashes, changeWeapon picks the
 * prefab, and turnOffBullet halts spawning without clearing the fire flag.
 */
using UnityEngine;

public class MissileLauncher : MonoBehaviour {
	
	public Rigidbody[] projectile;

   
	public Transform gunflash;
	
	public int speed =20;   
	public float fireRate = 0.2f;
	float nextFire =0f;    

	bool fire =false;   
	
	bool bulletIsOn=true;
	
	int weaponID;

	MeshRenderer flashLeftRender;
	MeshRenderer flashRightRender;
	
	
	
	// Use this for initialization
	void Start () {
		// Both muzzle-flash objects are looked up by name once, so they must exist when Start
		// runs.
		flashLeftRender=(MeshRenderer)GameObject.Find("L_muzzleFlash").GetComponent(typeof(MeshRenderer));
		flashRightRender=(MeshRenderer)GameObject.Find("R_muzzleFlash").GetComponent(typeof(MeshRenderer));

		flashRightRender.enabled=false;
		flashLeftRender.enabled=false;
	}
	
	// Update is called once per frame
	void Update () {
	
		   
		if(fire &&	Time.timeSinceLevelLoad > nextFire && bulletIsOn) {  
   
				nextFire = Time.timeSinceLevelLoad + fireRate;   
				// weaponID indexes projectile directly; a value outside the array throws when the
				// shot is spawned.
				Rigidbody missiles =(Rigidbody)Instantiate(projectile[weaponID],transform.position,transform.rotation);     
			  
				missiles.velocity=transform.TransformDirection(new Vector3(0,0,speed));	  
				Physics.IgnoreCollision(missiles.collider,transform.root.collider);
				// Each projectile is removed 0.3 s after spawning, so it travels about speed ×
				// 0.3, e.g. 20 × 0.3 = 6 units.
				Destroy(missiles.gameObject,0.3f);
		  }

			
	}
	
	public void StartFire()  
	{  
		fire = true;  
		if(bulletIsOn)
		{
			flashRightRender.enabled=true;
			flashLeftRender.enabled=true;

		}

	} 
	
	public void StopFire()  
	{  
		fire =false;  
		flashRightRender.enabled=false;
		flashLeftRender.enabled=false;

	}    
	
	public void changeWeapon(int i)
	{
		weaponID=i;
	}
	
	public void turnOnBullet()
	{
		bulletIsOn=true;
	}
	
	public void turnOffBullet()
	{
		bulletIsOn=false;
	}
	
}
