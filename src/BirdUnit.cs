/*
 * Moves a sprite bird around a bounded area by steering. Each frame it adds to its elapsed time
 * and picks a target. For the first 20 time units of every 40-unit cycle the target comes from the
 * jitter wander controller, and for the other 20 from the plain wander controller. It then turns
 * toward the target, eases its speed toward the seek magnitude, and drives the rigidbody along its
 * local right axis before clamping the position.
 */
using UnityEngine;
using ni.game.based;
using ni.ai.steering.velocity;
using ni.ai.steering;

using ni.time;

public class BirdUnit : SpriteObject
{
	private float myElapsedTime;
	
	private WanderJitterController myJitterController = new WanderJitterController(1, 1, 40.4f);
	private WanderController myWanderController = new WanderController(1, 1, 0.4f, 0);

	protected override void onCreated()
	{
		this.addComponent<SpriteRenderer>();
		// rb is only assigned here, and Update reads rb.velocity, so it relies on onCreated having
		// run first.
		rb = this.addComponent<Rigidbody>();
		rb.useGravity = false;

		setSprite("Textures/tmp/bird");
		
		// The jitter controller is initialised once here, before Update first calls its calculate.
		myJitterController.init();
	}


	private Rigidbody rb;

	private float MAX_SPEED = 100;
	private float currentSpeed;
	private float ANGLE_SPEED = 1;
	private float MAX_ACCELERATION = 0.5f;
	
	// Update is called once per frame
	void Update()
	{
		myElapsedTime += TimeManager.deltaTime;
		
		Vector3 target;

		// With elapsed time 47, 47 % 40 = 7 < 20, so the jitter controller is used; at 65, 65 % 40
		// = 25, so the plain wander controller is used.
		if (myElapsedTime % 40 < 20)
		{
			target = myJitterController.calculate(this.transform.position, rb.velocity,
				TimeManager.deltaTime);
		}
		else
		{
			target = myWanderController.calculate(this.transform.position,
				SteeringVelocityUtils.vectorToOrientation(rb.velocity));
		}

		Vector3 targetVec = target - this.transform.position;
		SteeringVelocityUtils.lookAtDirection(targetVec, this.transform, TimeManager.deltaTime * ANGLE_SPEED);
		var seekVector = SteeringVelocityUtils.seek(this.transform.position, targetVec, MAX_SPEED);

		currentSpeed = SteeringVelocityUtils.adjustSpeed(currentSpeed, seekVector.magnitude, MAX_SPEED,
			MAX_ACCELERATION);

		// Velocity follows transform.right, so the bird moves the way lookAtDirection has turned
		// it rather than straight at the target, and the speed is scaled by deltaTime.
		rb.velocity = this.transform.right * TimeManager.deltaTime * currentSpeed;

		float x = this.transform.localPosition.x;
		float y = this.transform.localPosition.y;

		// Local x is clamped to [-12, 12] and y to [-8, 8]; z is set to 300 every frame whatever
		// it was.
		if (x < -12.0f)
			x = -12.0f;
		else if (x > 12.0f)
			x = 12.0f;

		if (y < -8.0f)
			y = -8.0f;
		else if (y > 8.0f)
			y = 8.0f;

		this.transform.localPosition = new Vector3(x, y, 300);
	}
}
