using UnityEngine;

namespace LorroVia
{
	/// <summary>
	/// Plays the background music, a list of tracks one after another, and the sound effects, on
	/// two AudioSources of the object it is begun on (the main camera). Music is silent while
	/// Util.musicOn is off.
	/// </summary>
	public class BGMManager : MonoBehaviour
	{
		private static BGMManager instance;

		private AudioSource music;
		private AudioSource sound;
		private string[] tracks = new string[0];
		private int track;
		private bool loop;
		private float loopStartTime;
		private float fromVolume;
		private float toVolume = 1f;
		private float tweenStart;
		private float tweenTime;

		/// <summary>
		/// Makes the object the one music plays on.
		/// </summary>
		public static BGMManager Begin(GameObject go)
		{
			instance = go.GetComponent<BGMManager>();
			if (instance == null)
			{
				instance = go.AddComponent<BGMManager>();
			}
			return instance;
		}

		/// <summary>
		/// The manager begun last, or one on an object of its own that outlives scene loads.
		/// </summary>
		public static BGMManager GetInstance()
		{
			if (instance == null)
			{
				GameObject go = new GameObject("BGMManager");
				DonotDesotyObjs.GetInstance().AddObj(go);
				Begin(go);
			}
			return instance;
		}

		void Awake()
		{
			music = gameObject.AddComponent<AudioSource>();
			sound = gameObject.AddComponent<AudioSource>();
		}

		public float volume
		{
			get { return toVolume; }
		}

		public void Play(string[] paths, int index, bool loop, float volume, int priority, float tween, float loopStartTime)
		{
			tracks = paths;
			track = Mathf.Clamp(index, 0, paths.Length - 1);
			this.loop = loop;
			this.loopStartTime = loopStartTime;
			music.priority = priority;
			music.volume = 0;
			SetVolume(volume, tween);
			PlayTrack(0);
		}

		private void PlayTrack(float startAt)
		{
			music.clip = Util.GetAutioClip(tracks[track]);
			music.mute = !Util.musicOn;
			music.Play();
			music.time = startAt;
		}

		public void Stop()
		{
			tracks = new string[0];
			music.Stop();
		}

		public void SetVolume(float volume, float tween)
		{
			fromVolume = music.volume;
			toVolume = volume;
			tweenStart = Time.realtimeSinceStartup;
			tweenTime = tween;
			if (tween <= 0)
			{
				music.volume = volume;
			}
		}

		public void PlaySound(AudioClip clip)
		{
			if (clip != null)
			{
				sound.clip = clip;
				sound.Play();
			}
		}

		void Update()
		{
			if (tweenTime > 0)
			{
				music.volume = Mathf.Lerp(fromVolume, toVolume, (Time.realtimeSinceStartup - tweenStart) / tweenTime);
			}
			music.mute = !Util.musicOn;
			// A track that ended moves on to the next of the list, round again when looping; a
			// single looping track starts again at loopStartTime.
			if (tracks.Length > 0 && music.clip != null && !music.isPlaying)
			{
				if (track + 1 < tracks.Length || loop)
				{
					track = (track + 1) % tracks.Length;
					PlayTrack(tracks.Length == 1 ? loopStartTime : 0);
				}
			}
		}
	}
}
