/*
 * Applies blast damage once per enabled explosion. On the first Update after OnEnable, it collects
 * every collider within radius, leaving out the layers in ignoreLayers. For each object tagged
 * enemys, it calls paodanHarm on the controller that matches the object's exact name. The isBomb
 * flag limits this to one pass, and the object then removes itself 0.3 seconds later.
 */
using System;
using UnityEngine;

[Serializable]
public class Explosion : MonoBehaviour {
	public float radius;
	public LayerMask ignoreLayers;
	private Transform tr;
	private bool isBomb;
	
	/// <summary>
	/// Default radius of 3 units; a value set in the inspector replaces it.
	/// </summary>
	public Explosion(){
		radius=3;
	}
	// Use this for initialization
	public virtual void OnEnable () {
		// isBomb is set again on every enable, so a re-enabled object blasts once more.
		tr=transform;
		isBomb=true;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		if(isBomb){
			
			// Inverting the mask tests every layer except those in ignoreLayers; with only layer 8
			// ignored, all bits except bit 8 are set.
			Collider[] cols = Physics.OverlapSphere(tr.position, radius,~ignoreLayers.value);
			
			enemyControllerYellow yellowCtr;
			enemyController blueCtr;
			enemyControllerGreen purpleCtr;
			enemyControllerRed redCtr;
			enemyControllerBoss jianCtr;
			enemyControllerLeibo leiboCtr;
			enemyControllerLu luCtr;
			enemyControllerSnow snowCtr;
			enemyControllerClown clownCtr;
			TowerLauncher towerLau;
			
			foreach(Collider col in cols){
				Debug.Log(".paodanHarm();");
				// Names must match exactly, including the "(Clone)" suffix Unity gives
				// instantiated copies. Tagged objects with any other name take no damage.
				if(col.gameObject.tag=="enemys"){
					if(col.gameObject.name=="yellowEnemy" || col.gameObject.name=="yellowEnemy(Clone)"){
						yellowCtr=(enemyControllerYellow)col.gameObject.GetComponent(typeof(enemyControllerYellow));
						yellowCtr.paodanHarm();
					}
					else if(col.gameObject.name=="blueEnemy(2)"||col.gameObject.name=="blueEnemy(2)(Clone)"||col.gameObject.name=="blueEnemy(3)"||col.gameObject.name=="blueEnemy(3)(Clone)"
			 		||col.gameObject.name=="blueEnemy(4)"||col.gameObject.name=="blueEnemy(4)(Clone)"||col.gameObject.name=="blueEnemy(0)"||col.gameObject.name=="blueEnemy(0)(Clone)"){
						blueCtr=(enemyController)col.gameObject.GetComponent(typeof(enemyController));
						blueCtr.paodanHarm();
					}
					else if(col.gameObject.name=="purpleEnemy"||col.gameObject.name=="purpleEnemy(Clone)"){
						purpleCtr=(enemyControllerGreen)col.gameObject.GetComponent(typeof(enemyControllerGreen));
						purpleCtr.paodanHarm();
					}
					else if(col.gameObject.name=="redEnemy"||col.gameObject.name=="redEnemy(Clone)"){
						redCtr=(enemyControllerRed)col.gameObject.GetComponent(typeof(enemyControllerRed));
						redCtr.paodanHarm();
					}
					else if(col.gameObject.name=="jianEnemy"||col.gameObject.name=="jianEnemy(Clone)"){
						jianCtr=(enemyControllerBoss)col.gameObject.GetComponent(typeof(enemyControllerBoss));
						jianCtr.paodanHarm();
					}
					else if(col.gameObject.name=="leiboEnemy"||col.gameObject.name=="leiboEnemy(Clone)"){
						leiboCtr=(enemyControllerLeibo)col.gameObject.GetComponent(typeof(enemyControllerLeibo));
						leiboCtr.paodanHarm();
					}
					else if(col.gameObject.name=="luEnemy"||col.gameObject.name=="luEnemy(Clone)"){
						luCtr=(enemyControllerLu)col.gameObject.GetComponent(typeof(enemyControllerLu));
						luCtr.paodanHarm();
					}
					else if(col.gameObject.name=="snowEnemy"||col.gameObject.name=="snowEnemy(Clone)"){
						snowCtr=(enemyControllerSnow)col.gameObject.GetComponent(typeof(enemyControllerSnow));
						snowCtr.paodanHarm();
					}
					else if(col.gameObject.name=="clownEnemy"||col.gameObject.name=="clownEnemy(Clone)"){
						clownCtr=(enemyControllerClown)col.gameObject.GetComponent(typeof(enemyControllerClown));
						clownCtr.paodanHarm();
					}
					else if(col.gameObject.name=="Towers" ||col.gameObject.name=="Towers2" ||col.gameObject.name=="Towers3"){
						towerLau=(TowerLauncher)col.gameObject.GetComponent(typeof(TowerLauncher));
						towerLau.paodanHarm();
					}
				}
			}
			// Clearing the flag before the delayed Destroy stops damage from repeating on each
			// frame until removal.
			isBomb=false;
			Destroy(gameObject, 0.3f);

		}
	}
	public virtual void Main(){
	}
}
