/*
 * A grid cell with index No and grid coordinates X, Z, bounded by a left-top and a right-bottom
 * corner, holding one score slot per team.
 */
using UnityEngine;

public class CRegion {
	public static float MaxScore = 10;

	public int X;
	public int Z;

	public float[] GroundScore = new float[2];	
	public float[] TeamScore   = new float[2];			
	public int No;

	Vector3 _pt1;
	Vector3 _pt2;

	public CRegion(int no, Vector3 pt1, Vector3 pt2, int x, int z) {
		No  = no;
		_pt1 = pt1;
		_pt2 = pt2;
		X   = x;
		Z   = z;
	}

	/// <summary>
	/// The team index must be 0 or 1 to fit the two-slot arrays.
	/// </summary>
	public float TotalScore(int team) {
		return GroundScore[team];
	}	
	
	public Vector3 Center { get { return (_pt1 + _pt2) * 0.5f; } }
	public float Width    { get { return _pt2.x - _pt1.x; } }
	/// <summary>
	/// For pt1 (0,0,10) and pt2 (4,0,2): Width 4, Height 8, Center (2,0,6).
	/// </summary>
	public float Height   { get { return  _pt1.z - _pt2.z; } }
	public Vector3 LeftTop     { get { return _pt1; }}
	public Vector3 RightBottom { get { return _pt2; }}
	public bool Inside(Vector3 point, float ratio) {
		return false;
	}
}
