/*
 * Declares a MonoBehaviour whose only member is an empty parameterless constructor.
 */
using UnityEngine;



public class PPYSocial:MonoBehaviour{
	
	public PPYSocial()
	{	
		
	}
	
}
