using UnityEngine;

// An animated burst. Its listener hears when the burst is at its biggest (a dying fighter is
// removed behind it then) and when the animation is over.
public class ExplosionSprite : AnimatedSprite
{
	public interface ExplosionListener
	{
		void ExplosionIsMiddleSized(ExplosionSprite explosion);
		void ExplosionFinished(ExplosionSprite explosion);
	}

	protected ExplosionListener explosionListener;
	protected bool isExploding;
	protected bool hasPassedMiddle;

	public override void Start()
	{
		base.Start();
		BeginEffect();
	}

	public void SetExplosionListener(ExplosionListener listener)
	{
		explosionListener = listener;
	}

	public void BeginEffect()
	{
		runTime = 0;
		hasFinished = false;
		totalTime = FindTotalTime();
		RefreshSprite(0);
		isExploding = true;
		hasPassedMiddle = false;
	}

	public override void Update()
	{
		if (!isExploding)
		{
			return;
		}

		base.Update();

		if (!hasPassedMiddle && runTime >= totalTime / 2)
		{
			hasPassedMiddle = true;
			if (explosionListener != null)
			{
				explosionListener.ExplosionIsMiddleSized(this);
			}
		}

		if (runTime >= totalTime)
		{
			isExploding = false;
			if (explosionListener != null)
			{
				explosionListener.ExplosionFinished(this);
			}
		}
	}
}
