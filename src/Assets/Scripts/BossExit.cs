/*
 * An exit that, once used, plays its sound, starts the finish transition and freezes the player,
 * then reports the level won.
 */
using UnityEngine;

public class BossExit : Exit
{
	protected bool wantToFinish;

	public int destinationLevel = -1;

	public override void Awake()
	{
		base.Awake();

		if (destinationLevel < 0)
		{
			destinationLevel = World.GetInstance().GetCurrentLevelIndex() + 1;
		}

		wantToFinish = false;
	}

	public override void Update()
	{
		base.Update();

		if (wantToFinish)
		{
			// This waits for the exit sound to end, so PlayerWonLevel runs once, only after
			// GoToDestination has set wantToFinish.
			if (!(GetComponent<AudioSource>().isPlaying))
			{
				Game.GetInstance().PlayerWonLevel();
				wantToFinish = false;
			}
		}
	}

	public override void GoToDestination()
	{
		Globals.PlaySound(GetComponent<AudioSource>(), exitSounds);
		World.GetInstance().TransitionToFinish();
		Game.GetInstance().player.movementEnabled = false;
		wantToFinish = true;
	}
}
