/*
 * Homing fireball. Each frame it steers toward the object tagged Player, moves at speed and,
 * within radius of the player, calls harmFromEnemy, then releases itself via Spawner.Destroy and
 * spawns the optional explosion. It also releases itself after lifeTime.
 */
using System;

using UnityEngine;

[Serializable]
public class TowerFireBall : MonoBehaviour
{
    public float speed = 15.0f;

    public float lifeTime = 1.5f;

    public float damageAmount = 5;

    public float forceAmount = 5;

    public float radius = 1.0f;
	
	public float seekPrecision = 1.3f;

    public LayerMask ignoreLayers;

    public float noise;

    public GameObject explosionPrefab;

    private Vector3 dir;
    private float spawnTime;

    private GameObject targetObject;

    private Transform tr;
    private float sideBias;

    public virtual void OnEnable ()
    {
        tr = transform;
        dir = transform.forward;

        targetObject = GameObject.FindWithTag("Player");
        spawnTime = Time.timeSinceLevelLoad;
        
        // This value lies between -1 and 1 and depends on the launch time, so balls fired at
        // different moments curve to different sides.
        sideBias = Mathf.Sin(Time.timeSinceLevelLoad * 5);
    }

    public virtual void Update () 
    {
        if (Time.timeSinceLevelLoad > spawnTime + lifeTime)
        {
            Spawner.Destroy(gameObject);
        }

        if (targetObject)
        {
            var targetPos = targetObject.transform.position;

            // PingPong runs from 0 to 1 and back, so the aim point sweeps up to half of noise to
            // each side of the player.
            targetPos += (transform.right * (Mathf.PingPong(Time.timeSinceLevelLoad, 1) - 0.5f) * noise);

            var targetDir = targetPos - tr.position;
            var targetDist = targetDir.magnitude;

            targetDir = targetDir / targetDist;

            // With lifeTime 1.5 this applies for the first 0.3 seconds, and only while the ball is
            // more than 3 units away. It bends the early path into an arc.
            if (Time.timeSinceLevelLoad - spawnTime < lifeTime * 0.2f && targetDist > 3)
            {
                targetDir += (transform.right * 0.5f * sideBias);
            }
            dir = Vector3.Slerp(dir, targetDir, Time.deltaTime * seekPrecision);
            tr.rotation = Quaternion.LookRotation(dir);
            tr.position += (dir * speed * Time.deltaTime);
        }

        var hitColliders = Physics.OverlapSphere(tr.position, radius, ~ignoreLayers.value);

        for (int i = 0, j = hitColliders.Length; i < j; i++) 
            {
        if (hitColliders[i].gameObject.tag == "Player")
                {
                    var col = (PlayerCollision) hitColliders[i].gameObject.GetComponent(typeof(PlayerCollision));
                    col.harmFromEnemy();
                    Spawner.Destroy(gameObject);

                    if (explosionPrefab) 
                    {
                        Instantiate(explosionPrefab, tr.position, tr.rotation);
                    }
                }
            }
    }
}
