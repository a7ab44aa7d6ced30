/*
 * Projectile that flies along its local X axis at speed and, on any collision or once lifeTime has
 * passed since enabling, spawns the explosion prefab and releases itself through Spawner.Destroy.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(Rigidbody))]
public class SimplePaodan : MonoBehaviour
{
    public float speed = 0.1f;

    public float lifeTime = 1;

    public float dist = 150;

    public Transform explosion;

    private float spawnTime;

    private Transform tr;

    private Rigidbody rb;

    public virtual void OnCollisionEnter(Collision collision)
    {
        Spawner.Destroy(gameObject);

        var contact = collision.contacts[0];
        var rot = Quaternion.FromToRotation(Vector3.up, contact.normal);

        Instantiate(explosion, contact.point, rot);
    }

    public virtual void OnEnable()
    {
        tr = transform;
        rb = rigidbody;
        // Velocity is set on each enable, so a pooled copy that Spawner.Spawn rotates before
        // activating flies along its new facing.
        rb.velocity = transform.TransformDirection(new Vector3(speed, 0, 0));
        spawnTime = Time.timeSinceLevelLoad;
    }

    public virtual void Update()
    {
        if (Time.timeSinceLevelLoad > spawnTime + lifeTime)
        {
            Instantiate(explosion, tr.position, tr.rotation);

            Spawner.Destroy(gameObject);
        }
    }
}
