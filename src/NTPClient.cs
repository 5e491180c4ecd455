/*
 * Fetches the current date and time as text from an HTTP endpoint and hands it to a callback as
 * six integers. StartGetTime runs connectServer as a coroutine on this singleton behaviour, and
 * connectServer waits on ResponceCheckForTimeOutWWW, which polls once per frame until the request
 * finishes or 10 seconds pass. The callback gets Success with the parsed fields, or Failure with
 * all zeros on a timeout, an HTTP error or a malformed body.
 */
using UnityEngine;
using System.Collections;
using System.Net.Sockets;

public class NTPClient : SingletonMonoBehaviour<NTPClient>
{
	private ResultCallback _delegateFunc;

	public static string Url_TimeServer = "http://timeserver.example/api/index.php?mode=CheckDate";


	public void StartGetTime(ResultCallback delegateFunc) {
		StartCoroutine(connectServer(Url_TimeServer, delegateFunc));
	}
	
	
	private IEnumerator connectServer(string url, ResultCallback delegateFunc) {
		WWW www = new WWW (url);
		yield return StartCoroutine (ResponceCheckForTimeOutWWW (www, 10.0f));
		// isDone still false here means the timeout loop gave up, which is reported as Failure.
		if (!www.isDone) {
			if (delegateFunc != null) {
				delegateFunc(NTPClientResult.Failure, 0, 0, 0, 0, 0, 0);
			}
			www.Dispose ();
			yield break;
		}
		if (www.error == null)
		{
			// The body is read as fixed-width digits "YYYYMMDDhhmmss", so it must start with 14
			// digits; anything after the 14th is ignored.
			if (System.Text.RegularExpressions.Regex.IsMatch (www.text, "^[0-9]{14}")) {
				if (delegateFunc != null) {
					// The year comes from characters 0 to 3, then month, day, hour, minute and
					// second from two digits each, so "07" becomes 7; values are not
					// range-checked.
					delegateFunc (NTPClientResult.Success, 
					              (int.Parse (www.text.Substring (0, 4))),
					              (int.Parse (www.text.Substring (4, 2))),
					              (int.Parse (www.text.Substring (6, 2))),
					              (int.Parse (www.text.Substring (8, 2))),
					              (int.Parse (www.text.Substring (10, 2))),
					              (int.Parse (www.text.Substring (12, 2))));
				}
			} else {
				if (delegateFunc != null) {
					delegateFunc (NTPClientResult.Failure, 0, 0, 0, 0, 0, 0);
				}
			}
		} else {
			if (delegateFunc != null) {
				delegateFunc (NTPClientResult.Failure, 0, 0, 0, 0, 0, 0);
			}
		}
		www.Dispose ();
	}
	
	IEnumerator ResponceCheckForTimeOutWWW(WWW www, float timeout) {
		// Time.time is scaled game time, so the limit stretches with Time.timeScale and never runs
		// out while it is 0.
		float requestTime = Time.time;
		while (!www.isDone) {
			if (Time.time - requestTime < timeout) {
				yield return null;
			} else {
				Debug.LogError("ResponceCheckForTimeOutWWW Happens");
				break;
			}
		}
		// This extra yield makes connectServer resume one frame after the loop ends, even when the
		// request was already done.
		yield return null;
	}
	
	
	public enum NTPClientResult {
		Success,
		Failure,
	};
	public delegate void ResultCallback(NTPClientResult result, int yy, int mm, int dd, int hour, int minute, int sec);
}
