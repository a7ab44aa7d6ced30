/*
 * Keeps the camera's x and z on the target's x and z each frame, leaving height unchanged. On an
 * axis where the target has moved beyond ±offset, the camera stops following and holds that
 * coordinate.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour 
{
	public float zLimitOffset = 10;
	public float xLimitOffset = 10;
	public Transform targetTransform;
	public bool faceForward;
	private Transform thisTransform;
	private object lastTargetForward;
	private bool zLimit;
	private bool xLimit;
	private string guiMessage = "00000";
	
	public virtual void Start () 
	{
		thisTransform = transform;
		lastTargetForward = targetTransform.forward;
		zLimit = false;	
	}
	

    public virtual void onUnlock(string message)
    {
        guiMessage = message;
    }

	// Update is called once per frame
	public virtual void Update () 
	{
		
		if (zLimit == false)
		{
			Vector3 cameraPos = thisTransform.position;
			cameraPos.z = targetTransform.position.z;
			thisTransform.position = cameraPos;
		}
		
		if (xLimit == false)
		{
			Vector3 cameraPos = thisTransform.position;
			cameraPos.x = targetTransform.position.x;
			thisTransform.position = cameraPos;
		}
		
		// The limit flags are set after the move, so they take effect from the next frame. With
		// zLimitOffset 10 and target z going from 9.5 to 10.5, the camera still copies 10.5 that
		// frame, then stays there while z remains outside -10..10; exactly 10 counts as inside.
		if (targetTransform.position.z > zLimitOffset || targetTransform.position.z < - zLimitOffset)
		{
			zLimit = true;
		}
			
		else
		{
			zLimit = false;				
		}	
		
		if (targetTransform.position.x > xLimitOffset || targetTransform.position.x < - xLimitOffset)
		{
			xLimit = true;				
		}
		
		else
		{
			xLimit = false;				
		}	
	}
    
    public virtual void Main(){}
}
