using UnityEngine;

//
// This class tests the HeatMap class by attempting to place an object
// somewhere inside an area and draw where the HeatMap thinks was open.
//
public class HeatMapTest : MonoBehaviour
{

	//
	// These public variables can be modified within the Unity editor.
	//
	public Vector2 minPos;
	public Vector2 maxPos;
	public float gridSize;
	public Vector2 maxDistanceFromDesiredPos;
	public int pattern;
	public GameObject testDrawPrefab;
	public Transform debugDrawParent;
	public bool verboseLogging;

	//
	// These public variables can be modified within the Unity editor.
	//
	public float stepTimingLength = 1;

	//
	// These protected variables are holders for indices/state.
	//
	protected HeatMap heatMap;
	protected int patternStep;

	//
	// Setup the initial values.
	//
	public void Awake()
	{
		// Done in Awake so Start finds a heat map to fill.
		ClearHeatMap();

		//
		// Initialize the pattern step counter to zero.
		//
		patternStep = 0;
	}

	//
	// Setup the initial pattern and draw it.
	//
	public void Start()
	{
		//
		// Setup the initial pattern (if necessary).
		//
		if (pattern == 0)
		{
			// The first fill sits at x = gridSize / 2, the first cell's centre when the area
			// starts at zero, and not at minPos.x.
			heatMap.FillSpace(new Vector2(gridSize / 2, minPos.y), 1, 0.5f);
		}
		else if (pattern == 1)
		{
			heatMap.FillSpace(minPos, 1, 1);
		}
		else if (pattern == 2)
		{
			heatMap.FillSpace(minPos, 1, 0);
		}
		else if (pattern == 3)
		{
			heatMap.FillSpace(minPos, 1, 0.5f);
		}

		//
		// Refresh the debug drawing.
		//
		RefreshDebugDraw();
	}

	//
	// Update is called once per frame.
	//
	public void Update()
	{
		//
		// Check if it is time to update any patterns.
		//
		int step = (int)(Time.time / stepTimingLength);
		// The step is whole periods elapsed; with a length of 1, time 2.7 gives 2. It acts once
		// per change.
		if (step != patternStep)
		{
			//
			// Update the current step.
			//
			patternStep = step;

			//
			// Switch on the pattern.
			//
			if (pattern == 0)
			{
				// Step n fills the centre of column n; with gridSize 2, step 3 gives x = 7.
				// Filling stops once x passes maxPos.x.
				float newX = patternStep * gridSize + gridSize / 2;
				if (newX <= maxPos.x)
				{
					heatMap.FillSpace(new Vector2(newX, minPos.y), 1, 0.5f);
					RefreshDebugDraw();
				}
			}
			else if (pattern == 3 && patternStep <= 3)
			{
				// Steps 1 to 3 visit the other corners, inset by half a cell: bottom right, top
				// right, top left. Start already filled minPos.
				Vector2 area = minPos;
				if (patternStep == 1)
				{
					area = new Vector2(maxPos.x - gridSize / 2, minPos.y);
				}
				else if (patternStep == 2)
				{
					area = new Vector2(maxPos.x - gridSize / 2, maxPos.y - gridSize / 2);
				}
				else if (patternStep == 3)
				{
					area = new Vector2(minPos.x, maxPos.y - gridSize / 2);
				}

				heatMap.FillSpace(area, 1, 0.5f);
				RefreshDebugDraw();
			}
		}

		//
		// Check for mouse-driven pattern changes.
		//
		if (pattern == 4)
		{
			//
			// Check for left/right mouse clicks.
			//
			if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
			{
				//
				// Calculate the world position of the mouse click.
				//
				Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

				//
				// Check if the click is within the allowed bounds.
				//
				if (worldPos.x >= minPos.x && worldPos.x <= maxPos.x && worldPos.y >= minPos.y && worldPos.y <= maxPos.y)
				{
					//
					// Check if it was a right click (and if so, find an open spot).
					//
					if (Input.GetMouseButtonDown(1))
					{
						//
						// Find an open spot near the chosen point.
						//
						worldPos = heatMap.FindOpenSpace(worldPos);
					}

					//
					// Fill the space.
					//
					heatMap.FillSpace(worldPos, 1, 0.5f);
				}
				else
				{
					//
					// Clear the map.
					//
					ClearHeatMap();
				}

				//
				// Refresh the debug drawing.
				//
				RefreshDebugDraw();
			}
		}
	}

	//
	// This function creates a new blank heat map.
	//
	protected void ClearHeatMap()
	{
		//
		// Create a new heat map.
		//
		heatMap = new HeatMap(minPos, maxPos, gridSize, maxDistanceFromDesiredPos, verboseLogging);
	}

	//
	// This function refresh the debug drawing of the HeatMap.
	//
	protected void RefreshDebugDraw()
	{
		//
		// Destroy all the children of the draw parent.
		//
		for (int i = 0; i < debugDrawParent.childCount; i++)
		{
			// Destroy is deferred, so childCount and the indices stay stable during this loop.
			Destroy(debugDrawParent.GetChild(i).gameObject);
		}

		//
		// Perform the debug draw.
		//
		heatMap.DebugDraw(testDrawPrefab, debugDrawParent, 1);
	}
}
