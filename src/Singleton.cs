/*
 * Eagerly creates one shared instance for plain classes with parameterless constructors.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviour継承しない普通のクラス用シングルトン
/// </summary>
public class Singleton<T> where T : class, new()
{
    public static readonly T Instance = new T();
}
