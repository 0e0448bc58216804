/*
 * Turns left mouse presses into tap or swipe events for registered listeners. A press stores start
 * position and time; on release, a long and far enough gesture is a swipe, otherwise a tap.
 * Listeners are asked in list order until one returns true, so order sets priority.
 */
using UnityEngine;
using System.Collections;

public class InputController : MonoBehaviour {
	public float minimumSwipeTime = 0.1f;
    public float minimumSwipeDistance = 0.25f;

	protected bool isTouching;
	protected Vector3 touchStartPosition;
	protected float touchStartTime;

	protected ArrayList listeners;
	protected static InputController instance;

	public interface Listener {
		bool InputTap(Vector3 pos);
		bool InputSwipe(Vector3 direction, Vector3 startPos, Vector3 endPos);
	}

	public static InputController GetInstance() {
		return instance;
	}

	public void Awake() {
		// A newer instance destroys the older one's GameObject, so GetInstance returns the last to
		// wake.
		if (instance != null && instance != this) {
			Destroy(instance.gameObject);
		}
		instance = this;
		listeners = new ArrayList();
	}

	public void Update() {
		if (Input.GetMouseButtonDown(0)) {
			isTouching = true;
			touchStartPosition = Globals.GetMousePosition();
			touchStartTime = Time.time;
		} else if (isTouching && Input.GetMouseButtonUp(0)) {
			Vector3 position = Globals.GetMousePosition();
			Vector3 delta = position - touchStartPosition;

			// Distance is compared squared; with the default 0.25, sqrMagnitude must reach 0.0625.
			if (Time.time - touchStartTime >= minimumSwipeTime 
				&& delta.sqrMagnitude >= minimumSwipeDistance * minimumSwipeDistance) {
				for(int i = 0; i < listeners.Count; i++) {
					Listener listener = listeners[i] as Listener;
					if (listener != null && listener.InputSwipe(delta.normalized, touchStartPosition, position)) {
						break;
					}
				}
			} else {
				for(int i = 0; i < listeners.Count; i++) {
					Listener listener = listeners[i] as Listener;
					// The tap position is the midpoint of press and release.
					if (listener != null && listener.InputTap(delta / 2 + touchStartPosition)) {
						break;
					}
				}
			}

			isTouching = false;
		}
	}

	public void AddListener(Listener listener) {
		if (!listeners.Contains(listener)) {
			listeners.Add(listener);
		}
	}

	public void RemoveListener(Listener listener) {
		listeners.Remove(listener);
	}

	public void MoveListenerToFront(Listener listener) {
		AddListener(listener);

		// Nothing to reorder when it is the only entry or already first.
		if (listeners.Count <= 1 || listeners[0] == listener) {
			return;
		}

		listeners.Remove(listener);
		listeners.Insert(0, listener);
	}
}
