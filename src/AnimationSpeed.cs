/*
 * Sets the playback speed of the paofire and paofirerun clips on animationTarget once, at Start.
 */
using UnityEngine;

public class AnimationSpeed : MonoBehaviour
{
	public Animation animationTarget;
	public float speed = 3;
   
	// Use this for initialization
	public virtual void Start ()
	{
        animationTarget["paofire"].speed = speed; 
        animationTarget["paofirerun"].speed = speed; 
	}
	
    public virtual void Main(){}
}
