/*
 * Rotates the object about y in steps of 360 / turrets degrees. Move starts a turn left or right
 * only if none is running, and plays the flames and sound. FixedUpdate slerps from the start
 * rotation to the target, slowing past 65% of the way. At the end it snaps y to an exact multiple
 * of 60 when within a degree of one.
 */
using UnityEngine;

public class MovementBase : MonoBehaviour {
    AudioSource myAudio;

    public int turrets;
    public float speed;
    public float angleTo;
    public float angle;


    public Quaternion from;
    public Quaternion to;

    bool move;
    float tParameter;
    Transform myTransform;

    public ParticleSystem[] flames;

    float tempSpeed;

    // Use this for initialization
    void Start () {
        myAudio = gameObject.GetComponent<AudioSource>();
        myAudio.mute = SaveManager.IsEffectMute();
        myTransform = gameObject.transform;

        if (turrets != 0) {
            // This is integer division: 6 turrets give 60 and 4 give 90. With 0 turrets the
            // inspector value of `angle` stays.
            angle = 360 / turrets;
        }
       
    }

    void FixedUpdate() {
        if (move) {
            // Inside FixedUpdate, deltaTime is the fixed step, so the turn advances `tempSpeed`
            // per second of physics time.
            tParameter += Time.deltaTime * tempSpeed;
            if (tParameter < 1f) {
                myTransform.rotation = Quaternion.Slerp(from, to, tParameter);

                // Past 65% the speed drops 0.13 per step while it is above 0.25. A speed of 1 goes
                // 0.87, 0.74 and so on, which eases the end of the turn.
                if (tParameter > 0.65f && tempSpeed > 0.25) {
                    tempSpeed -= 0.13f;
                }
            }
            else {
                tParameter = 0;
                move = false;

                CorrectRotation();
            }
        }

    }

    void CorrectRotation() {
        Quaternion temp = myTransform.rotation;
        float euler = temp.eulerAngles.y;

        // Only angles within a degree of a multiple of 60 are snapped. Others, such as 90 with 4
        // turrets, stay as the slerp left them.
        if (euler < 61 && euler > 59) {
            myTransform.rotation = Quaternion.Euler(temp.eulerAngles.x, 60, temp.eulerAngles.z);
        }
        else if (euler < 121 && euler > 119) {
            myTransform.rotation = Quaternion.Euler(temp.eulerAngles.x, 120, temp.eulerAngles.z);
        }
        else if (euler < 181 && euler > 179) {
            myTransform.rotation = Quaternion.Euler(temp.eulerAngles.x, 180, temp.eulerAngles.z);
        }
        else if (euler < 241 && euler > 239) {
            myTransform.rotation = Quaternion.Euler(temp.eulerAngles.x, 240, temp.eulerAngles.z);
        }
        else if (euler < 301 && euler > 299) {
            myTransform.rotation = Quaternion.Euler(temp.eulerAngles.x, 300, temp.eulerAngles.z);
        }
        else if (euler < 361 && euler > 359) {
            myTransform.rotation = Quaternion.Euler(temp.eulerAngles.x, 0, temp.eulerAngles.z);
        }
    }
	public void Move(int direction) {
        if (!move) {
            foreach (ParticleSystem flame in flames) {
                flame.Play();
                myAudio.Play();
            }
            tempSpeed = speed;
            from = gameObject.transform.rotation;
            if (direction == 0) {
                // `angleTo` accumulates without wrapping, so repeated turns keep growing it.
                // Quaternion.Euler accepts any value.
                angleTo += angle;
                to = Quaternion.Euler(0f, angleTo, 0f);
                move = true;
            }
            else {
                angleTo -= angle;
                to = Quaternion.Euler(0f, angleTo, 0f);
                move = true;
            }
        }    
	}
}
