/*
 * Forwards every Unity log message to the static LogCallback event, registering HandleLog when the
 * class is first used.
 */
using UnityEngine;

// UnknownException(c++)を取得するために、コールバックハンドラを定義する
public static class LogCallbackRegister
{

    public static event Application.LogCallback LogCallback;

    static LogCallbackRegister()
    {
        // This no-op subscriber keeps the event non-null, so HandleLog can invoke it without a
        // check.
        LogCallback = (a, b, c) => { return; };
        Application.RegisterLogCallback(HandleLog);
    }

    static void HandleLog(string condition, string stackTrace, LogType type)
    {
        LogCallback(condition, stackTrace, type);
    }
}
