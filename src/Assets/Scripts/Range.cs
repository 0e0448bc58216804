/// <summary>
/// Holds a float min and max; nothing here checks that min is at most max.
/// </summary>
public class Range
{
	public float min;
	public float max;

	//
	// The paramterized constructor does a quick initialization.
	//
	public Range(float setMin, float setMax)
	{
		min = setMin;
		max = setMax;
	}
}
