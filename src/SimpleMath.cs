using UnityEngine;

/// <summary>
/// Table-based sine for the effects, accurate to a 4096th of a turn.
/// </summary>
public static class SimpleMath
{
	const int TableSize = 4096;
	
	static float[] sinTable;
	
	/// <summary>
	/// Builds the table once; later calls do nothing.
	/// </summary>
	public static void SetupLookupTables()
	{
		if (sinTable != null)
		{
			return;
		}
		sinTable = new float[TableSize];
		for (int i = 0; i < TableSize; i++)
		{
			sinTable[i] = Mathf.Sin(i * Mathf.PI * 2f / TableSize);
		}
	}
	
	/// <summary>
	/// Angle in radians, any value, negative ones too.
	/// </summary>
	public static float Sin(float angle)
	{
		int index = (int)(angle * TableSize / (Mathf.PI * 2f)) % TableSize;
		return sinTable[index < 0 ? index + TableSize : index];
	}
	
	/// <summary>
	/// The point at that angle on a circle of that radius round the origin, e.g. angle 0 gives
	/// (radius, 0).
	/// </summary>
	public static Vector2 Point2OnCircle(float angle, float radius)
	{
		return new Vector2(Sin(angle + Mathf.PI / 2f), Sin(angle)) * radius;
	}
}
