/// <summary>
/// Plain mutable integer pair with public fields.
/// </summary>
public class Pair
{
	public int x;
	public int y;

	//
	// The paramterized constructor does a quick initialization.
	//
	public Pair(int setX, int setY)
	{
		x = setX;
		y = setY;
	}
}
