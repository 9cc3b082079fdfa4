// Stand-in for the Spine runtime (Spine, Spine.Unity): a skeleton read from the skeleton JSON a
// SkeletonDataAsset holds (bones in their setup pose, animations with their length), and an
// animation state whose tracks play, loop, queue and end with time. Nothing is drawn; bones do not
// move with the animations.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Spine
{
	public class Animation
	{
		public string Name { get; internal set; }
		public float Duration { get; internal set; }
	}

	public class BoneData
	{
		public string Name { get; internal set; }
		public BoneData Parent { get; internal set; }
		public float X, Y, Rotation;
		public float ScaleX = 1, ScaleY = 1;
	}

	public class SkeletonData
	{
		internal readonly List<BoneData> bones = new List<BoneData>();
		internal readonly List<Animation> animations = new List<Animation>();

		public Animation FindAnimation(string animationName)
		{
			return animations.Find(a => a.Name == animationName);
		}

		public BoneData FindBone(string boneName)
		{
			return bones.Find(b => b.Name == boneName);
		}

		/// <summary>Reads Spine's skeleton JSON: the bones, and each animation's last key time.</summary>
		internal static SkeletonData FromJson(string json)
		{
			SkeletonData data = new SkeletonData();
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				JsonElement root = doc.RootElement;
				JsonElement list;
				if (root.TryGetProperty("bones", out list))
				{
					foreach (JsonElement b in list.EnumerateArray())
					{
						BoneData bone = new BoneData { Name = b.GetProperty("name").GetString() };
						JsonElement v;
						if (b.TryGetProperty("parent", out v))
							bone.Parent = data.FindBone(v.GetString());
						bone.X = Number(b, "x", 0);
						bone.Y = Number(b, "y", 0);
						bone.Rotation = Number(b, "rotation", 0);
						bone.ScaleX = Number(b, "scaleX", 1);
						bone.ScaleY = Number(b, "scaleY", 1);
						data.bones.Add(bone);
					}
				}
				if (root.TryGetProperty("animations", out list))
				{
					foreach (JsonProperty a in list.EnumerateObject())
						data.animations.Add(new Animation { Name = a.Name, Duration = LastTime(a.Value) });
				}
			}
			return data;
		}

		static float Number(JsonElement e, string name, float fallback)
		{
			JsonElement v;
			return e.TryGetProperty(name, out v) ? v.GetSingle() : fallback;
		}

		static float LastTime(JsonElement e)
		{
			float last = 0;
			if (e.ValueKind == JsonValueKind.Object)
			{
				foreach (JsonProperty p in e.EnumerateObject())
				{
					if (p.Name == "time" && p.Value.ValueKind == JsonValueKind.Number)
						last = Math.Max(last, p.Value.GetSingle());
					else
						last = Math.Max(last, LastTime(p.Value));
				}
			}
			else if (e.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement item in e.EnumerateArray())
					last = Math.Max(last, LastTime(item));
			}
			return last;
		}
	}

	/// <summary>A bone of a skeleton, placed in the skeleton by its setup pose.</summary>
	public class Bone
	{
		public BoneData Data { get; internal set; }
		public Bone Parent { get; internal set; }

		public float WorldX
		{
			get { return World().x; }
		}

		public float WorldY
		{
			get { return World().y; }
		}

		/// <summary>The bone's angle in the skeleton, in degrees.</summary>
		public float WorldRotationX
		{
			get { return Parent == null ? Data.Rotation : Parent.WorldRotationX + Data.Rotation; }
		}

		Vector2 World()
		{
			if (Parent == null)
				return new Vector2(Data.X, Data.Y);
			Vector2 local = Quaternion.Euler(0, 0, Parent.WorldRotationX) * new Vector3(Data.X * Parent.Data.ScaleX, Data.Y * Parent.Data.ScaleY);
			return Parent.World() + local;
		}
	}

	public class Skeleton
	{
		public SkeletonData Data { get; private set; }
		internal readonly List<Bone> bones = new List<Bone>();

		public Skeleton(SkeletonData data)
		{
			Data = data;
			foreach (BoneData b in data.bones)
				bones.Add(new Bone { Data = b, Parent = b.Parent == null ? null : bones.Find(p => p.Data == b.Parent) });
		}

		public Bone FindBone(string boneName)
		{
			return bones.Find(b => b.Data.Name == boneName);
		}
	}

	public class TrackEntry
	{
		public Animation Animation { get; internal set; }
		public bool Loop { get; internal set; }
		public float Time { get; internal set; }
		internal float Delay;

		/// <summary>Whether a track that does not loop has played to its end.</summary>
		public bool IsComplete
		{
			get { return !Loop && Time >= Animation.Duration; }
		}
	}

	public class AnimationStateData
	{
		readonly Dictionary<KeyValuePair<Animation, Animation>, float> mixes = new Dictionary<KeyValuePair<Animation, Animation>, float>();
		public SkeletonData SkeletonData { get; private set; }
		public float DefaultMix;

		public AnimationStateData(SkeletonData skeletonData)
		{
			SkeletonData = skeletonData;
		}

		public void SetMix(Animation from, Animation to, float duration)
		{
			mixes[new KeyValuePair<Animation, Animation>(from, to)] = duration;
		}

		public float GetMix(Animation from, Animation to)
		{
			float mix;
			return mixes.TryGetValue(new KeyValuePair<Animation, Animation>(from, to), out mix) ? mix : DefaultMix;
		}
	}

	/// <summary>
	/// The animations playing, one per track: a track plays its entry, and when an entry that
	/// does not loop ends, the next queued one starts; with none queued the track empties.
	/// </summary>
	public class AnimationState
	{
		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		readonly List<List<TrackEntry>> queues = new List<List<TrackEntry>>();
		public AnimationStateData Data { get; private set; }

		public AnimationState(AnimationStateData data)
		{
			Data = data;
		}

		void Grow(int track)
		{
			while (tracks.Count <= track)
			{
				tracks.Add(null);
				queues.Add(new List<TrackEntry>());
			}
		}

		/// <summary>
		/// The new entry replaces the current one at once, with no crossfade: this stub never
		/// applies the mix durations in Data, whereas Spine blends from the old animation over the
		/// mix duration.
		/// </summary>
		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			Grow(trackIndex);
			queues[trackIndex].Clear();
			TrackEntry entry = new TrackEntry { Animation = animation, Loop = loop };
			tracks[trackIndex] = entry;
			return entry;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return SetAnimation(trackIndex, Find(animationName), loop);
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			Grow(trackIndex);
			TrackEntry entry = new TrackEntry { Animation = Find(animationName), Loop = loop, Delay = delay };
			if (tracks[trackIndex] == null)
				tracks[trackIndex] = entry;
			else
				queues[trackIndex].Add(entry);
			return entry;
		}

		Animation Find(string animationName)
		{
			Animation animation = Data.SkeletonData.FindAnimation(animationName);
			if (animation == null)
				throw new ArgumentException("Animation not found: " + animationName);
			return animation;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		public void ClearTracks()
		{
			tracks.Clear();
			queues.Clear();
		}

		public void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				TrackEntry entry = tracks[i];
				if (entry == null)
					continue;
				entry.Time += delta;
				if (entry.IsComplete)
				{
					float over = entry.Time - entry.Animation.Duration;
					TrackEntry next = queues[i].Count > 0 ? queues[i][0] : null;
					if (next != null)
					{
						queues[i].RemoveAt(0);
						next.Time = Mathf.Max(0, over - next.Delay);
					}
					tracks[i] = next;
				}
				else if (entry.Loop && entry.Animation.Duration > 0)
				{
					entry.Time %= entry.Animation.Duration;
				}
			}
		}
	}
}

namespace Spine.Unity
{
	/// <summary>A skeleton asset: the skeleton JSON exported from Spine.</summary>
	public class SkeletonDataAsset : UnityEngine.Object
	{
		public TextAsset skeletonJSON;
		public float defaultMix;
		SkeletonData data;

		/// <summary>
		/// The quiet flag is ignored, so missing JSON gives null with no log, whereas spine-unity
		/// logs an error unless quiet is true.
		/// </summary>
		public SkeletonData GetSkeletonData(bool quiet)
		{
			if (data == null && skeletonJSON != null)
				data = SkeletonData.FromJson(skeletonJSON.text);
			return data;
		}
	}

	/// <summary>A skeleton on an object, playing its animations as the frames pass.</summary>
	public class SkeletonAnimation : MonoBehaviour
	{
		public SkeletonDataAsset skeletonDataAsset;
		public float timeScale = 1;
		public Skeleton skeleton { get; private set; }
		public AnimationState state { get; private set; }

		void Awake()
		{
			Reset();
		}

		/// <summary>Builds the skeleton and its animation state anew from the data asset.</summary>
		public void Reset()
		{
			SkeletonData data = skeletonDataAsset != null ? skeletonDataAsset.GetSkeletonData(false) : null;
			skeleton = data != null ? new Skeleton(data) : null;
			state = data != null ? new AnimationState(new AnimationStateData(data) { DefaultMix = skeletonDataAsset.defaultMix }) : null;
		}

		/// <summary>Track 0's animation; setting it plays that animation looping.</summary>
		public string AnimationName
		{
			get
			{
				TrackEntry entry = state != null ? state.GetCurrent(0) : null;
				return entry != null ? entry.Animation.Name : null;
			}
			set
			{
				if (state != null && value != AnimationName)
				{
					// An empty name clears every track here, whereas spine-unity clears only track
					// 0. A name always plays looping here, whereas spine-unity uses the
					// component's loop setting.
					if (string.IsNullOrEmpty(value))
						state.ClearTracks();
					else
						state.SetAnimation(0, value, true);
				}
			}
		}

		void Update()
		{
			if (state != null)
				state.Update(Time.deltaTime * timeScale);
		}
	}
}
