/*
 * Loads hand-made puzzle stage JSON from resources for debugging, keyed by stage ID.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// デバッグ用クラス
/// </summary>
public class PazzleDebug : SingletonMonoBehaviour<PazzleDebug>
{
    /// <summary>
    /// デバッグ用ステージデータの取得
    /// </summary>
    [System.Diagnostics.Conditional("ON_DEBUG_PAZZLE")]
    public void GetTestStageData(int stageID, ref string jsonStr)
    {
        // Only stage IDs 1, 2 and 3 are mapped; any other ID makes the dictionary lookup throw
        // KeyNotFoundException.
        Dictionary<int, string> Paths = new Dictionary<int, string>() {
                { 1, "Tests/Pazzle/TestPazzleStageData1" },
                { 2, "Tests/Pazzle/TestPazzleStageData2" },
                { 3, "Tests/Pazzle/TestPazzleStageData3" },
            };
        // Because of the Conditional attribute, calls vanish unless ON_DEBUG_PAZZLE is defined,
        // and the caller's ref string then keeps its value.
        TextAsset text = Instantiate(Resources.Load(Paths[stageID])) as TextAsset;
        jsonStr = text.text;
    }
}
