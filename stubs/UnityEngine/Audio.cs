// Stand-in for the engine's audio: nothing is heard; a source keeps its clip and settings, and
// its playing time moves with the frames until a clip that does not loop ends.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public float pan;
		public int priority = 128;
		public bool mute;
		float startedAt = -1f;
		float pausedAt = -1f;

		/// <summary>Starts the clip, or resumes it where Pause held it.</summary>
		public void Play()
		{
			startedAt = Time.time - (pausedAt >= 0 ? pausedAt / pitch : 0f);
			pausedAt = -1f;
		}

		public void Stop()
		{
			startedAt = -1f;
			pausedAt = -1f;
		}

		/// <summary>Holds the playing time until Play resumes it.</summary>
		public void Pause()
		{
			if (startedAt >= 0)
			{
				pausedAt = time;
				startedAt = -1f;
			}
		}

		public float time
		{
			get
			{
				if (startedAt < 0 || clip == null)
					return 0f;
				float t = (Time.time - startedAt) * pitch;
				return loop && clip.length > 0 ? t % clip.length : Mathf.Min(t, clip.length);
			}
			set
			{
				if (startedAt >= 0)
					startedAt = Time.time - value / pitch;
			}
		}

		public bool isPlaying
		{
			get { return startedAt >= 0 && clip != null && (loop || (Time.time - startedAt) * pitch < clip.length); }
		}
	}
}
