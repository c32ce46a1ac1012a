/*
 * Moves an object or UI element around its starting position in response to the device gyroscope's
 * rotation rate. Awake records the start position. Each physics step computes a target offset from
 * the gyro reading and eases the current position toward it. When the device is held still, the
 * rate returns to zero and the target falls back to the start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParalaxGyro : MonoBehaviour {

	Vector3 startPos;
	float tempGyroX;
	float tempGyroY;
	Vector3 tempPos;
	Transform myTransform;

	public float moveSpeed;
	public float intense;
	public bool moving;
	public bool zAxis;
	public bool rect;

	void Awake () {

		// Resets time scale to 1 whenever this object wakes, which undoes a paused time scale of
		// 0.
		Time.timeScale=1;

		myTransform=gameObject.transform;

		if(rect)
		{
			startPos= myTransform.GetComponent<RectTransform>().anchoredPosition;
			tempPos= myTransform.GetComponent<RectTransform>().anchoredPosition;
		}
		else
		{
			startPos=myTransform.position;
			tempPos=myTransform.position;
		} 
	}

	void FixedUpdate () {

		tempGyroX=Input.gyro.rotationRate.x;
		tempGyroY=Input.gyro.rotationRate.y;


		// Mode precedence is moving, then zAxis, then rect. In moving mode x builds on the current
		// position, so a steady rotation keeps drifting instead of returning. Example:
		// rotationRate.y 0.5 and intense 10 put the target 5 units along x.
		if(moving)
		{
			tempPos.z = tempGyroX * intense + startPos.z;
			tempPos.x = tempGyroY * intense + myTransform.position.x;
		}
		else if(zAxis)
		{
			tempPos.z = tempGyroX * intense + startPos.z;
			tempPos.x = tempGyroY * intense + startPos.x;
		}
		else if(rect)
		{
			tempPos.y = tempGyroX * intense + startPos.y;
			tempPos.x = tempGyroY * intense + startPos.x;
		}
		else
		{
			tempPos.y = tempGyroX * intense + startPos.y;
		 	tempPos.x = tempGyroY * intense + startPos.x;
		}
		
		if(rect)
		{
			// Time.deltaTime inside FixedUpdate is the fixed step, so moveSpeed sets the fraction
			// of the gap closed each step.
			GetComponent<RectTransform>().anchoredPosition 
				= new Vector2(Mathf.Lerp(GetComponent<RectTransform>().anchoredPosition.x,
				 tempPos.x, Time.deltaTime * moveSpeed), 
				 Mathf.Lerp(GetComponent<RectTransform>().anchoredPosition.y, 
				 tempPos.y, Time.deltaTime * moveSpeed));
		}
		else
		{
			myTransform.position = Vector3.Lerp(myTransform.position,tempPos,Time.deltaTime * moveSpeed);
		}
	}
}
