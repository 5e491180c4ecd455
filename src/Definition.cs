/*
 * Holds constant key strings for motion ID and motion-change controller parameters.
 */
using UnityEngine;

/// <summary>
/// Definitionクラス
/// </summary>
public class Definition
{
	public const string MotionIDControllerKey="MotionID";
	public const string MotionChangeContollerKey="IsChangeMotion";
}
