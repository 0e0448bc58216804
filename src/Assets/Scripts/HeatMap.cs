/*
 * Keeps a grid of heat values over a rectangle, so that objects can be placed where the heat is
 * lowest. FillSpace adds heat at a point and bleeds a fading share of it into nearby cells.
 * FindOpenSpace searches outward from a desired point, always expanding the coolest cell it has
 * queued, and stops at a cell with no heat; failing that, it returns the coolest cell it reached.
 * World-space Vector2 positions become cells through GetGridIndex, and the grid is stored column
 * by column. DebugDraw spawns one coloured tile per cell to show the current values.
 */
using UnityEngine;
using System.Collections;

public class HeatMap
{
	/// <summary>
	/// With this at 0, ShuffleDeltas does nothing, so neighbours are always tried in the order
	/// right, left, up, down.
	/// </summary>
	public const int DELTA_SHUFFLE_COUNT	 	= 0;
	/// <summary>
	/// Most positions FindOpenSpace pops before it returns its best so far.
	/// </summary>
	public const int MAX_CHECK_COUNT 			= 1000;
	/// <summary>
	/// FillSpace stops spreading to a cell once bleed^distance falls below this value or the
	/// distance exceeds MAX_BLEED_DISTANCE cells.
	/// </summary>
	public const float MIN_BLEED_FACTOR 		= 0.1f;
	public const float MAX_BLEED_DISTANCE 		= 6f;
	
	protected Vector2	minGridPos;
	protected float 	gridSize;
	
	protected int		width;
	protected int		height;
	
	/// <summary>
	/// Heat per cell, indexed by GetGridIndexFromIndices.
	/// </summary>
	protected float[] 	grid;
	
	/// <summary>
	/// Limit, in cells on each axis, on how far FindOpenSpace may move from the desired position.
	/// </summary>
	protected Vector2 	maxDistanceFromDesired;

	protected Vector2[] deltas;

	protected bool 		debugPrinting;

	public HeatMap(Vector2 minPos, Vector2 maxPos, float setGridSize, Vector2 maxDistanceFromDesiredPos, bool debug)
	{
		minGridPos = minPos;
		gridSize = setGridSize;

		if ( minPos.x > maxPos.x && minPos.y > maxPos.y )
		{
			Debug.LogWarning("HeatMap: Woah I think you fucked up! Your max is < your min! I will swap them, but that's probably not what you want.");
			
			Vector2 swap = minPos;
			minPos = maxPos;
			maxPos = swap;
			minGridPos = minPos;
		}

		// Partial cells are dropped: a span of 10 with gridSize 3 gives 3 cells covering 9 units.
		width = (int)Mathf.Abs(Mathf.Floor((maxPos.x - minPos.x) / gridSize));
		height = (int)Mathf.Abs(Mathf.Floor((maxPos.y - minPos.y) / gridSize));
		int noOfTiles = width * height;
		grid = new float[noOfTiles];

		maxDistanceFromDesired = maxDistanceFromDesiredPos;

		debugPrinting = debug;

		deltas = new Vector2[] { 
			new Vector2(1, 0),
			new Vector2(-1, 0),
			new Vector2(0, 1),
			new Vector2(0, -1)
		};
	}
	

	public virtual Vector2 FindOpenSpace(Vector2 desiredPos)
	{
		return FindOpenSpace(desiredPos, minGridPos, minGridPos + new Vector2(width, height) * gridSize);
	}
	/// <summary>
	/// desiredPos seeds the search and need not lie in the grid; if no popped position is inside
	/// the grid, desiredPos is returned. A neighbour is queued only if it is inside the grid,
	/// inside the half-open allowed rectangle and within maxDistanceFromDesired. Results are
	/// desiredPos shifted by whole multiples of gridSize, not cell centres.
	/// </summary>
	public virtual Vector2 FindOpenSpace(Vector2 desiredPos, Vector2 minAllowedGridPos, Vector2 maxAllowedGridPos)
	{
		Vector2 best = desiredPos;
		
		bool[] closed = new bool[grid.Length];
		ArrayList open = new ArrayList();

		open.Add(desiredPos);
		for ( int safetyCounter = 0; open.Count > 0 && safetyCounter < MAX_CHECK_COUNT; ++safetyCounter )
		{
			// pop off the best position in the priority queue
			Vector2 bestPos = (Vector2)open[open.Count - 1];
			// AddToListSorted keeps open in descending heat order, so the last entry is the
			// coolest.
			open.RemoveAt(open.Count - 1);
			
			int atIndex = GetGridIndex(bestPos);
		 	if ( atIndex >= 0 )
			{
				float bestValue = grid[atIndex];
				
				// this guy is our best... it's open and it's perfect
				if ( bestValue <= 0f )
				{
					best = bestPos;
					break;
				}
				
				closed[atIndex] = true;

				// Gets the grid id of the best position calculated so far
				// This is the safety catch so that we don't choose a position we haven't traveled yet
				int bestAtIndex = GetGridIndex(best);
				
				// Set the best position so far as this position
				if ( bestAtIndex < 0 || bestValue < grid[bestAtIndex] )
				{
					best = bestPos;
				}
				
				// check each delta
				ShuffleDeltas();

				for ( int i = 0; i < deltas.Length; ++i )
				{
					Vector2 newPos 		= bestPos + deltas[i] * gridSize;
					Vector2 dist 		= (desiredPos - newPos) / gridSize;

					int nextAtIndex		= GetGridIndex(newPos);

					if (		nextAtIndex >= 0
							&&	!closed[nextAtIndex] 
							&&  Mathf.Abs(dist.x) <= maxDistanceFromDesired.x 
							&&  Mathf.Abs(dist.y) <= maxDistanceFromDesired.y 
							&&  newPos.x >= minAllowedGridPos.x 
							&&  newPos.y >= minAllowedGridPos.y 
							&&  newPos.x < maxAllowedGridPos.x
							&&  newPos.y < maxAllowedGridPos.y
							)
					{
						AddToListSorted(open, newPos);
						// Cells are marked closed as they are queued, so each cell enters open at
						// most once.
						closed[nextAtIndex] = true;
					}
				}
			}
		}
		
		return best;
	}


	public void FillSpace(Vector2 pos)
	{
		FillSpace(pos, 1f, 0.5f);
	}

	/// <summary>
	/// Snaps pos to the lower-left corner of its cell, clamped into the grid, so every position the
	/// flood reaches is also a cell corner.
	/// </summary>
	public void FillSpace(Vector2 pos, float weight, float bleed)
	{
		pos 					= GetBoundedPosition(pos);

		FillSpace(pos, pos, weight, bleed, new bool[grid.Length]);
	}
	
	protected void FillSpace(Vector2 pos, Vector2 startPos, float weight, float bleed, bool[] closed)
	{
		float x 				= Mathf.Abs(pos.x - startPos.x) / gridSize;
		float y 				= Mathf.Abs(pos.y - startPos.y) / gridSize;
		float minEuclidAxis		= Mathf.Min(x,y);
		// Approximates Euclidean distance in cells, with diagonal steps costing 1.41 and straight
		// steps 1. With the default bleed of 0.5, a straight neighbour gets 0.5 of the weight and
		// a diagonal one about 0.38. Two cells away gets 0.25, and four cells away gets 0.0625,
		// which is below MIN_BLEED_FACTOR and ends the spread.
		float dist 				= 1.41f * (minEuclidAxis) + Mathf.Max(x,y) - minEuclidAxis;

		float multi 			= Mathf.Pow(bleed, dist);

		// No need to bleed any further... saves a lot of processing... it's ok if our dist is inaccurate
		if ( multi < MIN_BLEED_FACTOR || dist > MAX_BLEED_DISTANCE )
		{
			return;
		}

		int atIndex 			= GetGridIndex(pos);
		if ( atIndex < 0 || atIndex >= grid.Length )
		{
			// MAKE A SAFETY CHECK! if it's not in bounds, use a bounded position so we don't crash
			if ( debugPrinting )
			{
				Debug.LogWarning("The position: " + pos + " is outside the heat map, using a bounded position instead.");
			}
			
			atIndex = GetBoundedGridIndex(pos);
		}
		// A cell's share depends only on its distance from startPos, and closed stops a second
		// visit, so each reached cell gains weight * bleed^dist once.
		grid[atIndex] 			= grid[atIndex]  + weight * multi;
		closed[atIndex] 		= true;

		// Recurses depth-first into each of the eight neighbours that lies inside the grid.
		for ( int offsetX = -1; offsetX <= 1; ++offsetX )
		{
			for ( int offsetY = -1; offsetY <= 1; ++offsetY )
			{
				if ( offsetX != 0 || offsetY != 0 )
				{
					Vector2 newPos 			= new Vector2(pos.x + offsetX * gridSize, pos.y + offsetY * gridSize);
					int index 				= GetGridIndex(newPos);

					if ( index >= 0 && !closed[index] )
					{
						FillSpace(newPos, startPos, weight, bleed, closed);
					}
				}
			}
		}
	}

	/// <summary>
	/// Reads grid[0], so the grid needs at least one cell. Colours run from green at the lowest
	/// value to red at the highest, at half alpha; when all values are equal every tile is green.
	/// </summary>
	public void DebugDraw(GameObject heatMapTilePrefab, Transform parent, float localZ)
	{
		float biggest 	= grid[0];
		float smallest 	= grid[0];
		for ( int i = 1; i < grid.Length; ++i )
		{
			if ( grid[i] > biggest )
			{
				biggest 	= grid[i];
			}

			if ( grid[i] < smallest )
			{
				smallest 	= grid[i];
			}
		}
		float minMaxDiff 	= biggest - smallest;
		
		string log 			= string.Empty;
		
		bool[] indexes		= new bool[grid.Length];

		// Rows are walked from the top down, so the logged text is laid out like the grid on
		// screen.
		for ( int y = height - 1; y >= 0; --y )
		{
			for ( int x = 0; x < width; ++x )
			{
				int index  = GetGridIndexFromIndices(x, y);
				if ( debugPrinting && indexes[index] )
				{
					Debug.LogWarning("Fucked up with: " + x + "," + y + " because it becomes " + index);
				}
				indexes[index] = true;

				float percent = 0f;
				if ( minMaxDiff > 0f )
				{
					percent = ((grid[index] - smallest) / minMaxDiff);
				}

				GameObject newObj 				= GameObject.Instantiate(heatMapTilePrefab) as GameObject;
				newObj.transform.parent 		= parent;
				
				Vector2 pos 					= minGridPos + new Vector2(x * gridSize, y * gridSize);
				// Tiles sit at cell centres in the parent's local space and are scaled to one
				// cell.
				newObj.transform.localPosition 	= new Vector3(pos.x + gridSize / 2, pos.y + gridSize / 2, localZ);
				newObj.transform.localScale 	= new Vector3(gridSize, gridSize, 1f);

				SpriteRenderer sprite 			= newObj.GetComponentInChildren(typeof(SpriteRenderer)) as SpriteRenderer;
				if ( sprite != null )
				{
					Color color 				= new Color(percent, 1 - percent, 0f, 0.5f);
					sprite.color 				= color;
				}
				
				TextMesh textMesh 				= newObj.GetComponentInChildren(typeof(TextMesh)) as TextMesh;
				if ( textMesh != null )
				{
					// Values are cut to at most five characters for the tile text.
					string s = string.Empty + grid[index];
					int maxLength = 5;
					if ( s.Length > maxLength )
					{
						textMesh.text = s.Substring(0,maxLength);
					}
					else
					{
						textMesh.text = s;
					}
				}
				
				log 							= log + grid[index] + ",";
			}
			log 								=log + "\n";
		}

		if ( debugPrinting )
		{
			Debug.Log(log);
			Debug.Log(width + "x" + height);
		}
	}
	
	protected int GetGridIndex(Vector2 pos)
	{
		return GetGridIndex(pos.x, pos.y);
	}
	
	protected int GetGridIndex(float x, float y)
	{
		if ( !IsInBounds(x, y) )
		{
			return -1;
		}
		
		// Truncation toward zero is harmless here, because IsInBounds has already rejected
		// positions below the minimum.
		int gridX = (int)((x - minGridPos.x) / gridSize);
		int gridY = (int)((y - minGridPos.y) / gridSize);
		
		return GetGridIndexFromIndices(gridX, gridY);
	}
	
	protected int GetBoundedGridIndex(Vector2 pos)
	{
		Vector2 boundGridPos 	= GetBoundedGridPosition(pos);
		return GetGridIndexFromIndices((int)boundGridPos.x, (int)boundGridPos.y);
	}
	protected int GetBoundedGridIndex(float x, float y)
	{
		return GetBoundedGridIndex(new Vector2(x,y));
	}

	protected Vector2 GetBoundedPosition(Vector2 pos)
	{
		Vector2 gridPos = GetBoundedGridPosition(pos);
		return gridPos * gridSize + minGridPos;
	}
	protected Vector2 GetBoundedGridPosition(Vector2 pos)
	{
		// Clamping moves outside positions onto the nearest edge cell; e.g. an x far to the right
		// gives width - 1.
		int gridX = Mathf.Clamp((int)((pos.x - minGridPos.x) / gridSize), 0, width - 1);
		int gridY = Mathf.Clamp((int)((pos.y - minGridPos.y) / gridSize), 0, height - 1);
		
		return new Vector2 (gridX, gridY);
	}
	
	protected int GetGridIndexFromIndices(int x, int y)
	{
		// Column-major order: with height 3, cell (2, 1) is index 2 * 3 + 1 = 7.
		return x * height + y;
	}
	
	/// <summary>
	/// Inserts before the first entry with lower heat, which keeps open sorted from hottest to
	/// coolest. Among equal values the newest lands nearer the end, so it is popped first.
	/// </summary>
	protected void AddToListSorted(ArrayList open, Vector2 add)
	{
		float addVal = grid[GetBoundedGridIndex(add)];

		for ( int i = 0; i < open.Count; ++i )
		{
			Vector2 listPos 	= ((Vector2)open[i]);
			float listVal		= grid[GetBoundedGridIndex(listPos)];

			if ( addVal > listVal )
			{
				open.Insert(i, add);
				return;
			}
		}

		open.Add(add);
	}
	
	protected bool IsInBounds(Vector2 pos)
	{
		return IsInBounds(pos.x, pos.y);
	}
	
	protected bool IsInBounds(float x, float y)
	{
		// Half-open: the minimum edges are inside and the maximum edges are not.
		return (x >= minGridPos.x && y >= minGridPos.y && x < (minGridPos.x + width * gridSize) && y < (minGridPos.y + height * gridSize));
	}

	protected int GetManhattanDistance(Vector2 start, Vector2 end)
	{
		return (int)Mathf.Abs(end.x - start.x) + (int)Mathf.Abs(end.y - start.y);
	}

	protected void ShuffleDeltas()
	{
		for ( int i = 0; i < DELTA_SHUFFLE_COUNT; ++i )
		{
			int randomDelta1 = Random.Range(0, deltas.Length);
			int randomDelta2 = Random.Range(0, deltas.Length);

			Vector2 temp = deltas[randomDelta1];
			deltas[randomDelta1] = deltas[randomDelta2];
			deltas[randomDelta2] = temp;
		}
	}
}
