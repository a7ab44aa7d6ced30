using UnityEngine;

[System.Serializable]
public class paodanLauncher : MonoBehaviour {
	public GameObject paodan;
	public Transform[] spawnPoints;
	public float fireRate = 0.5f;
	private bool firing = false;
	private bool paodanIsOn = false;
	private float lastFireTime = -1;

	public virtual void Update () {
		if(firing && paodanIsOn && Time.timeSinceLevelLoad > lastFireTime + fireRate){
			lastFireTime = Time.timeSinceLevelLoad;
			// Enemies tell the shells apart by name, "<prefab>(Clone)<spawn point>", so they are
			// made with Instantiate and renamed rather than taken from the pool.
			for(int i = 0; i < spawnPoints.Length; i++){
				GameObject shell = Instantiate(paodan, spawnPoints[i].position, spawnPoints[i].rotation) as GameObject;
				shell.name = paodan.name + "(Clone)" + i;
			}
		}
	}

	public virtual void StartFire () {
		firing = true;
	}

	public virtual void StopFire () {
		firing = false;
	}

	public virtual void turnOnPaodan () {
		paodanIsOn = true;
	}

	public virtual void turnOffPaodan () {
		paodanIsOn = false;
	}

	public virtual void PaoToFire () {
		paodanIsOn = false;
	}
}
