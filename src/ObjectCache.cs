using UnityEngine;

[System.Serializable]
public class ObjectCache {
	public GameObject prefab;
	public int cacheSize = 10;
	private GameObject[] objects;
	private int cacheIndex = 0;

	public void Initialize () {
		objects = new GameObject[cacheSize];
		for(int i = 0; i < cacheSize; i++){
			objects[i] = Object.Instantiate(prefab) as GameObject;
			objects[i].SetActiveRecursively(false);
		}
	}

	// Hands out the copies in turn; once all are out, the oldest is reused even if still active.
	public GameObject GetNextObjectInCache () {
		GameObject obj = objects[cacheIndex];
		cacheIndex = (cacheIndex + 1) % cacheSize;
		return obj;
	}
}
