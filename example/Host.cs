// The host: the part of the engine that the game's scripts don't see. It starts a scene, runs
// frames at a fixed step, feeds taps and drags, and prints what is on screen. The scenes are built
// in code (Scenes.cs, GameScene.cs, Levels.cs) with blank placeholder art and silent clips.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Host
{
	public const float FrameTime = 1 / 60f;

	// A fresh start of the game at a scene; progress is saved in the file given (or kept in memory).
	public static void Start(string scene, string saveFile)
	{
		Engine.Reset();
		Random.InitState(1);
		PlayerPrefs.UseFile(saveFile);
		Scenes.Register();
		Engine.LoadScene(scene);
		Frames(2);
	}

	public static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Step(FrameTime);
		}
	}

	public static void Wait(float seconds)
	{
		Frames(Mathf.Max(1, (int)Mathf.Round(seconds / FrameTime)));
	}

	public static void Tap(float x, float y)
	{
		Input.SetMouse(x, y);
		Input.SetButton(0, true);
		Frames(1);
		Input.SetButton(0, false);
		Frames(2);
	}

	// Taps the first active object of that name that shows on the screen, where it shows.
	public static bool Tap(string name)
	{
		foreach (GameObject g in Engine.SceneObjects())
		{
			Vector3 p = ScreenPosition(g);
			if (g.name == name && OnScreen(p))
			{
				Tap(p.x, p.y);
				return true;
			}
		}
		return false;
	}

	// Presses at a point, holds the press for the time given, and lets go.
	public static void Hold(float x, float y, float seconds)
	{
		Input.SetMouse(x, y);
		Input.SetButton(0, true);
		Wait(seconds);
		Input.SetButton(0, false);
		Frames(2);
	}

	// Presses at the first point, moves to the second over a few frames, and lets go.
	public static void Drag(float x1, float y1, float x2, float y2)
	{
		Input.SetMouse(x1, y1);
		Input.SetButton(0, true);
		Frames(1);
		const int steps = 12;
		for (int i = 1; i <= steps; i++)
		{
			Input.SetMouse(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps);
			Frames(1);
		}
		Input.SetButton(0, false);
		Frames(2);
	}

	public static Vector3 ScreenPosition(GameObject g)
	{
		return Camera.main.WorldToScreenPoint(g.transform.position);
	}

	static bool OnScreen(Vector3 p)
	{
		return p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height;
	}

	// The scene's name, the text it shows and the objects on screen that can be touched, with where.
	public static string Show()
	{
		StringBuilder text = new StringBuilder("scene " + Engine.sceneName + "\n");
		foreach (GameObject g in Engine.SceneObjects())
		{
			TextMesh mesh = g.GetComponent<TextMesh>();
			if (mesh != null && mesh.text.Length > 0)
			{
				text.Append("  text   " + g.name + ": " + mesh.text.Replace("\n", " / ") + "\n");
			}
		}
		foreach (GameObject g in Engine.SceneObjects())
		{
			if (g.GetComponent<Collider>() != null || g.GetComponent<Collider2D>() != null)
			{
				Vector3 p = ScreenPosition(g);
				if (!OnScreen(p))
				{
					continue;
				}
				text.Append(string.Format("  object {0} at {1:F0} {2:F0}\n", g.name, p.x, p.y));
			}
		}
		return text.ToString();
	}

	// Object makers for the scenes.

	public static Camera MainCamera()
	{
		Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 0, -10);
		return camera;
	}

	public static GameObject Make(string name, Transform parent, float x, float y, float z = 0)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	public static Sprite Art(string name, float width = 1, float height = 1)
	{
		return new Sprite(name, width, height);
	}

	public static AudioClip Sound(string name, float length = 0.2f)
	{
		return new AudioClip(name, length);
	}

	public static SpriteRenderer Picture(string name, Transform parent, float x, float y, float width, float height)
	{
		SpriteRenderer picture = Make(name, parent, x, y).AddComponent<SpriteRenderer>();
		picture.sprite = Art(name, width, height);
		return picture;
	}

	public static TextMesh Label(string name, Transform parent, float x, float y, string text)
	{
		TextMesh label = Make(name, parent, x, y, -0.5f).AddComponent<TextMesh>();
		label.text = text;
		return label;
	}

	// A tappable menu button: a box on the clickable layer, with its label.
	public static GameObject Button(string name, Transform parent, float x, float y, string label, float width = 1.6f, float height = 0.6f)
	{
		GameObject button = Make(name, parent, x, y, -1);
		button.layer = Globals.LAYER_CLICKABLE;
		button.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
		button.AddComponent<TextMesh>().text = label;
		return button;
	}

	public static TalkyText Talky(string name, Transform parent, float x, float y, string text)
	{
		TalkyText talky = Label(name, parent, x, y, text).gameObject.AddComponent<TalkyText>();
		talky.gameObject.AddComponent<AudioSource>();
		talky.initialSound = Sound(name + " voice");
		return talky;
	}
}
