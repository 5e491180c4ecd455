/*
 * Helpers for quadratic Bezier points and 2D direction angles.
 */
using UnityEngine;

public static class MathfUtils
{
    /// <summary>
    /// ２次ベジエ曲線＞座標計算Ｘ
    /// </summary>
	static float B_SplineCurveX( float x1, float x2, float x3, float t )
	{
		// Evaluates (1-t)²·x1 + 2t(1-t)·x2 + t²·x3. For p1 (0,0), p2 (1,2), p3 (2,0) and t 0.5,
		// the result is (1,1). A t outside 0..1 is not clamped and extrapolates.
		return (1.0f - t) * (1.0f - t) * x1 + 2.0f * t * (1.0f - t) * x2 + t * t * x3;
	}

    /// <summary>
    /// ２次ベジエ曲線＞座標計算Ｙ
    /// </summary>
    static float B_SplineCurveY( float y1, float y2, float y3, float t )
	{
		return (1.0f - t) * (1.0f - t) * y1 + 2.0f * t * (1.0f - t) * y2 + t * t * y3;
	}

	/// <summary>
	/// ２次ベジエ曲線＞座標生成
	/// </summary>
	public static Vector2 B_SplineCurve( Vector2 p1, Vector2 p2, Vector2 p3, float t )
	{
		float x = B_SplineCurveX( p1.x, p2.x, p3.x, t );
		float y = B_SplineCurveY( p1.y, p2.y, p3.y, t );
		return new Vector2( x, y );
	}

    /// <summary>
    /// ２座標＞方向算出（ラジアン値）
    /// </summary>
    public static float GetAim( Vector2 p1, Vector2 p2 )
    {
        float distance_x = p2.x - p1.x;
        float distance_y = p2.y - p1.y;
        // Returns radians in -π..π measured from the +x axis. For example, p2 straight above p1
        // gives π/2.
        return Mathf.Atan2( distance_y, distance_x );
    }
}
