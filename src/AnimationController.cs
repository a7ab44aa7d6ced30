/*
 * Picks and cross-fades the character's animation clip every frame from four inputs: the
 * CharacterController's horizontal speed, a fire flag, a bullet/pao mode flag and an alive flag.
 * The public methods only set these flags, and Update reads them on its next run. There are two
 * parallel clip sets: idle, fire, run, firerun and die while bulletIsOn is true, and the
 * pao-prefixed set otherwise. The pao set is entered once through paochange, which also plays a
 * sound.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour
{
    public Animation animationTarget;
    public float animationSpeed = 3;
    public AudioClip paoChangeSound;
   
    private CharacterController Character;
    private Transform thisTransform;
    private bool fire = false;
    private bool bulletIsOn = true;
    private bool cpaoIsOn = true;
    private bool playerIsAlive = true;
    
    public virtual void Start ()
    {
        Character = (CharacterController)GetComponent(typeof(CharacterController));
        thisTransform = transform;

        // Clips loop by default, while paochange plays once and both die clips hold their last
        // frame. Start assumes every named clip exists on animationTarget.
        animationTarget.wrapMode=WrapMode.Loop;
        animationTarget["paochange"].wrapMode = WrapMode.Once;
        animationTarget["die"].wrapMode = WrapMode.ClampForever;
        animationTarget["paodie"].wrapMode = WrapMode.ClampForever;

        animationTarget["paofire"].speed = animationSpeed;
        animationTarget["paofirerun"].speed = animationSpeed;

        animationTarget["die"].speed = 0.5f;
        animationTarget["paodie"].speed = 0.5f;

        // Stopped here so nothing plays until the first Update chooses a clip.
        animationTarget.Stop();
    }
	
    public virtual void Update ()
    {
        Vector3 horizontalVelocity = Character.velocity;
        // Vertical motion such as gravity is dropped, so falling alone never counts as running.
        horizontalVelocity.y = 0;

        var speed = horizontalVelocity.magnitude;

        if(bulletIsOn)
        {
            if (playerIsAlive)
            {
                // A magnitude is never negative, so the final else covers moving while firing:
                // speed 2 with fire true gives firerun. Any speed above exactly zero counts as
                // running.
                if (speed == 0 && !fire)
                    animationTarget.CrossFade("idle");
                else
                    if (speed == 0 && fire == true)
                        animationTarget.CrossFade("fire");
                    else
                        if (speed > 0 && !fire)
                            animationTarget.CrossFade("run");
                        else
                            animationTarget.CrossFade("firerun");
            }
            else
                animationTarget.CrossFade("die");
        }
        else
        {
            // cpaoIsOn is set only at initialization and here, so the sound and paochange play on
            // the first Update with bullets off and not again for this component.
            if (cpaoIsOn)
            {
                AudioSource.PlayClipAtPoint(paoChangeSound, transform.position,1.2f);

                animationTarget.CrossFade("paochange");
                cpaoIsOn = false;
            }
            else
                if (playerIsAlive)
                {
                    if (speed == 0 && !fire)
                        animationTarget.CrossFade("paoidle");
                    else
                        if (speed == 0 && fire == true)
                            animationTarget.CrossFade("paofire");
                        else
                            if (speed > 0 && !fire)
                                animationTarget.CrossFade("paorun");
                            else
                                animationTarget.CrossFade("paofirerun");
                }
                else
                    animationTarget.CrossFade("paodie");
        }
    }

    public virtual void StartFire()
    {
        fire = true;
    }

    public virtual void StopFire()
    {
        fire = false;
    }

    public virtual void turnOnBulletAnima()
    {
        bulletIsOn = true;
    }

    public virtual void turnOffBulletAnima()
    {
        bulletIsOn = false;
    }

    public virtual void playDieAnimation()
    {
        playerIsAlive = false;
    }

    public virtual void playRelifeAnimation()
    {
        playerIsAlive = true;
    }

    public virtual void Main(){}
}
