/*
 * Runs the tank's flame weapon from the fire stick. While the stick is touched, it enables the
 * fire trigger box, keeps the audio playing and turns on every child particle emitter; on release,
 * it undoes all three. Collisions with weapon, paodan or tank items go to their ItemControl. A
 * life item starts PlayerCollision.curePlayer only when life is above zero and below
 * MenuControl.MaxLifeNum, and the item is destroyed either way.
 */
using System;
using UnityEngine;

[Serializable]
public class TankFire : MonoBehaviour
{
    public Stick touchFirestick;

    public BoxCollider fireBox;

    private bool isActive;

    private PlayerCollision playerCol;

    public virtual void OnEnable()
    {
        if (fireBox) fireBox.enabled = false;
        // isActive follows fireBox.enabled, so the collider is switched only when the stick
        // changes state, not every frame.
        isActive = false;
        // Needs an object tagged Player with a PlayerCollision component to exist when this is
        // enabled.
        playerCol = (PlayerCollision) GameObject.FindWithTag("Player").GetComponent(typeof(PlayerCollision));
    }

    public virtual void OnCollisionEnter(Collision hit)
    {
        if (hit.gameObject.tag == "weaponItem" || hit.gameObject.tag == "paodanItem" || 
            hit.gameObject.tag == "tankItem")
        {
            var itemCont = (ItemControl) hit.gameObject.GetComponent(typeof (ItemControl));
            itemCont.HitTank();
        }
        else if (hit.gameObject.tag == "lifeItem")
        {
            if (playerCol.playerLife < MenuControl.MaxLifeNum && playerCol.playerLife > 0)
            {
                playerCol.StartCoroutine(playerCol.curePlayer());
            }
            Destroy(hit.gameObject);
        }
    }

    public virtual void Update()
    {
        var particle = GetComponentsInChildren(typeof(ParticleEmitter));

        if (touchFirestick.isTouched) 
        {
            if (!isActive)
            {
                fireBox.enabled = true;
                isActive = true;
            }

            if (!audio.isPlaying) audio.Play();

            for (int i = 0, j = particle.Length; i < j; i++) 
            {
                ((ParticleEmitter) particle[i]).emit = true;
            }
        }
        else
        {
            if (isActive)
            {
                fireBox.enabled = false;
                isActive = false;
            }

            for (int i = 0, j = particle.Length; i < j; i++) 
            {
                ((ParticleEmitter) particle[i]).emit = false;
            }
            audio.Stop();
        }
    }
}
