/*
 * Keeps one list of inactive copies per prefab, found by name: Start fills each with bufferAmount
 * copies, GetObjectForType takes one from the front or makes a new one, and PoolObject deactivates
 * a copy and parents it under the pool for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

/// Hands out copies of its prefabs by name and takes them back, inactive, for reuse.
public class ObjectPool : MonoBehaviour {
	public static ObjectPool instance;
	public GameObject[] objectPrefabs;
	public int bufferAmount;
	private List<GameObject>[] pooledObjects;

	void Awake () {
		instance = this;
		pooledObjects = new List<GameObject>[objectPrefabs.Length];
		for (int i = 0; i < objectPrefabs.Length; i++) {
			pooledObjects[i] = new List<GameObject> ();
		}
	}

	void Start () {
		foreach (GameObject prefab in objectPrefabs) {
			for (int n = 0; n < bufferAmount; n++) {
				PoolObject (NewObject (prefab));
			}
		}
	}

	public GameObject GetObjectForType (string objectType, bool onlyPooled) {
		int i = Index (objectType);
		if (i < 0) {
			return null;
		}
		if (pooledObjects[i].Count > 0) {
			GameObject obj = pooledObjects[i][0];
			pooledObjects[i].RemoveAt (0);
			obj.transform.parent = null;
			obj.SetActive (true);
			return obj;
		}
		// With onlyPooled an empty list gives null; otherwise the new copy stays out of the pool
		// until PoolObject gets it.
		return onlyPooled ? null : NewObject (objectPrefabs[i]);
	}

	public void PoolObject (GameObject obj) {
		obj.SetActive (false);
		obj.transform.parent = transform;
		// The object must still carry its prefab's name, as NewObject sets it; the Contains check
		// keeps an object from being listed twice.
		List<GameObject> list = pooledObjects[Index (obj.name)];
		if (!list.Contains (obj)) {
			list.Add (obj);
		}
	}

	int Index (string objectType) {
		return System.Array.FindIndex (objectPrefabs, p => p.name == objectType);
	}

	GameObject NewObject (GameObject prefab) {
		GameObject obj = Instantiate (prefab);
		obj.name = prefab.name;
		return obj;
	}
}
