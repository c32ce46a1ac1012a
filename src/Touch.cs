/*
 * Reads mouse or single-touch input on this camera while the static touchActive flag is set. A
 * press raycasts layer 8 and forwards a TowerBase hit to its parent TowerControll. A drag sums the
 * signed angle swept around the screen centre, and a release after more than 0.1 s with more than
 * 4 degrees swept tells MovementBase on the Base-tagged object to move one way or the other.
 */
using UnityEngine;

public class Touch : MonoBehaviour {
	/// <summary>
	/// Static, so setTouchActiv switches input for every instance. Each Start sets it back to true.
	/// </summary>
	private static bool touchActive;
	private GameObject Base;
	private Vector3 endPosition;
	private Vector3 startPosition;
	private float mausGedruecktZeit;
	
	private float dist;		
	public float fingerZugWeite;	
	private bool zugweite;
	private Vector3 mouse;
	private float distX;
	private float distY;
	private float screenHmiddle;
	private float screenWmiddle;
	private float tempAngle;
	private float dir;
	// Use this for initialization
	void Start () {
		touchActive = true;
		Base = GameObject.FindGameObjectWithTag ("Base");
		screenHmiddle = Screen.height / 2;
		screenWmiddle = Screen.width / 2;
	}
	
	// Update is called once per frame
	void Update () {
		if (touchActive) {
			checkInputFingerMouse();
		}
	}
	public static void setTouchActiv(bool value){
		touchActive = value;
	}
	// is the controll systems for the touch and mouse input
	// it sums the angle swept around the screen centre to decide where the plattform should rotate
	void checkInputFingerMouse(){
		
		if (Input.GetMouseButtonDown (0)) {			
			tempAngle = 0;
			endPosition = Vector3.zero;
			mouse = Input.mousePosition;
			Ray ray =  GetComponent<Camera>().ScreenPointToRay (Input.mousePosition);
			RaycastHit hit;
			LayerMask mask = (1 << 8);
			if (Physics.Raycast (ray, out hit, 100, mask)) {
				if(hit.transform.tag == "TowerBase"){
					hit.transform.gameObject.GetComponentInParent<TowerControll>().BaseClicked(hit.transform.gameObject);
				}
			}
			
			mouse.z = Camera.main.farClipPlane;
			startPosition = Input.mousePosition;
			// Stored relative to the screen centre, so angles are measured around the centre.
			startPosition = new Vector2 (startPosition.x - screenWmiddle, startPosition.y - screenHmiddle);
			mausGedruecktZeit = 0;
		} 
		
		
		if (Input.GetMouseButton (0)) {
			
			mausGedruecktZeit += Time.deltaTime;
			endPosition = Input.mousePosition;
			endPosition = new Vector2 (endPosition.x - screenWmiddle, endPosition.y - screenHmiddle);
			
			// The cross product's z is x1*y2 - y1*x2, which is positive for counterclockwise
			// motion. Vector2.Angle is unsigned, so this supplies the sign.
			dir = Vector3.Cross (startPosition, endPosition).z > 0 ? 1 : -1;


			// Example: moving from (200, 0) to (0, 200) relative to the centre adds +90. The end
			// point becomes the next start, so a full circle adds about 360.
			tempAngle += dir * Vector2.Angle( startPosition, endPosition);
			startPosition = endPosition;
		}
		if (Input.GetMouseButtonUp (0) &mausGedruecktZeit > 0.1) {
			// A positive (counterclockwise) total calls Move(1) and a negative one calls Move(0).
			// Sweeps of 4 degrees or less do nothing.
			if(Mathf.Abs(tempAngle)>4){
				if (tempAngle > 0) {
					Base.GetComponent<MovementBase> ().Move (1);				
				} else {
					Base.GetComponent<MovementBase> ().Move (0);				
				}
			}
			tempAngle = 0;
		}
	}


}
