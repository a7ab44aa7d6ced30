/*
 * Component whose Update is empty, so it does nothing each frame.
 */
using UnityEngine;

[System.Serializable]
public  class SimpleBulletClown : MonoBehaviour
{
    public virtual void Update()
    {
        
    }
}
