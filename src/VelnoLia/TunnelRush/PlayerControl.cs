using UnityEngine;

namespace VelnoLia.TunnelRush {
	public class PlayerControl : MonoBehaviour {

		// Editor vars
		[Tooltip("Starting speed of the player")]
		public float baseSpeed = 60;

		public float baseSteerSpeed = 80;

		public float accelTime = 5;

		[Header("Collision")]
		public float collisionRadius = 0.5f;

		[Header("Mobile Options")]
		[Tooltip("What input method to use on mobile devices")]
		public MobileInputMode inputMode = MobileInputMode.Accelerometer;

		[Range(1, 15)]
		[Tooltip("How sensitive the turning is to changes in the device orientation")]
		public float accelerometerSensitivity = 8.0f;

		public enum MobileInputMode {
			Touch,
			Accelerometer
		}

		// Public vars
		public bool isInvincible;	// Editor debug var

		// Public getters and setters
		public bool InsideTunnel {
			get { return insideTunnel; }
			set { insideTunnel = value; }
		}

		public float Speed {
			get {
				if (crashed) return 0;
				float speed = acceleration * speedMultiplier * baseSpeed;

				// Calculate a small amount of speed variation based on perlin noise
				float speedVariation = 2 * Mathf.PerlinNoise(Time.time, 0) - 1;
				// PerlinNoise returns roughly 0..1, remapped here to -1..1, so speed wobbles by
				// about ±2. At full acceleration with baseSpeed 60 that gives about 58..62.
				speed += 2 * speedVariation;

				return speed;
			}
		}

		public float SteerSpeed {
			get {
				if (crashed) return 0;
				else return acceleration * speedMultiplier * baseSteerSpeed;
			}
		}

		public float SpeedMultiplier {
			get { return speedMultiplier; }
			// Capped at 2, so this multiplier can at most double speed and steering.
			set { speedMultiplier = Mathf.Min(2.0f, value); }
		}

		// Private vars
		private float acceleration = 1.0f;
		private float speedMultiplier = 1.0f;
		private bool insideTunnel = true;

		private int interactLayer;
		private Transform root;

		private bool crashed;

		private float invincibleTimer;
		private int numLives;

		private float currentSteer;

		public float maxVel = 2;


		// Initialisation
		void Start() {
			// Steering rotates this parent, so the player must sit under the rotating root. Reset
			// and FixedUpdate use it, so Start has to run first.
			root = transform.parent;

			interactLayer = LayerMask.NameToLayer("Interactable");
		}

		// (Re)Set the player back to default starting values
		public void Reset() {
			crashed = false;
			acceleration = 0.5f;
			speedMultiplier = 1.0f;
			insideTunnel = true;
			root.rotation = Quaternion.identity;
		}

		public void Revive() {
			crashed = false;
			acceleration = 0.75f;
			invincibleTimer = 2.0f;
		}

		// Get steering input in a way appropriate for the platform the game
		// is running on
		private float GetSteerInput() {

			if (Application.isMobilePlatform) {

				switch (inputMode) {
					case MobileInputMode.Touch:
						if (Input.touchCount > 0) {
							// Return input depending on which side of the
							// screen the player touched
							return (Input.GetTouch(0).position.x < 0.5f * Screen.width) ? -1 : 1;
						}
						return 0;

					case MobileInputMode.Accelerometer:
						return accelerometerSensitivity * Input.acceleration.x;
				}
			}
			return Input.GetAxis("Horizontal");
		}


		void Update() {
			// Input is read every frame, and FixedUpdate applies the latest value it finds.
			currentSteer = GetSteerInput();
		}

		void FixedUpdate() {
			if (crashed) return;

			if (GameManager.CurrentState == GameManager.GameState.Paused) return;

			// Ramps linearly to 1 over accelTime seconds. Starting from the 0.5 set by Reset with
			// accelTime 5, that takes 2.5 s.
			acceleration = Mathf.Min(1.0f, acceleration + Time.deltaTime / accelTime);

			if (invincibleTimer > 0.0f)
				invincibleTimer -= Time.deltaTime;

			// Clamps steering from any input source to ±maxVel, since the accelerometer value
			// times its sensitivity can go well past 1.
			if (Mathf.Abs(currentSteer) > Mathf.Abs(maxVel))
				currentSteer = Mathf.Sign(currentSteer) * maxVel;

			float steer = currentSteer * Time.deltaTime;

			// Outside the tunnel the same input turns the other way.
			if (!insideTunnel)
				steer = -steer;

			// Rotate the root object, not the player itself
			root.Rotate(Vector3.forward, steer * SteerSpeed, Space.World);

			float vel = Speed * Time.deltaTime;

			// Multiplying by 1.25f to create small 'gaps' between objects
			// so that platforms rendered between blocks don't intersect them
			vel *= 1.25f;

			// Check for collision with objects
			RaycastHit contact;
			// The cast starts one radius behind the player and runs this step's distance plus a
			// diameter, so it sweeps the space the player covers this step.
			if (Physics.SphereCast(transform.position - collisionRadius * Vector3.forward, collisionRadius, Vector3.forward, out contact, vel + 2 * collisionRadius)) {

				if (contact.collider.gameObject.layer == interactLayer) {
					Interactable interact = contact.collider.gameObject.GetComponentInParent<Interactable>();
					if (interact != null)
						interact.OnCollected();

				} else if (numLives > 0) {
					acceleration = 0.3f;
					--numLives;
					invincibleTimer = 2;

					// Camera effects on collision
					Camera.main.SendMessage("Shake", 0.7f, SendMessageOptions.DontRequireReceiver);
					GameManager.FlashScreen(0.5f);

				} else if (invincibleTimer > 0.0f) {
					Camera.main.SendMessage("Shake", 0.2f, SendMessageOptions.DontRequireReceiver);
					GameManager.FlashScreen(0.5f);

				} else if (!isInvincible) {
					SoundManager.PlaySfx("Explosion");
					crashed = true;

					// Game Over effect
					Camera.main.SendMessage("Shake", 0.5f, SendMessageOptions.DontRequireReceiver);
					GameManager.FlashScreen(2.0f);
					GameManager.OnGameOver();
				}
			}
		}
	}
}
