/*
 * Turns one raw input axis into edge events, refreshed by Update each frame: isDown gets ±1 on the
 * frame full deflection begins, and isUp gets the last full value when the axis returns to exactly
 * zero.
 */
using UnityEngine;

	
public class Axis
{
	public string name = string.Empty;
	public float axis;
	public float isDown;
	public float isUp;
	bool isPress;
	float previousValue;

	public void Update()
	{
		axis = Input.GetAxisRaw(name);
		isDown = 0.0f;
		isUp = 0.0f;

		if (axis == 1.0f || axis == -1.0f)
		{
			if (!isPress){
				isDown = axis;
				isPress = true;
			}

			previousValue = axis;
		}
		else if (axis == 0.0f){
			if (isPress){
				isUp = previousValue;
				isPress = false;
			}
		}
	}
}
