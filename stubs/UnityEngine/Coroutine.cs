// Stand-in for Unity's Coroutine: a running IEnumerator with its nested ones, stepped by Engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal float resumeTime;
		internal int yieldFrame;
		internal bool finished;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Ready()
		{
			if (waitingFor is WaitForSeconds)
				return Time.time >= resumeTime;
			if (waitingFor is WWW)
				return ((WWW)waitingFor).isDone;
			if (waitingFor is Coroutine)
				return ((Coroutine)waitingFor).finished;
			// Any other yield waits one frame, so a WaitForEndOfFrame resumes on the next frame
			// here, not later in the same frame as in Unity.
			return Time.frameCount > yieldFrame;
		}

		/// <summary>Runs until the next yield that waits, or to the end.</summary>
		internal void Advance()
		{
			while (!finished)
			{
				IEnumerator top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (System.Exception e)
				{
					Debug.LogException(e);
					finished = true;
					return;
				}
				if (!moved)
				{
					stack.Pop();
					if (stack.Count == 0)
						finished = true;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator)
				{
					stack.Push((IEnumerator)current);
					continue;
				}
				waitingFor = current;
				yieldFrame = Time.frameCount;
				if (current is WaitForSeconds)
					resumeTime = Time.time + ((WaitForSeconds)current).seconds;
				return;
			}
		}
	}
}
