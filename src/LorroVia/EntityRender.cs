using System;
using System.Collections;
using System.Collections.Generic;
using PriraRa;
using Spine.Unity;
using UnityEngine;

namespace LorroVia
{
	/// <summary>
	/// The drawing side of an entity, on its model: the model's Spine skeleton when it has one,
	/// the effects attached to its bones, its colour, shake, shader, shadow, background and
	/// laser. It keeps the animation state the battle reads back, with or without a skeleton.
	/// </summary>
	public class EntityRender : MonoBehaviour
	{
		public List<EntityPartRender> parts = new List<EntityPartRender>();
		/// <summary>
		/// The materials of each renderer of the model, while a shader set by SetShader is on.
		/// </summary>
		public Dictionary<Renderer, List<Material>> materials = new Dictionary<Renderer, List<Material>>();
		public Color color = Color.white;
		public float shakeDistance;
		/// <summary>
		/// Set when the laser's mesh changed, so its collider is rebuilt.
		/// </summary>
		public bool collideChanged;
		public MuitRepeatBackground background;
		/// <summary>
		/// The render whose bone (shadowBone) the shadow follows; null: this one's.
		/// </summary>
		public EntityRender linkShadowRender;
		public string shadowBone;
		public Vector2 ikTarget;
		public float ikWeight;
		public Dictionary<string, Vector2> ikTargets = new Dictionary<string, Vector2>();

		private Transform mTrans;
		private SkeletonAnimation mSkeleton;
		private bool mSkeletonFound;
		private Transform shadow;
		private Dictionary<Material, Shader> originalShaders = new Dictionary<Material, Shader>();
		private string[] animations = new string[0];
		private float[] animationEnds = new float[0];
		private Queue<KeyValuePair<string, bool>> queued = new Queue<KeyValuePair<string, bool>>();
		private Vector3 shakeOffset;

		public Transform cacheTransform
		{
			get
			{
				if (mTrans == null)
				{
					mTrans = transform;
				}
				return mTrans;
			}
		}

		/// <summary>
		/// The mesh of the model's laser.
		/// </summary>
		public MeshFilter mesh
		{
			get
			{
				LaserRenderer laser = GetComponentInChildren<LaserRenderer>(true);
				return laser != null ? laser.GetComponent<MeshFilter>() : null;
			}
		}

		private SkeletonAnimation Skeleton()
		{
			if (!mSkeletonFound)
			{
				mSkeleton = GetComponentInChildren<SkeletonAnimation>(true);
				mSkeletonFound = true;
			}
			return mSkeleton != null && mSkeleton.state != null ? mSkeleton : null;
		}

		public bool HasSpine()
		{
			return Skeleton() != null;
		}

		public Spine.Bone GetSpineBone(string name)
		{
			return HasSpine() && name != null ? Skeleton().skeleton.FindBone(name) : null;
		}

		/// <summary>
		/// A bone's place in the model and its angle; the origin and 0 when the model has no such
		/// bone.
		/// </summary>
		public void GetBonePositionRotate(string name, out Vector2 position, out float rotation)
		{
			Spine.Bone bone = GetSpineBone(name);
			position = bone != null ? new Vector2(bone.WorldX, bone.WorldY) : Vector2.zero;
			rotation = bone != null ? bone.WorldRotationX : 0f;
		}

		public bool HasAnimation(string name)
		{
			return HasSpine() && Skeleton().skeleton.Data.FindAnimation(name) != null;
		}

		private void Grow(int track)
		{
			if (animations.Length <= track)
			{
				Array.Resize(ref animations, track + 1);
				Array.Resize(ref animationEnds, track + 1);
			}
		}

		private float Length(string anim)
		{
			Spine.Animation animation = HasSpine() ? Skeleton().skeleton.Data.FindAnimation(anim) : null;
			return animation != null ? animation.Duration : 0f;
		}

		/// <summary>
		/// Plays the animation on the track at once; unless reset is false, the same animation
		/// already playing starts over.
		/// </summary>
		public void SetAnimation(int track, string anim, bool loop, float mix = 0f, bool reset = true)
		{
			Grow(track);
			if (!reset && animations[track] == anim)
			{
				return;
			}
			animations[track] = anim;
			animationEnds[track] = loop ? float.MaxValue : Time.time + Length(anim);
			if (track == 0)
			{
				queued.Clear();
			}
			if (HasAnimation(anim))
			{
				Skeleton().state.SetAnimation(track, anim, loop);
			}
		}

		/// <summary>
		/// Plays the animation on the track after the one playing ends.
		/// </summary>
		public void AddAnimation(int track, string anim, bool loop, float delay)
		{
			Grow(track);
			if (HasAnimation(anim))
			{
				Skeleton().state.AddAnimation(track, anim, loop, delay);
			}
			if (animations[track] == null)
			{
				SetAnimation(track, anim, loop);
			}
			else if (track == 0)
			{
				queued.Enqueue(new KeyValuePair<string, bool>(anim, loop));
			}
		}

		/// <summary>
		/// The animation playing on track 0, or null.
		/// </summary>
		public string GetAnimationName()
		{
			return animations.Length > 0 ? animations[0] : null;
		}

		/// <summary>
		/// Whether something plays on the track: an animation that loops, or one not yet ended.
		/// </summary>
		public bool HasCurrent(int track)
		{
			return track < animations.Length && animations[track] != null && Time.time < animationEnds[track];
		}

		/// <summary>
		/// Calls done once the animation has played to its end on track 0.
		/// </summary>
		public void StartWaitAnimationDone(string anim, VoidDelegate done)
		{
			StartCoroutine(WaitAnimationDone(anim, done));
		}

		private IEnumerator WaitAnimationDone(string anim, VoidDelegate done)
		{
			while (GetAnimationName() != anim || HasCurrent(0))
			{
				yield return null;
			}
			done();
		}

		public void SetIKTarget(Vector2 target, float weight)
		{
			ikTarget = target;
			ikWeight = weight;
		}

		public void SetIKTarget(string name, Vector2 target, float weight)
		{
			ikTargets[name] = target;
			ikWeight = weight;
		}

		/// <summary>
		/// Attaches each part's effect to its bone ("root" or no bone: the model itself), z in
		/// front or behind; inWorld effects sit in the model's layer and follow the bone there.
		/// </summary>
		public void CreateParts(List<EntityPartData> list, float z = 0f, bool inWorld = false)
		{
			CreateParts(list, z, inWorld, 0);
		}

		/// <summary>
		/// Attaches the gas flames (kind 1) or wings (kind 2): only those of the level set by
		/// ChangeGasLevel or ChangeFlyLevel show.
		/// </summary>
		public void CreateExtraParts(List<EntityPartData> list, float z, int kind)
		{
			CreateParts(list, z, false, kind);
		}

		private void CreateParts(List<EntityPartData> list, float z, bool inWorld, int kind)
		{
			if (list == null)
			{
				return;
			}
			foreach (EntityPartData data in list)
			{
				UnityEngine.Object prefab = GameAssetManager.Load(data.effect_id);
				GameObject effect = prefab != null ? GameObjectControl.Instant(prefab) : new GameObject();
				effect.name = string.IsNullOrEmpty(data.nameId) ? data.effect_id : data.nameId;
				effect.SetActive(true);
				effect.transform.SetParent(inWorld && cacheTransform.parent != null ? cacheTransform.parent : cacheTransform, false);
				EntityPartRender part = new EntityPartRender();
				part.data = data;
				part.effect = effect.transform;
				part.bone = data.name == "root" ? null : GetSpineBone(data.name);
				part.kind = kind;
				part.inWorld = inWorld;
				parts.Add(part);
				PlacePart(part, z - data.z_order * 0.01f);
			}
		}

		private void PlacePart(EntityPartRender part, float z)
		{
			Vector2 p = part.bone != null ? new Vector2(part.bone.WorldX, part.bone.WorldY) * Game.instance.gameScale : Vector2.zero;
			float angle = part.data.angle + (part.data.use_entity_rot && part.bone != null ? part.bone.WorldRotationX : 0f);
			if (part.inWorld)
			{
				part.effect.localPosition = cacheTransform.localPosition + cacheTransform.localRotation * Vector3.Scale(cacheTransform.localScale, p);
				part.effect.localRotation = Quaternion.Euler(0, 0, angle);
			}
			else
			{
				part.effect.localPosition = new Vector3(p.x, p.y, z);
				part.effect.localRotation = Quaternion.Euler(0, 0, angle);
			}
		}

		public void ChangeGasLevel(int level)
		{
			ShowLevel(1, level);
		}

		public void ChangeFlyLevel(int level)
		{
			ShowLevel(2, level);
		}

		private void ShowLevel(int kind, int level)
		{
			foreach (EntityPartRender part in parts)
			{
				if (part.kind == kind)
				{
					part.effect.gameObject.SetActive(part.data.level == level);
				}
			}
		}

		public void SetPartVisible(bool visible)
		{
			foreach (EntityPartRender part in parts)
			{
				part.effect.gameObject.SetActive(visible);
			}
		}

		/// <summary>
		/// Shows or hides the model's drawing, parts included.
		/// </summary>
		public void SetRenderVisible(bool visible)
		{
			foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			{
				r.enabled = visible;
			}
		}

		/// <summary>
		/// The effects on the model stop: they are taken off.
		/// </summary>
		public void StopParticles()
		{
			SetPartVisible(false);
		}

		/// <summary>
		/// Shows a pet's picture on the model.
		/// </summary>
		public void SetPetIcon(string image)
		{
			Texture texture = Spark.Assets.Load<Texture>(image + ".png");
			foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			{
				r.material.mainTexture = texture;
			}
		}

		/// <summary>
		/// Draws the model with the shader until RemoveShader.
		/// </summary>
		public void SetShader(Shader shader)
		{
			foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			{
				List<Material> list = new List<Material> { r.material };
				materials[r] = list;
				foreach (Material m in list)
				{
					if (!originalShaders.ContainsKey(m))
					{
						originalShaders[m] = m.shader;
					}
					m.shader = shader;
				}
			}
		}

		public void RemoveShader()
		{
			foreach (KeyValuePair<Material, Shader> pair in originalShaders)
			{
				pair.Key.shader = pair.Value;
			}
			originalShaders.Clear();
			materials.Clear();
		}

		/// <summary>
		/// Adds the shadow: an object on the shadow layer, drawn by the shadow camera, that
		/// follows the model (or linkShadowRender's shadowBone).
		/// </summary>
		public void CreateShadow(int shadowType)
		{
			if (shadow != null)
			{
				return;
			}
			GameObject go = new GameObject("shadow" + shadowType);
			go.layer = LayerMask.NameToLayer("shadow");
			go.transform.SetParent(cacheTransform, false);
			shadow = go.transform;
		}

		public void CreateBackground(bool isPreview)
		{
			background = gameObject.AddComponent<MuitRepeatBackground>();
			background.Init(isPreview);
		}

		/// <summary>
		/// Lays the model's laser along the points, given from the entity in world units.
		/// </summary>
		public void SetLaserPosition(Vector3[] positions)
		{
			LaserRenderer laser = GetComponentInChildren<LaserRenderer>(true);
			if (laser != null)
			{
				laser.SetPositions(positions);
				collideChanged = true;
			}
		}

		/// <summary>
		/// Back to how it was made, for a model taken again from the pool.
		/// </summary>
		public void Reset()
		{
			animations = new string[0];
			animationEnds = new float[0];
			queued.Clear();
			color = Color.white;
			shakeDistance = 0;
			RemoveShader();
			SetPartVisible(true);
			SetRenderVisible(true);
			if (HasSpine())
			{
				Skeleton().state.ClearTracks();
			}
		}

		void LateUpdate()
		{
			// An animation that ended hands track 0 to the next queued one.
			if (animations.Length > 0 && animations[0] != null && !HasCurrent(0) && queued.Count > 0)
			{
				KeyValuePair<string, bool> next = queued.Dequeue();
				animations[0] = next.Key;
				animationEnds[0] = next.Value ? float.MaxValue : Time.time + Length(next.Key);
			}
			foreach (Renderer r in GetComponentsInChildren<Renderer>())
			{
				if (r.sharedMaterial != null && r.sharedMaterial.color != color)
				{
					r.material.color = color;
				}
			}
			foreach (EntityPartRender part in parts)
			{
				if (part.inWorld && part.effect != null)
				{
					PlacePart(part, part.effect.localPosition.z);
				}
			}
			if (shadow != null)
			{
				EntityRender from = linkShadowRender != null ? linkShadowRender : this;
				Vector2 p;
				float r;
				from.GetBonePositionRotate(shadowBone, out p, out r);
				shadow.position = from.cacheTransform.TransformPoint(p * Game.instance.gameScale);
			}
			// The shake moves the model off the place its entity set, a new way each frame.
			cacheTransform.localPosition -= shakeOffset;
			shakeOffset = shakeDistance > 0 ? (Vector3)(UnityEngine.Random.insideUnitCircle * shakeDistance) : Vector3.zero;
			cacheTransform.localPosition += shakeOffset;
		}
	}
}
