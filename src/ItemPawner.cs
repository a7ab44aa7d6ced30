/*
 * Spawns pickups from itemBag near the player on three timers measured with
 * Time.timeSinceLevelLoad. Weapon bags come first at 43 s, then every 56 s. Life bags come first
 * at 45 s, then every 49 s. Tank bags follow a schedule set by MenuControl.isAdventure and
 * MapSelect.currentRank. Each spawn calls setPawnPoint and adds 0.5 to every axis, so itemBag
 * needs at least eight entries. Start needs an object tagged Player that has a PlayerCollision.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemPawner : MonoBehaviour {
	public Transform[] itemBag;
	private PlayerCollision playerCol;
	private Transform playerTransform;
	private Vector3 pawnPoint;
	private float easyBulletTime;
	private float tankTime;
	private float lifeBagTime;
	private int bagID;
	private float randomNum;
	public ItemPawner(){
		easyBulletTime=43;
		tankTime=72;
		lifeBagTime=45;
	}
	// Use this for initialization
	public virtual void Start () {
		playerCol = (PlayerCollision) GameObject.FindWithTag ("Player").GetComponent(typeof(PlayerCollision));
		playerTransform = (Transform)playerCol.GetComponent(typeof(Transform));
		pawnPoint=new Vector3(2.5f,4f,1.2f);
	}
	
	// Update is called once per frame
	public virtual void Update () {
		// Forces a full garbage collection every 200 frames.
		if ((Time.frameCount % 200) == 0)System.GC.Collect();
		// Each pass spawns one bag and moves the threshold 56 s on: 43, 99, 155 and so on.
		if (Time.timeSinceLevelLoad > easyBulletTime) {
		
			setPawnPoint();
			randomNum=UnityEngine.Random.value;
			//pawn item according localtion and random number
			
			if(Time.timeSinceLevelLoad<50){
				// The value goes above 0.6 for bag 0 (40%), between 0.3 and 0.6 for bag 1, and 0.3
				// or below for bag 2.
				if(randomNum>0.6f){//blue
					bagID=0;
				}
				else if(randomNum<=0.6f&&randomNum>0.3f){//red
					bagID=1;
				}
				else//purple
					bagID=2;
				
				// A bag matching currentBBID - 1 moves to the next one, 0 to 1 to 2 to 0;
				// currentBBID 3 with bag 2 gives bag 0.
				if(MenuControl.currentBBID-1==bagID ){
					if(bagID==0 || bagID==1)
						bagID=bagID+1 ;
					else
						bagID=0;
				}
			}
			else{
				// Below 0.2 gives bag 3 (20%), below 0.5 gives bag 4 (30%), and anything else
				// gives bag 5 (50%).
				if(randomNum<0.2f){//earth
					bagID=3;
				}
				else if(randomNum>=0.2f && randomNum<0.5f){//ling
					bagID=4;
				}
				else//sand
					bagID=5;
				
				// Same substitution rule within bags 3 to 5, wrapping from 5 to 3.
				if(MenuControl.currentBBID-1==bagID ){
					if(bagID==3 || bagID==4)
						bagID=bagID+1 ;
					else
						bagID=3;
				}
			}

			Instantiate(itemBag[bagID], pawnPoint+ new Vector3(0.5f,0.5f,0.5f), itemBag[bagID].rotation);
			easyBulletTime+=56;
		}
		//pawn lifeBag
		if(Time.timeSinceLevelLoad > lifeBagTime){
			setPawnPoint();
			bagID=7;

			Instantiate(itemBag[bagID], pawnPoint+ new Vector3(0.5f,0.5f,0.5f), itemBag[bagID].rotation);
			lifeBagTime+=49;
			
		}
		//pawn tankBag
		if(Time.timeSinceLevelLoad > tankTime ){
				// In adventure mode on rank 7 or 8, bag 6 appears at 72 s and then every 213 s. On
				// other ranks tankTime never advances.
				if(MapSelect.currentRank==8 ||MapSelect.currentRank==7)//adventure
				if(MenuControl.isAdventure){
				setPawnPoint();
				bagID=6;
				
				Instantiate(itemBag[bagID], pawnPoint+ new Vector3(0.5f,0.5f,0.5f), itemBag[bagID].rotation);
				tankTime+=213;
				}
			// In normal mode the bag waits 15 s past tankTime: it first appears at 87 s, then
			// every 180 s.
			if(Time.timeSinceLevelLoad > tankTime + 15 ){
				if(!MenuControl.isAdventure){//normal
					setPawnPoint();
					bagID=6;
					
					Instantiate(itemBag[bagID], pawnPoint+ new Vector3(0.5f,0.5f,0.5f), itemBag[bagID].rotation);
					tankTime+=180;
				}
			}
			
		}
	}
	/// <summary>
	/// Spawns one life bag at once, in normal mode only, and leaves the lifeBagTime schedule
	/// unchanged.
	/// </summary>
	public virtual void pawnLifeBag (){
		if(!MenuControl.isAdventure){//normal
			setPawnPoint();
			bagID=7;
			
			Instantiate(itemBag[bagID], pawnPoint+ new Vector3(0.5f,0.5f,0.5f), itemBag[bagID].rotation);
		}
		
	}
	
	/// <summary>
	/// Places the point 2 to 3 units in x and 1 to 1.5 units in z from the player, on the side
	/// toward the origin. A player at (5, 0, -2) gets x from 2 to 3 and z from -1 to -0.5.
	/// </summary>
	public virtual void setPawnPoint (){
		//calculate pawn point
		if(playerTransform.position.x>=0)
			if(playerTransform.position.z>=0){
			pawnPoint.y=4f;
			pawnPoint.x=playerTransform.position.x-UnityEngine.Random.Range(2f,3f);
			pawnPoint.z=playerTransform.position.z-UnityEngine.Random.Range(1f,1.5f);
		}
		else{
			pawnPoint.y=4f;
			pawnPoint.x=playerTransform.position.x-UnityEngine.Random.Range(2f,3f);
			pawnPoint.z=playerTransform.position.z+UnityEngine.Random.Range(1f,1.5f);
		}
		else
			if(playerTransform.position.z>=0){
			pawnPoint.y=4f;
			pawnPoint.x=playerTransform.position.x+UnityEngine.Random.Range(2f,3f);
			pawnPoint.z=playerTransform.position.z-UnityEngine.Random.Range(1f,1.5f);
		}
		else{
			pawnPoint.y=4f;
			pawnPoint.x=playerTransform.position.x+UnityEngine.Random.Range(2f,3f);
			pawnPoint.z=playerTransform.position.z+UnityEngine.Random.Range(1f,1.5f);
		}
	}
	public virtual void Main(){
	}
}
