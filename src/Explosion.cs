using System;
using UnityEngine;

[Serializable]
public class Explosion : MonoBehaviour {
	public float radius;
	public LayerMask ignoreLayers;
	private Transform tr;
	private bool isBomb;
	
	public Explosion(){
		radius=3;
	}
	// Use this for initialization
	public virtual void OnEnable () {
		tr=transform;
		isBomb=true;
	}
	
	// Update is called once per frame
	public virtual void Update () {
		if(isBomb){
			
			Collider[] cols = Physics.OverlapSphere(tr.position, radius,~ignoreLayers.value);
			
			enemyControllerYellow enemyCtrBullet;
			enemyController enemyCtrBullet2;
			enemyControllerGreen enemyCtrBullet3;
			enemyControllerRed enemyCtrBullet4;
			enemyControllerBoss enemyCtrBullet5;
			enemyControllerLeibo enemyCtrBullet6;
			enemyControllerLu enemyCtrBullet7;
			enemyControllerSnow enemyCtrBullet8;
			enemyControllerClown enemyCtrBullet9;
			TowerLauncher towerLauBullet;
			
			foreach(Collider col in cols){
				Debug.Log(".paodanHarm();");
				if(col.gameObject.tag=="enemys"){
					if(col.gameObject.name=="yellowEnemy" || col.gameObject.name=="yellowEnemy(Clone)"){
						enemyCtrBullet=(enemyControllerYellow)col.gameObject.GetComponent(typeof(enemyControllerYellow));
						enemyCtrBullet.paodanHarm();
					}
					else if(col.gameObject.name=="blueEnemy(2)"||col.gameObject.name=="blueEnemy(2)(Clone)"||col.gameObject.name=="blueEnemy(3)"||col.gameObject.name=="blueEnemy(3)(Clone)"
			 		||col.gameObject.name=="blueEnemy(4)"||col.gameObject.name=="blueEnemy(4)(Clone)"||col.gameObject.name=="blueEnemy(0)"||col.gameObject.name=="blueEnemy(0)(Clone)"){
						enemyCtrBullet2=(enemyController)col.gameObject.GetComponent(typeof(enemyController));
						enemyCtrBullet2.paodanHarm();
					}
					else if(col.gameObject.name=="purpleEnemy"||col.gameObject.name=="purpleEnemy(Clone)"){
						enemyCtrBullet3=(enemyControllerGreen)col.gameObject.GetComponent(typeof(enemyControllerGreen));
						enemyCtrBullet3.paodanHarm();
					}
					else if(col.gameObject.name=="redEnemy"||col.gameObject.name=="redEnemy(Clone)"){
						enemyCtrBullet4=(enemyControllerRed)col.gameObject.GetComponent(typeof(enemyControllerRed));
						enemyCtrBullet4.paodanHarm();
					}
					else if(col.gameObject.name=="jianEnemy"||col.gameObject.name=="jianEnemy(Clone)"){
						enemyCtrBullet5=(enemyControllerBoss)col.gameObject.GetComponent(typeof(enemyControllerBoss));
						enemyCtrBullet5.paodanHarm();
					}
					else if(col.gameObject.name=="leiboEnemy"||col.gameObject.name=="leiboEnemy(Clone)"){
						enemyCtrBullet6=(enemyControllerLeibo)col.gameObject.GetComponent(typeof(enemyControllerLeibo));
						enemyCtrBullet6.paodanHarm();
					}
					else if(col.gameObject.name=="luEnemy"||col.gameObject.name=="luEnemy(Clone)"){
						enemyCtrBullet7=(enemyControllerLu)col.gameObject.GetComponent(typeof(enemyControllerLu));
						enemyCtrBullet7.paodanHarm();
					}
					else if(col.gameObject.name=="snowEnemy"||col.gameObject.name=="snowEnemy(Clone)"){
						enemyCtrBullet8=(enemyControllerSnow)col.gameObject.GetComponent(typeof(enemyControllerSnow));
						enemyCtrBullet8.paodanHarm();
					}
					else if(col.gameObject.name=="clownEnemy"||col.gameObject.name=="clownEnemy(Clone)"){
						enemyCtrBullet9=(enemyControllerClown)col.gameObject.GetComponent(typeof(enemyControllerClown));
						enemyCtrBullet9.paodanHarm();
					}
					else if(col.gameObject.name=="Towers" ||col.gameObject.name=="Towers2" ||col.gameObject.name=="Towers3"){
						towerLauBullet=(TowerLauncher)col.gameObject.GetComponent(typeof(TowerLauncher));
						towerLauBullet.paodanHarm();
					}
				}
			}
			isBomb=false;
			Destroy(gameObject, 0.3f);

		}
	}
	public virtual void Main(){
	}
}
