/*
 * A tower that stays hidden and ignores hits until setTowerActive raises it with a life and a time
 * span. While it is up, each frame checks life first and then time. Below 1 life it pays the
 * player 70 score and hides; past its time it hides with no score. Otherwise it spawns a fireball
 * aimed at the player every fireRate seconds, the first one fireRate after raising. A hit tagged
 * bullet costs its harmDegree, or 8 without a SimpleBullet, and goes back through Spawner.Destroy.
 */
using UnityEngine;

[System.Serializable]
public class TowerLauncher : MonoBehaviour {
	public GameObject fireBall;
	public Transform firePoint;
	public float fireRate = 2;
	private int currentLife;
	private float downTime;
	private float nextFireTime;
	private bool isUp;
	private GameObject objPlayer;
	private PlayerCollision playerCol;

	public virtual void Start () {
		objPlayer = GameObject.FindWithTag("Player");
		playerCol = objPlayer.GetComponent(typeof(PlayerCollision)) as PlayerCollision;
		if(firePoint == null) firePoint = transform;
		// A spawner may already have raised the tower before this Start.
		if(!isUp) ShowTower(false);
	}

	public virtual void Update () {
		if(!isUp) return;
		if(currentLife < 1){
			playerCol.addScore(70);
			ShowTower(false);
			return;
		}
		if(Time.timeSinceLevelLoad > downTime){
			ShowTower(false);
			return;
		}
		if(Time.timeSinceLevelLoad > nextFireTime){
			nextFireTime = Time.timeSinceLevelLoad + fireRate;
			Spawner.Spawn(fireBall, firePoint.position, Quaternion.LookRotation(objPlayer.transform.position - firePoint.position));
		}
	}

	public virtual void OnCollisionEnter (Collision hit) {
		if(!isUp || hit.gameObject.tag != "bullet") return;
		SimpleBullet sb = hit.gameObject.GetComponent(typeof(SimpleBullet)) as SimpleBullet;
		if(sb) currentLife -= sb.harmDegree;
		else currentLife -= 8;
		Spawner.Destroy(hit.gameObject);
	}

	public virtual void setTowerActive (int towerLife, float activeTime) {
		currentLife = towerLife;
		downTime = Time.timeSinceLevelLoad + activeTime;
		nextFireTime = Time.timeSinceLevelLoad + fireRate;
		ShowTower(true);
	}

	public virtual void paodanHarm () {
		// A hidden tower takes no shell damage, so a raise always starts from the life it is
		// given.
		if(isUp) currentLife -= 20;
	}

	// The "Towers" object stays active so that GameObject.Find keeps finding it; only its look
	// and its hits are switched.
	private void ShowTower (bool up) {
		isUp = up;
		if(renderer) renderer.enabled = up;
		if(collider) collider.enabled = up;
	}
}
