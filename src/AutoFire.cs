/*
 * Fires projectiles on a cooldown while firing is on, picking the prefab, muzzle flash, sound and
 * fire rate by a weapon index taken from MenuControl.currentBBID. OnStartFire and OnStopFire
 * switch firing, the flash and the audio on and off. Update blinks the flash and spawns shots, and
 * calls changeWeapon to reset the index and shot count when the count runs out. Every array here
 * is indexed by weaponID, so each needs an entry for every index in use.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AutoFire : MonoBehaviour {

	public	GameObject[] 	bulletPrefab;
	public 	GameObject[] 	muzzleFlashFront;
	
	public Transform spawnPoint;
	public float 	 frequency=7;
	public bool		 firing= false;
	public ParticleEmitter danke;
	
	public AudioClip[] bulletSound; 
	private float lastFireTime = -1;
	private int weaponID;
	public float flashRate=3;
	
	private int currentBulletNumber;
	private bool bulletIsOn=true;
	private Transform tr;
	private float[] currentFre;
	private MeshRenderer flashRender;
	private bool isFlashSee=true;
	
	public void Start () {
	    // unset spawn point
		if (spawnPoint == null)
			spawnPoint = transform;
		danke.emit=false;//particle emitter
		tr = transform;
		// Shots per second for weapon indices 0 to 5; weaponID must stay in this range.
		currentFre=new float[]{7,10,6,4.5f,4.5f,4};
		weaponID=MenuControl.currentBBID;
		frequency=currentFre[weaponID];
		flashRender=muzzleFlashFront[weaponID].GetComponent(typeof(MeshRenderer)) as MeshRenderer;
		currentBulletNumber=16777216;
	}
	
	public void Update () {
		
		if (firing) {
			// With flashRate 3 the flash mesh flips between visible and hidden on every third
			// frame.
			if(bulletIsOn && Time.frameCount%flashRate==0)
			{
				isFlashSee=!isFlashSee;
				if(flashRender)//mesh
				  flashRender.enabled=isFlashSee;
			}
			// With frequency 7 a shot fires at most once every 1/7, about 0.143, seconds.
			if (Time.timeSinceLevelLoad > lastFireTime + 1.0f / frequency && bulletIsOn){//cooldown time
				lastFireTime = Time.timeSinceLevelLoad;//update cooldown time
				currentBulletNumber--;
				if(currentBulletNumber<1)
				{
					// When the count runs out the weapon is reset to the menu choice with a fresh
					// count, so the check below still passes and this frame still fires.
					changeWeapon(MenuControl.currentBBID,16777216);
				}
				if(currentBulletNumber>0)
				{
					Spawner.Spawn(bulletPrefab[weaponID], spawnPoint.position, spawnPoint.rotation );
					if(weaponID==5)
					{
						// Index 5 also fires two side shots; adding half the right vector turns
						// each about 26.6 degrees off forward.
						Spawner.Spawn ( bulletPrefab[weaponID],spawnPoint.position,Quaternion.LookRotation(spawnPoint.forward+spawnPoint.right/2));
						Spawner.Spawn ( bulletPrefab[weaponID],spawnPoint.position,Quaternion.LookRotation(spawnPoint.forward-spawnPoint.right/2));
					}			
				}
			}
			if(bulletIsOn && (weaponID==0 || weaponID==1))
			{
				danke.emit=true;
			}else
				danke.emit=false;
		}
	}
	

		
	public void OnStartFire () {
		firing = true;
		if (bulletIsOn && gameObject.active==true) {
			muzzleFlashFront[weaponID].active=true;	
			flashRender=muzzleFlashFront[weaponID].GetComponent(typeof(MeshRenderer)) as MeshRenderer;
			if (audio) {
				audio.clip = bulletSound[weaponID]; 
				audio.Play();
			}
		}
	}
	
	public void OnStopFire () {
		firing = false;
		muzzleFlashFront[weaponID].active=false;
		danke.emit=false;
		if (audio) 
			audio.Stop();
	}
	
	public void changeWeapon(int i,int bulletNum)
	{
		bulletIsOn=true;
		// The old flash must be hidden before weaponID is overwritten, or it would stay on.
		muzzleFlashFront[weaponID].active=false;
		weaponID=i;
		if(firing && gameObject.active==true)
			muzzleFlashFront[weaponID].active=true;
		currentBulletNumber=bulletNum;
		frequency=currentFre[weaponID];
		flashRender=muzzleFlashFront[weaponID].GetComponent(typeof(MeshRenderer)) as MeshRenderer;
		
	}
	public void turnOnBullet()
	{
		bulletIsOn=true;
	}
	
	public void turnOffBullet()
	{
		bulletIsOn=false;
		muzzleFlashFront[weaponID].active=false;
	}
	public void BackToChicken()
	{
		int i;
		for(i=0;i<6;i++)
		{
			muzzleFlashFront[i].active=false;
		}
		changeWeapon(MenuControl.currentBBID,16777216);
		frequency=currentFre[MenuControl.currentBBID];
		
	}
}
