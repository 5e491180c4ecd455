/*
 * Moves this object from a start point toward a target Transform along a curved path over 1/speed
 * seconds, then deactivates it. Initialize fixes the start and a random control point beside the
 * midpoint, while the end point is read from the target every frame, so the path follows a moving
 * target. Awake hides the object until Initialize activates it.
 */
using UnityEngine;

public class SplineCurveMove : MonoBehaviour {

	public enum PositionType
	{
		Position,
		LocalPosition,
	}

	/// <summary>
	/// t advances by deltaTime × speed, so 2.0 ends the move after 0.5 s.
	/// </summary>
	[SerializeField,Tooltip("移動スピードを設定。\n 1.0 で移動にかかる時間は丁度 1 秒になります。")]
	private float speed = 1.0f;

	/// <summary>
	/// The control point's offset is half the start-to-target distance times a random value in
	/// [min, max], e.g. 100 units apart with the defaults gives 25 to 75.
	/// </summary>
	[Tooltip("カーブ量の最小値を設定。")]
	[SerializeField]
	private float curveValueMin = 0.5f;

	[SerializeField, Tooltip("カーブ量の最大値を設定。")]
	private float curveValueMax = 1.5f;

	private Transform target;
	private PositionType positionType;
	private Transform cachedTransform;
	/// <summary>
	/// Progress along the path, 0 at start; the move ends once it passes 1.
	/// </summary>
	private float t;
	
	private void Awake()
	{
		gameObject.SetActive(false);
	}

	private void Update()
	{
		if (! IsInit)
		{
			return;
		}

		UpdateTransformPosition(cachedTransform);
	}

	/// <overload>Initialize</overload>
	/// <summary>
	/// Target Transform を移動する。移動スピードとカーブ量は Inspector
	/// にて設定した値が採用される。
	/// </summary>
	/// <param name="start">始点</param>
	/// <param name="target">移動対象</param>
	/// <param name="positionType">指定した Transform の座標をどちらに適用するか(デフォルト:Position)</param>
	public void Initialize(Vector2 start, Transform target, PositionType positionType = PositionType.Position)
	{
		cachedTransform = transform;

		P1 = start;
		this.target = target;
		this.positionType = positionType;
		// target and positionType must be set first because P3 reads them.
		P2 = CalcControllPoint(P1, P3);
		t = 0.0f;
		switch(this.positionType)
		{
			case PositionType.Position:
			cachedTransform.position = start;
			break;

			case PositionType.LocalPosition:
			cachedTransform.localPosition = start;
			break;

			default:
			Debug.LogError("Unknown Position Type: " + this.positionType);
			break;
		}
		gameObject.SetActive(true);
		IsInit = true;
	}

	public bool IsInit { get; set; }


	private Vector2 P1 { get; set; }
	private Vector2 P2 { get; set; }
	/// <summary>
	/// Read fresh on each call, so the end point follows the target while it moves.
	/// </summary>
	private Vector2 P3
	{
		get
		{
			switch(positionType)
			{
				case PositionType.Position:
				return target.position;

				case PositionType.LocalPosition:
				return target.localPosition;

				default:
				Debug.LogError("Unknown Position Type: " + positionType);
				return Vector2.zero;
			}
		}
	}

	private void UpdateTransformPosition(Transform transform)
	{
		t += Time.deltaTime * speed;
        // Objects named "PieceDestroyEffect_Stay(Clone)" stop after a quarter of the run and are
        // never moved.
        if (t > 1.0f || (gameObject.name == "PieceDestroyEffect_Stay(Clone)" && t > 0.25f))
		{
			gameObject.SetActive(false);
			IsInit = false;
			return;
		}

		Vector2 position =  MathfUtils.B_SplineCurve(P1, P2, P3, t);

        if (gameObject.name == "PieceDestroyEffect_Stay(Clone)") { return; }

		switch( positionType )
		{
			case PositionType.Position:
			transform.position = position;
			break;

			case PositionType.LocalPosition:
			transform.localPosition = position;
			break;

			default:
			Debug.LogError("Unknown Position Type: " + positionType);
			break;
		}
	}

	/// <summary>
	/// Turns the start-to-end aim by π/2 either way (Random.Range(0, 2) returns 0 or 1) and offsets
	/// the midpoint in that direction.
	/// </summary>
	private Vector2 CalcControllPoint(Vector2 p1, Vector2 p3)
	{
		Vector2 middlePoint = (p1 + p3 ) / 2;
		float aim = MathfUtils.GetAim(p1, p3);
		float dir = aim + (Mathf.PI * 0.5f) * ((Random.Range(0, 2) == 0 ? 1 : -1));
		Vector2 vec = new Vector2(Mathf.Cos(dir), Mathf.Sin(dir)) * Vector2.Distance(p1, middlePoint) * (Random.Range(curveValueMin, curveValueMax));

		return middlePoint + vec;
	}

}
