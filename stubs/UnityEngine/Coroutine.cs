// Stand-in for the engine's coroutine types: Coroutine, YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame and AsyncOperation (a scene load that activates when allowed).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		object waitFor;
		int waitFrame;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		internal void Wait(object value)
		{
			waitFor = value;
			waitFrame = Time.frameCount;
			WaitForSeconds seconds = value as WaitForSeconds;
			if (seconds != null)
				resumeAt = Time.time + seconds.seconds;
		}

		internal bool Ready(Player.Phase phase)
		{
			if (waitFor is WaitForEndOfFrame)
				return phase == Player.Phase.EndOfFrame;
			if (waitFor is WaitForFixedUpdate)
				return phase == Player.Phase.FixedUpdate;
			if (phase != Player.Phase.Update)
				return false;
			if (waitFor is WaitForSeconds)
				return Time.time >= resumeAt;
			if (waitFor is Coroutine)
				return ((Coroutine)waitFor).done;
			if (waitFor is AsyncOperation)
				return ((AsyncOperation)waitFor).isDone;
			if (waitFor is WWW)
				return ((WWW)waitFor).isDone;
			return Time.frameCount > waitFrame;
		}
	}

	/// <summary>
	/// A scene load: it reaches 0.9 in the frame after the request and, once allowSceneActivation
	/// is true, the scene is built at the end of that frame and the operation is done.
	/// </summary>
	public class AsyncOperation : YieldInstruction
	{
		internal readonly string level;
		float m_Progress;
		bool m_IsDone;

		public bool allowSceneActivation = true;

		internal AsyncOperation(string level)
		{
			this.level = level;
		}

		public AsyncOperation()
		{
		}

		public float progress
		{
			get { return m_Progress; }
		}

		public bool isDone
		{
			get { return m_IsDone; }
		}

		internal bool activate
		{
			get { return m_Progress >= 0.9f && allowSceneActivation; }
		}

		internal void Advance()
		{
			m_Progress = 0.9f;
		}

		internal void Done()
		{
			m_Progress = 1f;
			m_IsDone = true;
		}
	}
}
