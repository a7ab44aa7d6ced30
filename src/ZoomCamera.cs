/*
 * An empty MonoBehaviour; adding it gives an object no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class ZoomCamera : MonoBehaviour {
}
