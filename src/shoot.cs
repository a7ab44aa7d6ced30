/*
 * Creates a copy of fireBulletPrefab at this object's current position and rotation whenever
 * shootBullet is called.
 */
using UnityEngine;

[System.Serializable]
public class shoot : MonoBehaviour {
	
	public float           Speed = 3;            
	public Transform       fireBulletPrefab;	
	
	
	public void shootBullet(){

		Instantiate(fireBulletPrefab, transform.position, transform.rotation);
	}
}
