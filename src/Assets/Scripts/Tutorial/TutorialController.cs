/*
 * Drives the step sequence of one tutorial room; subclasses override the empty hooks to show text,
 * toggle objects and steer the player. Start finds the parent Room and keeps one controller per
 * room coordinate: a later copy hands its scene references to the first one, found by the name
 * OriginalTutorialController plus the coordinates, and then destroys itself. Each frame, Update
 * checks whether the current room is this one. The first visit activates step 0, a rise in the
 * tutorial level's death count advances the step, and stepActivationDelay can defer the
 * activation.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour {

	/// <summary>
	/// When false, deaths are still tracked but never advance the step.
	/// </summary>
	public bool advancesStepOnDeath = true;
	public bool setsWaypoint = true;
	public TalkyText text;
	/// <summary>
	/// Seconds from IncrementStep to ActivateStep, where zero or less activates at once; the first
	/// visit always activates immediately.
	/// </summary>
	public float stepActivationDelay = 0.75f;
	/// <summary>
	/// Copied into the player's MoverUpdaterBooster.boostTime each time a step activates.
	/// </summary>
	public float playerBoostTime;

	/// <summary>
	/// The tutorial-level death count at the last check; a higher reading means the player died
	/// since then.
	/// </summary>
	protected int lastDeathCount;
	protected int tutorialStep;
	protected bool isInvalidated;
	protected int roomX;
	protected int roomY;
	/// <summary>
	/// isBeingVisited is true only while the player was in the room on the last frame, so LeaveRoom
	/// fires once per exit.
	/// </summary>
	protected bool hasBeenVisited;
	protected bool isBeingVisited;
	/// <summary>
	/// Countdown to a delayed ActivateStep; zero or less means nothing is pending.
	/// </summary>
	protected float timeToActivateStep;
	protected int maximumTutorialStep;  // -1 means no maximum
	protected string initialText;
	protected Room parentRoom;

	public virtual void Start() {

		tutorialStep = 0;
		maximumTutorialStep = -1;

		hasBeenVisited = false;
		isBeingVisited = false;

		// The object must start as a child of a Room; roomX and roomY are read before it may be
		// detached below.
		parentRoom = transform.parent.GetComponent<Room>();
		roomX = parentRoom.GetX();
		roomY = parentRoom.GetY();

		DealWithDuplicateControllers();
		
		// Newlines become spaces. The text starts blank, and initialText appears only through
		// ActivateStep at step 0.
		initialText = text.GetInitialText().Replace("\n", " ");
		text.startsBlank = true;

	}

	protected virtual void DealWithDuplicateControllers () {

		// Without a current level there is no deduplication, and the object keeps its parent and
		// name.
		if (World.GetInstance() == null || World.GetInstance().GetCurrentLevel() == null) {
			return;
		}

		// Example: room (2, 3) uses the name OriginalTutorialController2,3, so the lookup finds
		// the first controller created for that room.
		string expectedHandleName = "OriginalTutorialController" + roomX + "," + roomY;
		GameObject existingHandler = GameObject.Find(expectedHandleName);
		
		TutorialController existingTutorialController = null;
		if (existingHandler != null) {
			existingTutorialController = existingHandler.GetComponent<TutorialController>();
		}
		
		// A second controller for the same room passes its fresh references to the first one,
		// which keeps its step progress. It then marks itself invalid so its Update and triggers
		// do nothing until Unity's deferred Destroy takes effect.
		if (existingTutorialController != null && existingTutorialController != this) {

			AssignRefsToExistingController(existingTutorialController);

			isInvalidated = true;
			Destroy(gameObject);
			
		}
		else {

			// The first controller detaches from the room and takes the lookup name, so it is no
			// longer destroyed along with the room object and later copies can find it.
			transform.parent = null;
			name = expectedHandleName;

		}

	}

	public virtual void Update () {

		if (isInvalidated) {
			return;
		}
		
		// A manual restart discards this controller, so a later controller for the room no longer
		// finds it and starts from step 0.
		if (Game.GetInstance().IsRestarting() && Game.GetInstance().WasManualRestart() ) {
			isInvalidated = true;
			Destroy (gameObject);
		}

		// The player is in this room when the current room is the level's room at this
		// controller's coordinates.
		if (World.GetInstance().GetCurrentRoom() != null && World.GetInstance().GetCurrentRoom() == World.GetInstance().GetCurrentLevel().GetRoom(roomX, roomY) ) {

			if (hasBeenVisited) {
								
				// The count is checked only while this room is current, so any rise since the last
				// check, wherever the deaths happened, advances the step exactly once.
				int currDeathCount = SaveSystem.GetDeathCountAtLevel(Globals.LEVEL_INDEX_TUTORIAL);

				if (currDeathCount > lastDeathCount) {
					
					lastDeathCount = currDeathCount;
					
					if (advancesStepOnDeath) {
						IncrementStep();
					}
					
				}

			}
			else {
				VisitFirstTime();
			}

			// UpdateStep runs on every frame spent in the room, so overrides must be repeatable
			// state setters.
			UpdateStep(tutorialStep);
			VisitRoom();

			// Counts down by Time.deltaTime and fires ActivateStep once when it crosses zero; a
			// 0.75 delay at 60 fps fires after about 45 frames.
			if (stepActivationDelay > 0) {

				if (timeToActivateStep > 0) {

					timeToActivateStep -= Time.deltaTime;
					
					if (timeToActivateStep <= 0) {
						ActivateStep();
					}

				}

			}

			isBeingVisited = true;

		}
		else {

			// LeaveRoom fires only on the frame the player goes from inside to outside, and never
			// before a first visit.
			if (hasBeenVisited) {

				if (isBeingVisited) {

					LeaveRoom();

				}

				isBeingVisited = false;

			}
			
		}

	}

	public virtual void IncrementStep() {

		// A negative maximum means no cap. With a cap of 1, a death at step 1 keeps the step at 1
		// but still re-runs its activation.
		if (tutorialStep < maximumTutorialStep || maximumTutorialStep < 0) {
			tutorialStep++;
		}

		if (stepActivationDelay <= 0) {

			ActivateStep();

		}
		else {
			timeToActivateStep = stepActivationDelay;
		}

	}

	public virtual int GetStep() {
		return tutorialStep;
	}

	/// <summary>
	/// The death count is recorded after activating, so deaths before the first visit never count
	/// as step advances.
	/// </summary>
	public virtual void VisitFirstTime() {

		if (setsWaypoint) {
			Game.GetInstance().PlaceWaypoint();
		}

		ActivateStep();
		
		hasBeenVisited = true;
		lastDeathCount = SaveSystem.GetDeathCountAtLevel(Globals.LEVEL_INDEX_TUTORIAL);

	}

	public virtual void VisitRoom() {
		
	}

	public virtual void LeaveRoom() {
		
	}

	public virtual void OnTriggerEnter2D (Collider2D c) {
		DoTrigger ( c );
	}

	public virtual void OnTriggerStay2D (Collider2D c) {
		DoTrigger ( c );
	}

	public virtual void OnTriggerExit2D (Collider2D c) {
		DoLeaveTrigger ( c );
	}	

	/// <summary>
	/// Enter and stay both route here, so PlayerTriggered runs on every physics step in which the
	/// player overlaps the trigger.
	/// </summary>
	protected virtual void DoTrigger(Collider2D c) {

		if (!isInvalidated) {

			if (c.gameObject.layer == Globals.LAYER_PLAYER) {

				PlayerTriggered ( c );

			}

		}

	}
	
	protected virtual void DoLeaveTrigger(Collider2D c) {

		if (!isInvalidated) {

			if (c.gameObject.layer == Globals.LAYER_PLAYER) {

				PlayerLeftTrigger ( c );

			}

		}

	}

	protected virtual void PlayerTriggered(Collider2D c) {

	}

	protected virtual void PlayerLeftTrigger(Collider2D c) {

	}

	protected virtual void UpdateStep (int step) {

	}

	/// <summary>
	/// Gives the surviving controller this copy's scene references; subclasses add their own
	/// objects.
	/// </summary>
	protected virtual void AssignRefsToExistingController (TutorialController existingTutorialController) {
		
		existingTutorialController.text = text;
		existingTutorialController.SetParentRoom ( parentRoom );

	}

	protected virtual void ActivateStep () {

		// The initial text shows only at step 0 and only if non-empty; other steps leave the text
		// to subclasses.
		if (tutorialStep == 0 && initialText.Length > 0) {
			text.SetText ( initialText );
		}

		ActivateBoostAdjustment();

	}

	protected virtual void SetParentRoom (Room r) {
		parentRoom = r;
	}

	protected virtual void ActivateBoostAdjustment () {

		// Applies only when a player exists and has a MoverUpdaterBooster; otherwise the boost
		// time is left as it is.
		if (Game.GetInstance().PlayerIsAlive()) {

			MoverUpdaterBooster booster = Game.GetInstance().GetPlayer().GetComponent<MoverUpdaterBooster>();
			
			if (booster != null) {
				
				booster.boostTime = playerBoostTime;
				
			}

		}

	}

}
