/*
 * Holds a board piece's attribute and special type, moves it toward a target local position each
 * frame, and plays its shrink-and-destroy effect. Move sets the target and the Move state, and
 * Update steps toward that target at moveSpeed per second, going back to Wait on arrival. Delete
 * switches to the Delete state, removes any hint overlay and disables the collider so the piece no
 * longer registers hits while it shrinks.
 */
using UnityEngine;

/// <summary>
/// 盤面のピース。属性と特殊ピースの種類を持ち、入れ替え・落下の移動と消去の演出をする。
/// 移動中と消去中は Wait 以外の状態になる。
/// </summary>
public class PieceBase : MonoBehaviour
{
	/// <summary>
	/// 移動の速さ（1秒あたり）
	/// </summary>
	[SerializeField]
	private float moveSpeed;

	/// <summary>
	/// 消去演出の時間
	/// </summary>
	[SerializeField]
	private float deleteTime;

	private PieceState state = PieceState.Wait;
	private Vector3 moveTarget;
	private GameObject hintObject;

	/// <summary>
	/// 属性
	/// </summary>
	public StageData.PieceAttribute Attribute { get; private set; }

	/// <summary>
	/// 特殊ピースの種類
	/// </summary>
	public SpecialPieceType SpecialPieceType { get; private set; }

	/// <summary>
	/// 属性と種類を決める（オブジェクト名は「属性」または「属性_種類」）
	/// </summary>
	public void Initialize(StageData.PieceAttribute attribute, SpecialPieceType type)
	{
		Attribute = attribute;
		SpecialPieceType = type;
		// A Normal piece is named by its attribute alone; any other type adds an underscore and
		// the type name after the attribute.
		name = type == SpecialPieceType.Normal ? attribute.ToString() : attribute + "_" + type;
	}

	public bool CheckPieceStateFlag(PieceState flag)
	{
		// state holds one flag at a time, but flag may combine several, so
		// CheckPieceStateFlag(PieceState.Move | PieceState.Delete) is true while the piece is
		// either moving or being deleted.
		return (state & flag) != 0;
	}

	/// <summary>
	/// 親の中の位置へ移動する
	/// </summary>
	public void Move(Vector3 localPosition)
	{
		moveTarget = localPosition;
		state = PieceState.Move;
	}

	/// <summary>
	/// 縮んで消える
	/// </summary>
	public void Delete()
	{
		state = PieceState.Delete;
		HideHint();
		GetComponent<BoxCollider2D>().enabled = false;
		TweenScale.Begin(gameObject, deleteTime, Vector3.zero);
		// The destroy is delayed by the same deleteTime as the scale tween, so the object lives
		// until the shrink has finished.
		Destroy(gameObject, deleteTime);
	}

	/// <summary>
	/// ヒントの光を重ねる
	/// </summary>
	public void ShowHint()
	{
		// Repeated calls add at most one hint child while one is already shown.
		if (hintObject == null)
		{
			hintObject = NGUITools.AddChild(gameObject, SingletonMonoBehaviour<FontManager>.Instance.hintsprite);
		}
	}

	/// <summary>
	/// ヒントの光を消す
	/// </summary>
	public void HideHint()
	{
		if (hintObject != null)
		{
			Destroy(hintObject);
			hintObject = null;
		}
	}

	private void Update()
	{
		if (state != PieceState.Move)
		{
			return;
		}
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, moveTarget, moveSpeed * Time.deltaTime);
		// MoveTowards never overshoots, so the last step lands exactly on moveTarget and this
		// equality becomes true.
		if (transform.localPosition == moveTarget)
		{
			state = PieceState.Wait;
		}
	}
}
