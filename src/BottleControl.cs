/*
 * Drives a flipping bottle: each kick sets a launch velocity and a rotation target, and
 * FixedUpdate then applies custom gravity and turns the body along an eased arc until a landing
 * contact resets it. Collisions decide whether the bottle landed on a surface or hit the Ground
 * layer, which moves the state machine to Died and fires OnBottleCrashed. Every Update publishes a
 * BottleStatus with travelled distance and a landed flag through an observable. The state starts
 * as Undefined, which halts physics and input until SpawnAtPosition or ReviveAtPosition places the
 * bottle and sets Grounded.
 */
using MonsterLove.StateMachine;
using UnityEngine;
using UnityEngine.Events;
using UniRx;
using DarkTonic.MasterAudio;

public class BottleControl : MonoBehaviour {
	public float firstKickPower = 1;
	public Vector3 firstKickVector = new Vector3(2.615f, 11.138f, 0);

	public float secondKickPower = 1;
	public Vector3 secondKickVector = new Vector3(2.615f, 11.138f, 0);

	[SerializeField]
	private float torqPower = -720;

	[SerializeField]
	private Rigidbody body;

	[SerializeField]
	private Transform modelRoot;

	/// <summary>
	/// Maximum kicks allowed before a landing resets jumps; Kick ignores further taps once jumps
	/// reaches this.
	/// </summary>
	[SerializeField]
	public int flips = 2;

	/// <summary>
	/// Stretches the rotation time beyond the time to apex; see the jumpHalfTime calculation in
	/// Kick.
	/// </summary>
	[SerializeField]
	public float overshootTimeKoeff = 1.6f;

	[SerializeField]
	public float gravity = 25.082f;

	[SerializeField]
	public float speedKoeff = 1.0f;

	[SerializeField]
	private BoxCollider box;

	private bool isInAir = false;
	private bool stabilizeArmed = false;
	
	/// <summary>
	/// Kicks since the last landing; FixedUpdate also uses it to pick the kick vector, 1 for the
	/// first kick and any other value for the second.
	/// </summary>
	private int  jumps = 0;
	private float tmpAngle = 0f;

	[SerializeField] BottlesSettings bottlesSettings;

	public delegate void BottleCrashedDelegate();
	public event BottleCrashedDelegate OnBottleCrashed;

	private float ClipAngle(float a) {
		a = a % 360;
		return a;
	}

	public int TotalLanded { get; private set; }

	Vector3 GetVelocity(int jumpNumber) {
		if (jumpNumber == 1) {
			return firstKickVector * firstKickPower;
		}

		return secondKickVector * secondKickPower;
	}

	public bool IsInAir { get { return isInAir; } }

	public void SetSpeedKoeff(float v) {
		speedKoeff = v;
	}

	public void SetOvershootKoeff(float v) {
		overshootTimeKoeff = v;
	}
		
	void FixedUpdate() {
		if (fsm.State == State.Undefined) {
			return;
		}

		if (isInAir)  {
			body.AddForce(0, -gravity, 0, ForceMode.Acceleration);

			Vector3 velocity = body.velocity;
			Vector3 targetVelocity = GetVelocity(jumps);
			// While airborne, vertical speed is capped at the current kick's launch speed, so
			// nothing can push the bottle upward faster than the kick did.
			if (velocity.y > targetVelocity.y) {
				Debug.LogWarning("Catched vy as " + velocity.y);
				velocity.y = targetVelocity.y;
			}
			body.velocity = velocity;
		}
		else {
			// On a surface a fixed 9.8 downward acceleration is added each step in place of the
			// custom gravity.
			body.AddForce(0, -9.8f, 0, ForceMode.Acceleration);
		} 

		SmartPathUpdate();

	}

	private float easeInOutQuint(float t) {
		return t < 0.5 ? 16 * t * t * t * t * t : 1 + 16 * (--t) * t * t * t * t;
	}

	private float easeInOutQuart(float t) {
		return t < 0.5 ? 8 * t * t * t * t : 1-8 * (--t) * t * t * t;
	}

	private float easeOutQuart(float t) {
		return 1-(--t)*t*t*t;
	}

	private float easeOutCubic(float t) { return (--t)*t*t+1; }

	private float NormBodyAngle() {
		// Negated to match the -z that SmartPathUpdate writes, so the angle grows as the flip
		// progresses.
		return  NormalizeAndClapAngle(-body.rotation.eulerAngles.z);
	}

	private float NormalizeAndClapAngle(float a) {
		// C# % keeps the dividend's sign, so the loop lifts negatives into 0..360: -30 % 360 is
		// -30, plus 360 gives 330.
		a = a % 360.0f;
		while (a < 0) {
			a = a + 360.0f;
		}
		return a;
	}

	private float startAngle = 0f;
	private float finishAngle = 0f;
	private float startX = 0f;

	private void SmartPathUpdate() {
		if (isInAir) {

			// A speedKoeff below 1 is raised to 1, so the exponent 1/speedKoeff is at most 1 and
			// the turn runs ahead of linear time.
			if (speedKoeff <= 1.0f) {
				speedKoeff = 1.0f;
			}
				
			// Example: with speedKoeff 2 and a quarter of jumpHalfTime elapsed, phase is 0.25^0.5
			// = 0.5, so half the turn is done; Lerp clamps phase to 0..1.
			float phase = Mathf.Pow(jumpTimer / jumpHalfTime, 1.0f / speedKoeff);
			float z = startAngle + Mathf.Lerp(0, finishAngle, phase);
		
			// Inside FixedUpdate, Time.deltaTime is the fixed step; the timer holds at
			// jumpHalfTime, so the body rests at the finish angle until it lands.
			jumpTimer += Time.deltaTime;
			if (jumpTimer > jumpHalfTime) {
				jumpTimer = jumpHalfTime;
			}

			body.MoveRotation(Quaternion.Euler(0f, 0f, -z));
		}
	}

	private float jumpTimer = 0f;
	private float jumpHalfTime = 0f;

	private void DefaultPathUpdate() {
		if (isInAir) {
			Vector3 velocity = body.velocity;
			if (velocity.y < 0) {
				Vector3 angV = body.angularVelocity;
				if (angV.z < 0) {
					float currentBodyAngle = NormBodyAngle();
					if (!stabilizeArmed) {
						tmpAngle = currentBodyAngle;
						stabilizeArmed = true;
					}
						
					if (stabilizeArmed && currentBodyAngle < tmpAngle) {
						body.angularVelocity = Vector3.zero;
					}

				}
			}
		}
	}

	public void Kick() {
		if (fsm.State == State.Died) {
			return;
		}

		if (jumps >= flips) {
			return;
		}

		body.ResetInertiaTensor();
		Vector3 kickVelocity = GetVelocity(jumps+1);
		body.velocity = kickVelocity; 
        body.maxAngularVelocity = torqPower * Mathf.Deg2Rad;
		// Example with the default values: 11.138 / 25.082 ≈ 0.444 s to apex, times 1.6 ≈ 0.71 s
		// to complete the turn.
		jumpHalfTime = Mathf.Abs(kickVelocity.y / gravity) * overshootTimeKoeff;
		jumpTimer = 0f;
		startAngle = NormBodyAngle();
		// startAngle plus finishAngle always comes to 360 or 720, so the flip ends upright: a
		// start of 300 gives a finish of 60, which is raised to 420 and ends at 720. A kick while
		// already airborne adds one extra turn.
		finishAngle = 360 - NormBodyAngle();
		if (finishAngle < 90 || isInAir) {
			finishAngle = finishAngle + 360;
		}

		jumps++;
		isInAir = true;
		stabilizeArmed = false;
		currentStatus.isLanded = false;
		// Recorded so that OnCollisionEnter ignores contacts within two frames of the kick.
		lastKickFrame = Time.frameCount;


		MasterAudio.PlaySoundAndForget("bottle_jump");
	}

	private int lastKickFrame = 0;
	private int lastCollideFrame = 0;

	void OnCollisionEnter(Collision c) {
		// Touching the Ground layer kills the bottle, but processing continues, so a contact at a
		// landing angle can still be counted below.
		if (c.gameObject.layer == LayerMask.NameToLayer("Ground")) {
			HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Heavy);
			fsm.ChangeState(State.Died);	
		}
		// Skips contacts right after a kick, when the bottle may still be touching the surface it
		// left.
		if (Mathf.Abs(lastKickFrame - Time.frameCount) <= 2) {
			return;
		}

		Vector3 normal = c.contacts[0].normal;
		// 90 degrees is a normal pointing straight up, so the range 15..165 accepts normals within
		// 75 degrees of vertical as a landing.
		float collideAngle = Mathf.Atan2(normal.y, normal.x) * Mathf.Rad2Deg;
		if (collideAngle > 15 && collideAngle < 165) {
			// Only one landing is counted per frame, even when several contacts arrive.
			if (lastCollideFrame != Time.frameCount) {
				HapticFeedback.DoHaptic(HapticFeedback.HapticForce.Medium);
				Vector3 velocity = body.velocity;
				velocity.x = 0;
				body.ResetInertiaTensor();
				body.inertiaTensorRotation = Quaternion.identity;
				body.velocity = velocity;
				body.angularVelocity = Vector3.zero;
				// Resetting jumps lets Kick run again, up to flips times.
				jumps = 0;
				isInAir = false;
				currentStatus.isLanded = true;
				TotalLanded += 1;
				// A landing after death gets a random spin instead of stopping still.
				if (fsm.State == State.Died) {
					float x = 4.0f;
					float y = 9.0f;
					body.angularVelocity = new Vector3(UnityEngine.Random.Range(-x, -y), UnityEngine.Random.Range(x, y), UnityEngine.Random.Range(-x, -y));
				}
				lastCollideFrame = Time.frameCount;
			}
		}
	}

	#region nestedData
	public enum State
	{
		Grounded,
		InAir,
		Died,
		Undefined
	}

	public static BottleControl Instance { get; private set; }
	Subject<BottleStatus> subjBottleStatus;
	private StateMachine<State> fsm;
	private BottleStatus currentStatus;

	// Use this for initialization
	void Awake () {
		Instance = this;
		currentStatus = new BottleStatus();
		subjBottleStatus = new Subject<BottleStatus>();
		fsm = StateMachine<State>.Initialize(this);
		// Undefined halts FixedUpdate and Update until a spawn sets Grounded.
		fsm.ChangeState(State.Undefined);
		// Changing the current bottle rebuilds the visible model.
		GameData.Instance.OnCurrentBottleChanged += this.UpdateModel;
	}

	void Start() {
		UpdateModel();
	}

	public void ResetJumps() {
		jumps = 0;
	}

	public IObservable<BottleStatus> BottleStatusAsObservable()
	{
		return subjBottleStatus;
	}

	void UpdateStatus() {
		var travelled = currentStatus.travelledDistance;
		// Distance only grows: it is the furthest x reached past startX, so moving back does not
		// lower it.
		if (transform.position.x - startX > travelled) {
			travelled = transform.position.x - startX;
			currentStatus.travelledDistance = travelled;
		}
		currentStatus.isLanded = !isInAir;
		// Emitted every frame from Update, including while Died.
		subjBottleStatus.OnNext(currentStatus);
	}

	void Update() {
		if (fsm.State == State.Undefined) {
			return;
		}
		UpdateStatus();
		if (Input.GetKey (KeyCode.LeftShift)) {
			// Holding LeftShift slows time to 1%; releasing it restores normal speed.
			Time.timeScale = 0.01f;
		}
		if (Input.GetKeyUp (KeyCode.LeftShift)) {
			Time.timeScale = 1f;
		}

		if (fsm.State != State.Died) {
			if (Input.GetKeyDown (KeyCode.Space)) {
				Kick ();
			} 
			// Falling below y = -1 counts as a crash.
			if (transform.position.y < -1) {
				fsm.ChangeState (State.Died);
			}
		}
	}

	/// <summary>
	/// Called by the state machine on entering Died; listeners hear OnBottleCrashed before velocity
	/// is cleared and a random spin of up to 150 per axis is set.
	/// </summary>
	private void Died_Enter()
	{
		Debug.Log ("Bottle died");
		if (OnBottleCrashed != null) {
			OnBottleCrashed ();
		}
		body.velocity = Vector3.zero;
		float spin = 150f;
		body.angularVelocity = new Vector3(UnityEngine.Random.Range(-spin, spin), UnityEngine.Random.Range(-spin, spin), UnityEngine.Random.Range(-spin, spin));
	}

	public void SpawnAtPosition(Vector3 worldPos) {
		// startX is set only here, so a revive keeps measuring distance from the original spawn
		// point.
		startX = worldPos.x;
		ReviveAtPosition (worldPos);
	}

	public struct BottleStatus
	{
		public float travelledDistance;
		public bool isLanded;
	}
	#endregion
	public void ReviveAtPosition(Vector3 worldPos) {
		transform.parent = null;
		// Lifted by half the box collider's height above worldPos so the bottle does not start
		// sunk into the surface.
		var pos = worldPos + Vector3.up * box.size.y * 0.5f;
		body.velocity = Vector3.zero;
		body.angularVelocity = Vector3.zero;
		body.ResetInertiaTensor();
		body.position = pos;
		body.rotation = Quaternion.identity;
		transform.position = pos;
		jumps = 0;
		TotalLanded = 0;
		isInAir = false;
		fsm.ChangeState(State.Grounded);
		// Cleared and then recomputed by UpdateStatus, so after a revive the distance restarts at
		// checkpoint x minus startX.
		currentStatus.travelledDistance = 0;
		UpdateStatus();
	}

	public void UpdateModel()
	{
		var bottle = bottlesSettings.GetBottleData(GameData.Instance.CurrentBottle);
		if (bottle != null) {
			// The old model's children are removed before the new prefab is added; a bottle with
			// no settings entry keeps its current model.
			foreach (Transform t in modelRoot) {
				Destroy (t.gameObject);
			}
			Instantiate(bottle.bottlePrefab, modelRoot);
		}
	}
}
