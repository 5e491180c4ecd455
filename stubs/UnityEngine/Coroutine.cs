// Stand-in for the Unity engine's coroutines and yield instructions. A coroutine runs at once to
// its first yield, then resumes once a frame after Update: `yield return null` (or any plain
// value) waits a frame, WaitForSeconds waits on the game clock, WaitForEndOfFrame resumes at the
// end of the frame, and a nested IEnumerator, Coroutine, WWW or AsyncOperation is waited for
// until it ends.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public bool allowSceneActivation = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator root;
		internal string methodName;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object waiting = Resumed;
		float resumeAt;
		int steppedFrame = -1;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			root = routine;
			stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
			stack.Clear();
			owner.routines.Remove(this);
		}

		// Runs the coroutine on from its wait, if that wait is over, until its next yield.
		internal void Advance()
		{
			while (!done && Ready())
			{
				yieldedAtEnd = Engine.EndOfFrame;
				steppedFrame = Time.frameCount;
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (System.Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) Stop();
					waiting = Resumed;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested)
				{
					stack.Push(nested);
					waiting = Resumed;
					continue;
				}
				waiting = current ?? NextFrame;
				if (current is WaitForSeconds w) resumeAt = Time.time + w.seconds;
			}
		}

		static readonly object Resumed = new object();
		static readonly object NextFrame = new object();
		bool yieldedAtEnd;

		bool Ready()
		{
			if (waiting == Resumed) return true;
			if (waiting is WaitForEndOfFrame) return Engine.EndOfFrame && !(steppedFrame == Time.frameCount && yieldedAtEnd);
			if (steppedFrame == Time.frameCount) return false;
			if (waiting is Coroutine c) return c.done;
			if (waiting is WaitForSeconds) return Time.time >= resumeAt - 0.0001f;
			if (waiting is WWW www) return www.isDone;
			if (waiting is AsyncOperation op) return op.isDone;
			return true;
		}
	}
}
