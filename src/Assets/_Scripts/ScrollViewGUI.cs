/*
 * Drag-to-scroll panel that moves the contents transform by mouse drags and lets it coast with
 * decaying velocity after release. Scroll limits are computed by SetContentSize as a range centred
 * on zero. Awake measures the content, from a child Renderer's bounds if no size is set. It then
 * scales the content to fit, computes the limits and starts at the minimum corner. Each Update
 * reads input first, then applies inertia; both move the content through UpdateContent, which does
 * the clamping.
 */
using UnityEngine;

public class ScrollViewGUI : MonoBehaviour {
	public Vector2 contentSize = new Vector2(0,0);
	public Transform contents;
	public float maxFitScale = -1;
	public bool fitInX = false;
	public bool fitInY = false;

	public float scrollImpulseMultiplier = 1000.0f;
	public float scrollFriction = 3.0f;
	public float scrollDecay = 10.0f;
	public float scrollMinimumSpeed = 0.05f;

	protected Vector2 minScroll = new Vector2(0,0);
	protected Vector2 maxScroll = new Vector2(0,0);
	protected Vector2 scrollVelocity = new Vector2(0,0);
	protected bool canAccelerate = false;
	protected Vector2 scrollStartPosition = new Vector2(0,0);
	protected Vector3 lastClickPosition = new Vector3(0,0,0);

	public void Awake () {
		if (contentSize.x == 0 && contentSize.y == 0){
			Renderer contentRenderer = contents.GetComponentInChildren(typeof(Renderer)) as Renderer;
			contentSize = contentRenderer.bounds.size;
		}
		SetContentSize(contentSize);

		scrollVelocity = new Vector2(0,0);
		scrollStartPosition = new Vector2(0,0);
		canAccelerate = false;

		Vector3 newPos = contents.transform.localPosition;
		newPos.x = minScroll.x;
		newPos.y = minScroll.y;
		contents.transform.localPosition = newPos;
	}

	public void Update () {
		UpdateInput();
		UpdateScrolling();
	}

	public void SetContentSize(Vector2 size){
		contentSize = size;

		Vector3 topRight = Camera.main.ViewportToWorldPoint(new Vector3(1,1,0));
		Vector3 bottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0,0,0));
		float screenWidthInWorldUnits = Mathf.Abs(topRight.x - bottomLeft.x);
		float screenHeightInWorldUnits = Mathf.Abs(topRight.y - bottomLeft.y);

		float scale = 1;
		if (fitInX){
			scale = screenWidthInWorldUnits / contentSize.x;
		} else if (fitInY){
			scale = screenHeightInWorldUnits / contentSize.y;
		}
		// This is worked out before maxFitScale's sign is checked, so a non-positive maxFitScale
		// (the default -1) leaves the fit scale uncapped.
		bool needToClampScale = scale > maxFitScale;
		if (maxFitScale > 0 && needToClampScale){
			scale = maxFitScale;
		}
		contents.transform.localScale = new Vector3(scale, scale, 1);

		// The limit is half the overflow on each axis, because the content is centred. For
		// example, content 20 wide at scale 1 in a view 10 world units wide gives maxScroll.x = 5,
		// so x ranges from -5 to 5.
		maxScroll = new Vector2( (contentSize.x * scale - screenWidthInWorldUnits) / 2.0f, (contentSize.y * scale - screenHeightInWorldUnits) / 2.0f);
		// When the fit scale was capped, scrolling along the fitted axis is disabled by pinning
		// its limit to 0.
		if (maxFitScale > 0 && needToClampScale){
			if (fitInX){
				maxScroll.x = 0;
			} else if (fitInY){
				maxScroll.y = 0;
			}
		}
		// Both limits come from maxScroll, so they stay symmetric until SetMinScrollPosition or
		// SetMaxScrollPosition overrides them.
		minScroll = -maxScroll;
	}

	public bool IsAccelerating(){
		return canAccelerate && scrollVelocity.sqrMagnitude > 0;
	}

	// Set explicit scroll settings -- probably won't be necessary since we can drag it
	public void SetScrollPosition(Vector2 pos){
		UpdateContent(pos);
	}
	public void SetMaxScrollPosition(Vector2 max){
		maxScroll = max;
	}
	public void SetMinScrollPosition(Vector2 min){
		minScroll = min;
	}
	public Vector2 GetMaxScrollPosition(){
		return maxScroll;
	}
	public Vector2 GetMinScrollPosition(){
		return minScroll;
	}
	public Vector3 GetScrollPosition(){
		return contents.transform.localPosition;
	}

	// Updates the "finger" tracker
	protected void UpdateInput(){
		Vector3 worldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		if (Input.GetMouseButton(0)){
			canAccelerate = false;
			// On the press frame only the start position is recorded and velocity is zeroed.
			// lastClickPosition is still set below, so the next frame's delta starts from this
			// point.
			if (Input.GetMouseButtonDown(0)){
				scrollStartPosition = new Vector2(contents.transform.localPosition.x, contents.transform.localPosition.y);
				scrollVelocity = new Vector2(0,0);
			} else {
				// The content follows the world-space pointer delta since last frame. Velocity
				// accumulates that delta scaled by scrollImpulseMultiplier and decays by
				// scrollDecay per second, so releasing carries the recent drag speed.
				UpdateContent(new Vector2(worldPoint.x - lastClickPosition.x, worldPoint.y - lastClickPosition.y));

				scrollVelocity.x += (worldPoint.x - lastClickPosition.x) * scrollImpulseMultiplier * Time.deltaTime;
				scrollVelocity.y += (worldPoint.y - lastClickPosition.y) * scrollImpulseMultiplier * Time.deltaTime;

				scrollVelocity *= 1.0f - (scrollDecay * Time.deltaTime);
			}
			lastClickPosition = worldPoint;
		} else if (Input.GetMouseButtonUp(0)){
			// Release hands the accumulated velocity to UpdateScrolling.
			canAccelerate = true;
		}
	}

	// Updates the timed scrolling
	protected void UpdateScrolling(){
		if (canAccelerate){
			UpdateContent(new Vector2(0,0));
			// Friction is applied as a per-frame factor: with friction 3 at 60 fps, velocity is
			// multiplied by 0.95 each frame. Once an axis falls to scrollMinimumSpeed or below it
			// snaps to 0, and coasting ends when both axes are 0.
			scrollVelocity *= 1.0f - (scrollFriction * Time.deltaTime);

			if (Mathf.Abs(scrollVelocity.x) <= scrollMinimumSpeed){
				scrollVelocity.x = 0;
			}
			if (Mathf.Abs(scrollVelocity.y) <= scrollMinimumSpeed){
				scrollVelocity.y = 0;
			}

			if (scrollVelocity.x == 0 && scrollVelocity.y == 0){
				canAccelerate = false;
			}
		}
	}

	protected void UpdateContent(Vector2 offset){
		Vector3 pos = contents.transform.localPosition;

		// Velocity moves the content only while coasting; during a drag only the offset moves it.
		if (canAccelerate){
			pos.x += (scrollVelocity.x * Time.deltaTime);
			pos.y += (scrollVelocity.y * Time.deltaTime);
		}

		pos.x += offset.x;
		pos.y += offset.y;
		pos.x = Mathf.Clamp(pos.x, minScroll.x, maxScroll.x);
		pos.y = Mathf.Clamp(pos.y, minScroll.y, maxScroll.y);
		contents.transform.localPosition = pos;
	}
}
