/*
 * Loads scenes asynchronously and keeps a stack of loaded level indices so the player can go back.
 * OnLevelWasLoaded pushes each loaded level, and Reset seeds the stack with the current level.
 */
using UnityEngine;

using System.Collections.Generic;

public class SceneManager :
SingletonMonoBehaviour<SceneManager>
{
    const int StackWarning = 128;
    Stack<int> loadedScenesStack = new Stack<int>();

    public void Reset()
    {
        loadedScenesStack.Clear();
        loadedScenesStack.Push(Application.loadedLevel);
    }

    public void Next(int index)
    {
        Application.LoadLevelAsync(index);
    }

    public void Next(string levelName)
    {
        Application.LoadLevelAsync(levelName);
    }

    public void Back()
    {
        // Back needs both the current entry and a previous one. With a stack of [0,3,5], it pops 5
        // and 3 and loads 3, and that load pushes 3 again, leaving [0,3].
        if (loadedScenesStack.Count < 2)
        {
            Debug.LogWarning("スタックカウントが 2 未満のため、SceneManager.Backを実行出来ません。( LoadedScenesStack Count : " + loadedScenesStack.Count + " )");
            return;
        }

        // 現在のレベルをスタックから削除
        loadedScenesStack.Pop();

        // 前シーンをスタックから取得
        int prevIndex = loadedScenesStack.Pop();

        Application.LoadLevelAsync(prevIndex);
    }

    // ロード完了時にスタックに積む
    void OnLevelWasLoaded(int level)
    {
        Debug.Log("OnLevelWasLoaded: " + Application.loadedLevelName);

        // スタックに登録
        loadedScenesStack.Push(level);

        // The stack only grows through Next, so this warns past 128 entries until Reset clears it.
        if(loadedScenesStack.Count > StackWarning)
        {
            Debug.LogWarning("シーン読み込みスタックが溜まりすぎです。適切なタイミングで SceneManager.Reset を呼び出してください。");
        }
    }
}
