using UnityEngine;

/// <summary>
/// Follows one finger from Began to Ended and turns it into the car's controls. A finger that
/// begins on the steering area turns the wheel, one on a pedal works the pedal that it is over, and
/// one that begins on the gear toggle flips it once. Touch positions have their origin bottom-left,
/// while Car_Script's rects are GUI rects with their origin top-left.
/// </summary>
public class TouchTracker
{
	public int fingerId;
	public bool isDirty;
	private Car_Script car;
	private bool steering;
	private bool forward;
	private bool backward;
	private bool brake;

	public TouchTracker (Touch touch, Transform carTransform)
	{
		fingerId = touch.fingerId;
		car = carTransform.GetComponent<Car_Script> ();
		Vector2 position = ToGUI (touch.position);
		if (car.steeringArea.Contains (position)) {
			steering = true;
			Car_Script.isSteering = true;
			// The wheel starts from the finger's own angle, so that gripping it does not turn it.
			car.wheelTempAngle = Vector2.Angle (Vector2.up, position - car.wheelCenter);
		} else if (car.tglbtnParkingRect.Contains (position)) {
			car.isParkingGear = !car.isParkingGear;
		}
		Update (touch);
	}

	public virtual void  Update (Touch touch)
	{
		isDirty = true;
		if (steering) {
			// Car_Script flips this to GUI coordinates itself.
			car.touchPosition = touch.position;
			return;
		}
		Release ();
		Vector2 position = ToGUI (touch.position);
		bool onPedals = Car_Script.movementBtnsRect.Contains (position);
		forward = onPedals && car.btnForwardRect.Contains (position);
		backward = onPedals && car.btnBackwardRect.Contains (position);
		brake = onPedals && car.btnBrakeRect.Contains (position);
		// Car_Script clears the throttle and the brakes each frame before its trackers run.
		if (forward) {
			car.ForwardButtonPressed = true;
			car.yAxis = car.isParkingGear ? 1 : -1;
		}
		if (backward) {
			car.BackwardButtonPressed = true;
			car.yAxis = -1;
		}
		if (brake) {
			car.BrakeButtonPressed = true;
			car.FrontLeftWheel.brakeTorque = 1000;
			car.FrontRightWheel.brakeTorque = 1000;
			car.BackLeftWheel.brakeTorque = 1000;
			car.BackRightWheel.brakeTorque = 1000;
		}
	}

	public virtual void  Clean ()
	{
		isDirty = false;
	}

	public virtual void  End ()
	{
		Release ();
		if (steering)
			Car_Script.isSteering = false;
	}

	private void Release ()
	{
		if (forward)
			car.ForwardButtonPressed = false;
		if (backward)
			car.BackwardButtonPressed = false;
		if (brake)
			car.BrakeButtonPressed = false;
	}

	private static Vector2 ToGUI (Vector2 touchPosition)
	{
		return new Vector2 (touchPosition.x, Screen.height - touchPosition.y);
	}
}
