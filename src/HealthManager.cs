/*
 * Holds hit points and reacts by tag. Damage subtracts clamped at zero; for walls and the core it
 * also takes points off the score, and for walls it flickers the light. Update can regain
 * `regainLife` every `secsForRegain` seconds while below the starting life. At zero life it calls
 * the destroy routine of the ship, boss wing, core or wall.
 */
using UnityEngine;

public class HealthManager : MonoBehaviour {

    public float life;
    public float regainLife;
    public bool regain;
    public float secsForRegain;
    float time;
    float startLife;

    void Start() {
        time = Time.time + secsForRegain;

        // A life of zero or less set in the inspector defaults to 100.
        if (life <= 0) {
            life = 100;
        }
        startLife = life;
    }

    public void Damage(float damage) {

        // The clamp stops life going negative. With life 30 and damage 50, damage becomes 30, so
        // the score also loses 30 and not 50.
        if (life - damage < 0) {
            damage = life;
        }
        life -= damage;

        if (gameObject.tag == "Wall" || gameObject.tag == "CoreDmg") {
            ScoreController.NegativScore((int)damage);
            if (gameObject.tag == "Wall") {
				gameObject.GetComponent<BaseLight> ().lightFlicker();
            }
        }
    }


    void Update () {


        if (regain && time < Time.time && life < startLife) {
            // Regain can pass the start value. Life 95 with startLife 100 and regainLife 10
            // becomes 105.
            life += regainLife;
            time = Time.time + secsForRegain;
        }


        // This check runs every frame while life stays at or below zero, so the destroy calls
        // repeat until the object goes.
        if (life <= 0) {
            if (gameObject.tag == "ShipBody") {
                transform.parent.GetComponent<Ship>().DestroyShip();

            }
            if (gameObject.tag == "BossShipBody") {
                transform.parent.GetComponent<Wing>().dead = true;
                transform.parent.GetComponent<Wing>().TurnColorOff();
                
            }
            if (gameObject.tag == "CoreDmg") {
                gameObject.transform.parent.GetComponent<core>().DestroyCore();
            }

            if(gameObject.tag == "Wall") {
                gameObject.GetComponent<Wall>().DestroyWall();
            }

        }
	}
}
