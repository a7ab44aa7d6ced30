using UnityEngine;

[System.Serializable]
public class enemyControllerBoss : enemyController {
	public enemyControllerBoss () {
		enemyLife = 100;
		dieScore = 20;
		bluePlace = 0;
	}
}
