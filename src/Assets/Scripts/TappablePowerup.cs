/*
 * Turns a sprite with a 2D collider into a control that activates for a short time while the mouse
 * holds it, followed by a cooldown. Listeners, by default each Listener component on the player,
 * can veto an activation, and they are told when it happens and on each frame it is held. Timing
 * rests on the single timestamp timeActivated: the object counts as active for activatedTime
 * seconds after it and in cooldown for activationDelay seconds after that. UpdateActivation swaps
 * sprite, colour and scale only when that state changes.
 */
using System.Collections;
using UnityEngine;

public class TappablePowerup : MonoBehaviour
{
	public float activatedTime = 0.15f;
	public float activationDelay = 0.5f;
	public Color activatedColor = Color.white;
	public Vector3 activatedScale = new Vector3(0.0f, 0.0f, 0.0f);
	public bool onlyTapsWhenPlayerIsMoving = true;
	public bool playerIsListener = true;
	
	public bool remainsActivatedOnHold = false;
	public Sprite activatedSprite;
	
	protected float timeActivated;
	protected Sprite normalSprite;
	protected Color normalColor;
	protected Vector3 normalScale;
	
	protected bool isShowingActivation = false;
	
	protected ArrayList listeners;
	
	public void Start()
	{
		// Sets the last activation far enough in the past that the object starts neither active
		// nor cooling down.
		timeActivated = -activatedTime - activationDelay - 1f;
		
		SpriteRenderer renderer = GetComponentInChildren(typeof(SpriteRenderer)) as SpriteRenderer;
		if (renderer != null)
		{
			normalSprite = renderer.sprite;
			normalColor = renderer.color;
			normalColor.a = 1f;
		}
		
		normalScale = transform.localScale;
		
		// listeners is created here, so AddListener and RemoveListener need Start to have run.
		listeners = new ArrayList();
		
		if (playerIsListener)
		{
			Listener[] components = Game.GetInstance().GetPlayer().GetComponents<Listener>();
			for (int i = 0; i < components.Length; ++i)
			{
				AddListener(components[i]);
			}
		}
	}
	
	public void Update()
	{
		// In production builds nothing below runs, neither tap handling nor the visual update.
		if (Globals.IS_PRODUCTION_BUILD)
		{
			return;
		}
		
		if (!onlyTapsWhenPlayerIsMoving || (Game.GetInstance().PlayerIsAlive() && Game.GetInstance().GetPlayer().movementEnabled))
		{
			if (Input.GetMouseButton(0))
			{
				Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				bool isPointOver = this.GetComponent<Collider2D>().OverlapPoint(mousePosition);
				if (isPointOver)
				{
					if (!IsActivated() && !IsInCooldownPeriod())
					{
						SetActivated(true);
						
					}
					else if (remainsActivatedOnHold)
					{
						// Holding after activation restarts the active window without asking
						// listeners again. With the defaults, a tap at 10 s is active until 10.15
						// s and cools down until 10.65 s.
						timeActivated = Time.time;
					}
					
					for (int i = 0; i < listeners.Count; ++i)
					{
						Listener listener = listeners[i] as Listener;
						if (listener != null)
						{
							listener.TappablePowerupHeld(this);
						}
					}
				}
			}
		}
		
		UpdateActivation(IsActivated());
	}
	
	
	public bool IsActivated()
	{
		return Time.time - timeActivated <= activatedTime;
	}
	
	public bool IsInCooldownPeriod()
	{
		float timeSinceActivated = Time.time - timeActivated;
		return timeSinceActivated > activatedTime && timeSinceActivated <= (activatedTime + activationDelay);
	}
	
	public void SetActivated(bool activated)
	{
		// Only a change of state does anything. An activation goes ahead only if every listener's
		// TappablePowerupCanBeActivated returns true, and no listener is notified otherwise.
		// Passing false changes only the visuals and leaves timeActivated alone.
		if (activated == IsActivated())
		{
			return;
		}
		
		if (activated)
		{
			for (int i = 0; i < listeners.Count; ++i)
			{
				Listener listener = listeners[i] as Listener;
				if (listener != null)
				{
					if (!listener.TappablePowerupCanBeActivated(this))
					{
						return;
					}
				}
			}
			
			for (int i = 0; i < listeners.Count; ++i)
			{
				Listener listener = listeners[i] as Listener;
				if (listener != null)
				{
					listener.TappablePowerupActivated(this);
				}
			}
			
			timeActivated = Time.time;
		}
		
		UpdateActivation(activated);
	}

	public void AddListener(Listener listener)
	{
		if (listeners.Contains(listener))
		{
			return;
		}
		
		listeners.Add(listener);
	}
	
	public void RemoveListener(Listener listener)
	{
		listeners.Remove(listener);
	}
	
	protected void UpdateActivation(bool activated)
	{
		if (isShowingActivation == activated)
		{
			return;
		}
		isShowingActivation = activated;
		
		SpriteRenderer renderer = GetComponentInChildren(typeof(SpriteRenderer)) as SpriteRenderer;
		if (renderer != null)
		{
			if (activated && activatedSprite != null)
			{
				renderer.sprite = activatedSprite;
			}
			else if (!activated)
			{
				renderer.sprite = normalSprite;
			}
			
			renderer.color = activated ? activatedColor : normalColor;
		}
		
		// A zero activatedScale leaves the scale unchanged while the object is active.
		if (activated && (activatedScale.x != 0f || activatedScale.y != 0f || activatedScale.z != 0f))
		{
			transform.localScale = activatedScale;
		}
		else if (!activated)
		{
			transform.localScale = normalScale;
		}
	}
	
	
	public interface Listener
	{
		void TappablePowerupActivated(TappablePowerup tapper);
		void TappablePowerupHeld(TappablePowerup tapper);
		bool TappablePowerupCanBeActivated(TappablePowerup tapper);
	}
}
