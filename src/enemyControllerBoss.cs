/*
 * An enemyController that starts with 100 life and is worth 7 score and 7 blue places.
 */
using UnityEngine;

[System.Serializable]
public class enemyControllerBoss : enemyController {
	public enemyControllerBoss () {
		enemyLife = 100;
		dieScore = 7;
		bluePlace = 7;
	}
}
