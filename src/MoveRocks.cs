/*
 * Moves the object by `dir` each physics step in local space, and wraps it back to x = `startAt`
 * once its world x passes `jumpOff`, giving an endless scroll.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MoveRocks : MonoBehaviour {
    public Vector3 dir;

    public float jumpOff;
    public float startAt;


    void Start () {
		
	}
	
	void FixedUpdate () {
        transform.Translate(dir);
        if (transform.position.x > jumpOff) {
            transform.position = new Vector3(startAt, transform.position.y, transform.position.z);
        }
	}
}
