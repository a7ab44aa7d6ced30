/*
 * Drives one enemy that chases the player tagged "Player", stops within separateDis to fire
 * fireballs, and loses life when it collides with the player, tank boxes and bullets. Start caches
 * components, the player's PlayerCollision and both cameras, and spawns a head icon through
 * Spawner. Each frame Update runs in a fixed order: the death check, the bounds check, the run,
 * fire or die movement, the run/fire switch timer, and then icon placement. enemyLife is the
 * shared state: collisions and the public harm methods lower it, and Update turns any value below
 * 1 into a one-time death. The icon sits on the screen edge and is shown only while the enemy is
 * beyond that edge by headOffset.
 */
using UnityEngine;

public class enemyControllerRed : MonoBehaviour
{
    private Animation animationTarget;
    private Transform _transform;
    private Vector3 _forward = Vector3.zero;
    private Rigidbody _rigidbody;
    private CapsuleCollider _capsulecollider;

    private Vector3 tempVector = Vector3.zero;

    private bool enemyIsDie = false;
    private PlayerCollision playerCol;

    /* enemy目标：player */
    private GameObject objPlayer;
    /// <summary>
    /// Vector from this enemy to the player, recomputed each frame; only its squared length is
    /// compared against separateDis squared, which avoids a square root.
    /// </summary>
    private Vector3 distanceToPlayer = Vector3.zero;

    private Vector3 delta = Vector3.zero;
    private Vector3 lastPosition = Vector3.zero;

    /// <summary>
    /// Level time at which the next fireball may spawn; starting at 0 lets the first in-range frame
    /// fire at once.
    /// </summary>
    private float nextFire;
    private float enemySpeed;
    private float moveSpeed;

    // 跑，开火两个动作之间的转换 
    private bool runswitch = true;
    /// <summary>
    /// Last frame time at which runswitch was true; it stops advancing once the fire branch clears
    /// runswitch.
    /// </summary>
    private float lastRunTime;

    public int enemyLife = 20;
    /// <summary>
    /// Range threshold: farther than this the enemy runs, at or inside it the enemy fires.
    /// </summary>
    public float separateDis;

    public Transform fireBall;
    public Transform fireBallPoint;
    /// <summary>
    /// Minimum gap in seconds between fireballs, so 0.2 allows at most five shots per second.
    /// </summary>
    public float fireRate = 0.2f;

    public Transform redHitParticle;
    public Transform dieParticleBlue;

    public LayerMask ignoreLayers;
    public float radius;

    /* enemy头像部分 */
    private Camera mainCamera;
    private Camera GuiCamera;
    private Vector3 enemySPosition;
    private float borderHeadX;
    private float borderHeadY;
    /// <summary>
    /// Main camera pixelHeight divided by pixelWidth, set once in Start; the icon code compares
    /// Krelative with it and its negative to choose which screen edge the icon sits on.
    /// </summary>
    private float Kcamera;
    /// <summary>
    /// Slope of the line from the screen center to the enemy's screen point, as dy over dx.
    /// </summary>
    private float Krelative;

    /// <summary>
    /// Pixel margin an enemy must pass beyond a screen edge before its icon appears.
    /// </summary>
    public float headOffset;
    /// <summary>
    /// Recomputed from headFactor before each use in Update: it is 30 px at headFactor 0 and 12 px
    /// at the cap of 12.
    /// </summary>
    public float iconOffset = 15;
    public GameObject headIcon;
    public float headIconMaxScale = 0.7f;
    private int headFactor = 8;

    private GameObject headIconInstance; //正在使用的图标实例
    private Transform headIconInstanceTr; //图标实例的position
    private MeshRenderer headRender; //判断头像是否显示的 MeshRender

    private Transform headIconTr; // 头像的位置
    private float sqrScreenDistance; //敌机中心与屏幕中心的平方距离

    // Use this for initialization
    public virtual void Start()
    {
        // run and fire loop and die plays once; each clip name must exist on the child Animation,
        // or indexing it fails here.
        animationTarget = gameObject.GetComponentInChildren(typeof(Animation)) as Animation;
        animationTarget["run"].wrapMode = WrapMode.Loop;
        animationTarget["fire"].wrapMode = WrapMode.Loop;
        animationTarget["fire"].speed = 0.6f; //调节fire动作的速度
        animationTarget["die"].wrapMode = WrapMode.Once;
        // Nothing plays until Update's first CrossFade picks a clip.
        animationTarget.Stop();

        // Start needs objects tagged Player, MainCamera and GUICamera in the scene, plus a
        // PlayerCollision on the player.
        objPlayer = GameObject.FindWithTag("Player");
        playerCol = objPlayer.GetComponent(typeof(PlayerCollision)) as PlayerCollision;

        mainCamera = GameObject.FindWithTag("MainCamera").GetComponent(typeof(Camera)) as Camera;
        GuiCamera = GameObject.FindWithTag("GUICamera").GetComponent(typeof(Camera)) as Camera;

        _transform = gameObject.GetComponent(typeof(Transform)) as Transform;
        _rigidbody = gameObject.GetComponent(typeof(Rigidbody)) as Rigidbody;
        _capsulecollider = gameObject.GetComponent(typeof(CapsuleCollider)) as CapsuleCollider;

        //计算敌机中心坐标，敌机中心坐标与屏幕中心坐标的平方距离，相机宽高比，后面计算出现新头像的位置
        enemySPosition = mainCamera.WorldToScreenPoint(_transform.position);
        sqrScreenDistance = new Vector2(enemySPosition.x - mainCamera.pixelWidth / 2, enemySPosition.y - mainCamera.pixelHeight / 2).sqrMagnitude;
        // Computed only here; Update reads Kcamera without refreshing it.
        Kcamera = mainCamera.pixelHeight / mainCamera.pixelWidth;

        /* 用sqrScreenDistance（敌机中心与屏幕中心的平方距离）控制头像的大小*/
        //计算头像的位置
        headIconTr = headIcon.GetComponent(typeof(Transform)) as Transform;
        // The icon is spawned at the prefab's own pose; Update moves it before it is ever shown.
        headIconInstance = Spawner.Spawn(headIcon, headIconTr.position, headIconTr.rotation);
        headRender = headIconInstance.GetComponent(typeof(MeshRenderer)) as MeshRenderer;
        headIconInstanceTr = headIconInstance.GetComponent(typeof(Transform)) as Transform;

        distanceToPlayer = Vector3.zero;
        lastPosition = Vector3.zero;
        tempVector = Vector3.zero;

        enemyIsDie = false;

        enemySpeed = 1.2f; //敌人移动速度，包括动画运行速度
    }

    /// <summary>
    /// Routes a contact by the other object's tag; contacts with untagged objects or other tags
    /// change nothing.
    /// </summary>
    public virtual void OnCollisionEnter(Collision hit)
    {
        if (hit.gameObject.tag == "Player")
        {
            playerHarm();
            // Ramming the player costs this enemy 100 life and also reports the hit to the player.
            playerCol.harmFromEnemy();
        }
        else if (hit.gameObject.tag == "tankBox")
        {
            playerHarm();
        }
        else if (hit.gameObject.tag == "limit")
        {
            // After the first contact with a "limit" object, physics ignores that pair of
            // colliders, so the enemy can pass through it.
            Physics.IgnoreCollision(hit.gameObject.collider, _capsulecollider);
        }
        else if (hit.gameObject.tag == "bullet")
        {
            SimpleBullet bulletScript = hit.gameObject.GetComponent(typeof(SimpleBullet)) as SimpleBullet;
            // Damage comes from the bullet's SimpleBullet.harmDegree when present; otherwise two
            // exact clone names take 50 and all other bullets take 6.
            if (bulletScript)
            {
                enemyLife -= bulletScript.harmDegree;
            }
            else if ((hit.gameObject.name == "paodan(Clone)0") || (hit.gameObject.name == "paodan(Clone)1"))
            {
                paodanHarm();

            }
            else
            {
                enemyLife -= 6; //子弹的伤害
            }

            if (redHitParticle)
            {
                // The hit particle copies the bullet's pose, so it is created before the bullet is
                // removed below.
                Instantiate(redHitParticle, hit.gameObject.transform.position, hit.gameObject.transform.rotation);
            }

            Spawner.Destroy(hit.gameObject);
        }
    }

    /* 敌机头像初始部分 */
    public virtual void Update()
    {
        // Runs once per enemy: the enemyIsDie flag stops repeat scoring, and the icon is removed
        // here so the icon block below stops running.
        if (((enemyLife < 1) && (enemyIsDie == false)))
        {
            playerCol.addScore(20); // dead add score
            enemyIsDie = true;
            Spawner.Destroy(headIconInstance);
            Instantiate(dieParticleBlue, this.transform.position + new Vector3(0, 1, 0), this.transform.rotation);

        }

        /* 敌机离开照机视野则销毁 */
        if (_transform.position.x > 12 || _transform.position.x < -12 || _transform.position.z > 12 || _transform.position.z < -12)
        {
            // Leaving the square from -12 to 12 on x or z destroys the enemy and still awards 20
            // points; the icon is removed only if the death path has not already done so.
            Destroy(gameObject);
            playerCol.addScore(20);
            if (enemyIsDie == false) { Spawner.Destroy(headIconInstance); }
        }

        distanceToPlayer = (objPlayer.transform.position - _transform.position); //敌人与玩家的距离 
        // Running needs the player to be out of range, the enemy alive and runswitch open; out of
        // range with runswitch closed matches no branch, so that frame applies no force.
        if ((distanceToPlayer.sqrMagnitude > (separateDis * separateDis) && (enemyIsDie == false) && runswitch == true))
        {

            animationTarget.CrossFade("run");
            // Counters the current velocity with a matching force: at deltaTime 0.02 the factor is
            // 20, so a velocity of (1,0,0) gives a force of (-20,0,0).
            tempVector = (_rigidbody.GetPointVelocity(_transform.position) * Time.deltaTime * 1000); //取消力
            _rigidbody.AddForce(-tempVector.x, -tempVector.y, -tempVector.z);
            // Same factor toward the player: 1.2 × 0.02 × 1000 gives a pull of 24 along the unit
            // direction.
            _rigidbody.AddForce((distanceToPlayer.normalized * enemySpeed * Time.deltaTime * 1000));
            _transform.rotation = Quaternion.LookRotation(distanceToPlayer); //朝向玩家
            transform.eulerAngles = new Vector3(0, _transform.eulerAngles.y, 0); //只绕Y轴旋转
            // Holds the enemy at height 0 while it has life left, so the forces act only in the
            // x-z plane.
            if (enemyLife > 0) { _transform.position = new Vector3(_transform.position.x, 0, _transform.position.z); }
        }
        else if ((distanceToPlayer.sqrMagnitude <= (separateDis * separateDis) && (enemyIsDie == false)))
        {
            // Closing runswitch here freezes lastRunTime, which keeps the run branch shut for at
            // least one second.
            runswitch = false;
            animationTarget.CrossFade("fire");
            tempVector = (_rigidbody.GetPointVelocity(_transform.position) * Time.deltaTime * 1000); //取消力
            _rigidbody.AddForce(-tempVector.x, -tempVector.y, -tempVector.z);
            _rigidbody.AddForce((distanceToPlayer.normalized * enemySpeed * Time.deltaTime * 1000));
            _transform.rotation = Quaternion.LookRotation(distanceToPlayer); //朝向玩家
            transform.eulerAngles = new Vector3(0, _transform.eulerAngles.y, 0); //只绕Y轴旋转
            if (enemyLife > 0) { _transform.position = new Vector3(_transform.position.x, 0, _transform.position.z); }

            // Spawns at most one fireball per frame, and only after nextFire has passed.
            if (Time.timeSinceLevelLoad > nextFire)
            {
                nextFire = Time.timeSinceLevelLoad + fireRate;
                Instantiate(fireBall, fireBallPoint.position, fireBallPoint.rotation); //发射子弹
            }
        }
        else if ((enemyIsDie == true))
        {
            // Reached on every frame once dead, crossfading to die and asking for destruction 0.3
            // s later.
            animationTarget.CrossFade("die");
            Destroy(gameObject, 0.3f);
        }

        /* 下面函数用于enemy 跑，开火两个动作之间进行转换 */
        if (runswitch == true) { lastRunTime = Time.timeSinceLevelLoad; }
        // Example: entering range at t = 5.0 freezes lastRunTime there, so running may resume only after t
        // = 6.0.
        if (Time.timeSinceLevelLoad > (lastRunTime + 1))
        {
            // After this the run branch can start again if the player is out of range; if the
            // player is still in range, the fire branch clears the flag again.
            runswitch = true;
        }

        /* 敌机头像部分 */
        //第一部分计算出现敌人头像的位置
        if (headIconInstance && Time.frameCount % 2 == 0)
        {
            // 不再限制敌人头像的最大范围了，这样才能保证敌人头像一直跟随屏幕
            enemySPosition = mainCamera.WorldToScreenPoint(_transform.position);
            sqrScreenDistance = new Vector2(enemySPosition.x - mainCamera.pixelWidth / 2, enemySPosition.y - mainCamera.pixelHeight / 2).sqrMagnitude;

            // Grows by one for each 60000 px² from the screen center and is capped at 12; for
            // example, 300000 px² gives 5, a scale of 0.55 and an iconOffset of 22.5.
            headFactor = Mathf.FloorToInt(sqrScreenDistance / 60000);
            if (headFactor > 12)
            {
                headFactor = 12;
            }
            // Scale runs from 0.7 at the center down to 0.34 at the cap, so icons for enemies
            // farther off shrink.
            headIconInstanceTr.localScale = -headFactor * new Vector3(0.03f, 0.03f, 0.03f) + new Vector3(0.7f, 0.7f, 0.7f);
            iconOffset = -headFactor * 1.5f + 30;

            /* 第二部分计算出现敌人头像的位置 */
            Krelative = (enemySPosition.y - mainCamera.pixelHeight / 2) / (enemySPosition.x - mainCamera.pixelWidth / 2);
            // A vertical line has no finite slope, so this branch handles it separately and does
            // not read Krelative; the icon shows only when the enemy is above or below the screen.
            if (enemySPosition.x == mainCamera.pixelWidth / 2)
            {
                headRender.enabled = (enemySPosition.y > mainCamera.pixelHeight + headOffset) || (enemySPosition.y < 0 - headOffset);

                if (enemySPosition.y > mainCamera.pixelHeight + headOffset)
                {
                    borderHeadY = mainCamera.pixelHeight - iconOffset;

                }
                if (enemySPosition.y < 0 - headOffset)
                {
                    borderHeadY = 0 + iconOffset;
                }
                borderHeadX = mainCamera.pixelWidth / 2;
            }
            else
            {
                // Steep line beyond the top: the icon lands where the line meets the top edge, for
                // example W 800, H 600 and Krelative 2 give X = 400 + 300 / 2 = 550.
                if (((Krelative >= Kcamera) || (Krelative <= (-Kcamera))) && (enemySPosition.y > mainCamera.pixelHeight + headOffset))
                {
                    headRender.enabled = true;
                    borderHeadX = mainCamera.pixelWidth * 0.5f + mainCamera.pixelHeight * 0.5f / Krelative;
                    borderHeadY = mainCamera.pixelHeight - iconOffset;
                }
                else if (((Krelative >= Kcamera) || (Krelative <= (-Kcamera))) && (enemySPosition.y < 0 - headOffset))
                {
                    headRender.enabled = true;
                    // Steep line below the bottom: the slope sign flips the X offset, so the icon
                    // lands where the line crosses the bottom edge.
                    borderHeadX = mainCamera.pixelWidth * 0.5f - mainCamera.pixelHeight * 0.5f / Krelative;
                    borderHeadY = 0 + iconOffset;
                }
                else if (((Krelative < Kcamera) && (Krelative > (-Kcamera))) && (enemySPosition.x > mainCamera.pixelWidth + headOffset))
                {
                    headRender.enabled = true;
                    // Shallow line right of the screen: Y comes from the slope at the right edge,
                    // X is inset by iconOffset.
                    borderHeadX = mainCamera.pixelWidth - iconOffset;
                    borderHeadY = mainCamera.pixelHeight * 0.5f + mainCamera.pixelWidth * 0.5f * Krelative;
                }
                else if (((Krelative < Kcamera) && (Krelative > (-Kcamera))) && (enemySPosition.x < 0 - headOffset))
                {
                    headRender.enabled = true;
                    borderHeadX = 0 + iconOffset;
                    // Shallow line left of the screen: mirror of the right-edge case.
                    borderHeadY = mainCamera.pixelHeight * 0.5f - mainCamera.pixelWidth * 0.5f * Krelative;
                }
                else
                {
                    // All other cases, including an enemy on screen, hide the icon; the border
                    // values keep their last values.
                    headRender.enabled = false;
                }
            }

            // Whole pixels keep the icon from jittering between sub-pixel positions.
            borderHeadX = Mathf.FloorToInt(borderHeadX);
            borderHeadY = Mathf.FloorToInt(borderHeadY);
            // Reuses the main camera's pixel coordinates on the GUI camera, 10 units beyond its
            // near plane.
            headIconInstanceTr.position = GuiCamera.ScreenToWorldPoint(new Vector3(borderHeadX, borderHeadY, (GuiCamera.nearClipPlane + 10)));

        }

    }

    /* 是否死亡*/
    public virtual void EnemyDie()
    {
        // Setting the flag here skips Update's scoring block, which needs the flag to be false,
        // and sends the enemy straight to the die branch.
        enemyIsDie = true;
    }

    /* 是否受到玩家的爆炸伤害 */
    public virtual void playerHarm()
    {
        // 100 exceeds the default life of 20, so one hit from the player or a tank box is enough
        // to trigger death.
        enemyLife -= 100;
    }

    public virtual void bulletHarm(int harmDeg)
    {
        // Lowers life by the amount the caller passes in; Update finds the death on its next run.
        enemyLife -= harmDeg;
    }

    public virtual void paodanHarm()
    {
        enemyLife -= 50; //子弹的伤害 //这个值需要根据敌机的血量灵活改变，提高游戏体验
    }
}
