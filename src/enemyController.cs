/*
 * A physics-driven enemy. Each frame it brakes against its own velocity, pushes toward the object
 * tagged Player, and faces that player while flat on the ground. Damage comes from collisions and
 * the harm methods. Once life drops below 1, the next Update calls EnemyDie, which pays dieScore,
 * returns bluePlace to the player's blue count and destroys the object half a second later. Start
 * must run first, because the other methods use the player and components it looks up.
 */
using UnityEngine;

[System.Serializable]
public class enemyController : MonoBehaviour {
	private Animation animationTarget;
	private Rigidbody _rigidbody;
	private CapsuleCollider _capsulecollider;
	private Transform _transform;
	private bool enemyIsDie;
	private PlayerCollision playerCol;
	private GameObject objPlayer;
	private Vector3 distanceToPlayer;
	private Vector3 tempVector;
	public float enemyLife = 10;
	public int dieScore = 1;
	public int bluePlace = 1;
	public Transform enemyHitParticle;
	public Transform dieParticleBlue;

	public virtual void Start () {
		animationTarget = gameObject.GetComponentInChildren(typeof(Animation)) as Animation;
		animationTarget["run"].wrapMode = WrapMode.Loop;
		animationTarget["die"].wrapMode = WrapMode.Once;
		animationTarget.Stop();

		objPlayer = GameObject.FindWithTag("Player");
		playerCol = objPlayer.GetComponent(typeof(PlayerCollision)) as PlayerCollision;
		_rigidbody = gameObject.GetComponent(typeof(Rigidbody)) as Rigidbody;
		_capsulecollider = gameObject.GetComponent(typeof(CapsuleCollider)) as CapsuleCollider;
		_transform = transform;

		distanceToPlayer = Vector3.zero;
		enemyIsDie = false;
	}

	/// <summary>
	/// Touching the player costs this enemy 50 and harms the player. Touching the tank costs only
	/// the enemy.
	/// </summary>
	public virtual void OnCollisionEnter(Collision hit) {
		if(hit.gameObject.tag == "Player") {
			playerHarm();
			playerCol.harmFromEnemy();
		}
		else if(hit.gameObject.tag == "tankBox"){
			playerHarm();
		}
		else if (hit.gameObject.tag == "limit") {
			// From then on, this enemy no longer collides with that limit object and can pass
			// through it.
			Physics.IgnoreCollision(hit.gameObject.collider, _capsulecollider);
		}
		else if (hit.gameObject.tag == "bullet") {
			SimpleBullet sb = hit.gameObject.GetComponent(typeof(SimpleBullet)) as SimpleBullet;
			if(sb){
				enemyLife -= sb.harmDegree;
			}
			else if(hit.gameObject.name == "paodan(Clone)0" || hit.gameObject.name == "paodan(Clone)1"){
				paodanHarm();
			}
			else{
				enemyLife = enemyLife - 8;
			}
			if(enemyHitParticle) Instantiate(enemyHitParticle, hit.gameObject.transform.position, hit.gameObject.transform.rotation);
			Spawner.Destroy(hit.gameObject);
		}
	}

	public virtual void Update () {
		// Life is checked before the dead flag, so harm from any source leads to EnemyDie; the
		// guard inside EnemyDie keeps later calls from paying again.
		if(enemyLife < 1) EnemyDie();
		if(enemyIsDie) return;

		// Leaving the 15-unit arena settles the enemy as if killed: the score the spawner charged
		// and its place under maxBlueEnemy.
		if(_transform.position.x > 15 || _transform.position.x < -15 || _transform.position.z > 15 || _transform.position.z < -15) {
			EnemyDie();
			Destroy(gameObject);
			return;
		}

		animationTarget.CrossFade("run");

		distanceToPlayer = objPlayer.transform.position - _transform.position;
		if(_rigidbody){
			// This braking force is set against the velocity and scaled by deltaTime*1000. At 60
			// frames a second, the push is about 16.7 times the velocity.
			tempVector = _rigidbody.GetPointVelocity(_transform.position)*Time.deltaTime*1000;
			_rigidbody.AddForce(-tempVector.x, -tempVector.y, -tempVector.z);

			_rigidbody.AddForce(distanceToPlayer.normalized * MapSelect.bluePublicSpeed * Time.deltaTime*1000);
			_transform.rotation = Quaternion.LookRotation(distanceToPlayer);
			// Only the yaw is kept, and the next line pins the height to 0, so the enemy stays
			// upright on the ground whatever the physics did.
			_transform.eulerAngles = new Vector3(0, _transform.eulerAngles.y, 0);
			_transform.position = new Vector3(_transform.position.x, 0, _transform.position.z);
		}
	}

	// Runs once whatever kills the enemy. Removing the rigidbody stops the chase; the 0.5 s delay
	// lets the die clip show.
	public virtual void EnemyDie () {
		if(enemyIsDie) return;
		enemyIsDie = true;
		playerCol.addScore(dieScore);
		playerCol.currentBlueNumber -= bluePlace;
		if(_rigidbody) Destroy(_rigidbody);
		animationTarget.CrossFade("die");
		if(dieParticleBlue) Instantiate(dieParticleBlue, _transform.position + new Vector3(0,1,0), _transform.rotation);
		Destroy(gameObject, 0.5f);
	}

	public virtual void playerHarm () {
		enemyLife -= 50;
	}

	public virtual void bulletHarm (int harmDeg) {
		enemyLife -= harmDeg;
	}

	public virtual void paodanHarm () {
		enemyLife -= 30;
	}
}
