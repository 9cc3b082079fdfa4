/*
 * Plays one clip on an AudioSource that Awake adds to this object. Load fetches resId plus ".ogg",
 * and Play starts it and, outside entityMode, files this render in the target's sounds under
 * resId. Each frame sets pan, pitch and volume, and a finished clip goes to DestroyAudio. There,
 * entityMode just stops; otherwise the render leaves the target's sounds, is deactivated and is
 * pushed onto Game's audioPool stack for its resId.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LorroVia;
using Spark;
using Spark.Lua;
using SLua;
using LuaInterface;
using System.Linq;

namespace LorroVia
{  
	public class AudioRender: MonoBehaviour {
		public string resId;
		public EntityController target;
		public bool use3d;
		public bool entityMode = false;

		private AudioSource mAudio;
		private bool isPlaying;
		private float mVolume;

		public bool isEx;

		public bool loop {
			get {
				return mAudio.loop;
			}
			set {
				mAudio.loop = value;
			}
		}

		public float volume {
			get {
				return mVolume;
			}
			set {
				mVolume = value;
			}
		}

		public int priority {
			get {
				return mAudio.priority;
			}
			set {
				mAudio.priority = value;
			}
		}

		public bool IsPlaying() {
			return isPlaying;
		}

		void Awake() {
			mAudio = this.gameObject.AddComponent<AudioSource>();
		}
		
		public bool Load(string resId) {
			this.resId = resId;
			mAudio.clip = GameAssetManager.Load(resId + ".ogg") as AudioClip;

			return mAudio.clip != null;
		}

		public void Play() {
			if (mAudio.clip != null) {
				isPlaying = true;

				mAudio.Play();

				if (target != null && !entityMode) {
					if (target.sounds.ContainsKey(resId)) {
						target.sounds[resId] = this;
					} else {
						target.sounds.Add(resId, this);
					}
				}

				UpdatePan();
			}
		}

		public void DestroyAudio(){
			// Keeps a render from being pushed onto the pool twice.
			if (!isPlaying) {
				return;
			}

			isPlaying = false;

			if (entityMode) {
				mAudio.Stop();
				resId = null;
			} else {
				// A later Play with the same resId replaces the entry, so only the entry still
				// pointing here is removed.
				if (target != null && target.sounds.ContainsKey(resId) && target.sounds[resId] == this) {
					target.sounds.Remove(resId);
				}

				Stack<AudioRender> stack;
				if (Game.instance.audioPool.ContainsKey(resId)) {
					stack = Game.instance.audioPool[resId];
				} else {
					stack = new Stack<AudioRender>();
					Game.instance.audioPool.Add(resId, stack);
				}	
				
				this.gameObject.SetActive(false);
				stack.Push(this);
			}
		}

		void UpdatePan() {
			if (use3d) {
				if (target != null) {
					// Maps x from 0 to standardWidth onto a pan of -1 to 1; at a quarter of the
					// width, (0.25 - 0.5) * 2 gives -0.5.
					mAudio.pan = (target.finalPosition.x / Game.standardWidth - 0.5f) * 2f;
				}
			} else {
				mAudio.pan = 0f;
			}

			mAudio.pitch = Game.instance.soundPitch;
			// Paused time mutes the clip; isEx or a priority above 128 skips the game's sound
			// volume.
			mAudio.volume = Time.timeScale == 0 ? 0f : mVolume * (isEx || priority > 128f ? 1f : Game.instance.soundVolume);
		}
		
		void Update() {
			if (target != null && target.isDestory) {
				target = null;
			}

			UpdatePan();

			if (isPlaying) {
				// Done once the source stops, or a non-looping clip reaches its length.
				if (!mAudio.isPlaying || (!mAudio.loop && mAudio.time >= mAudio.clip.length)){
					DestroyAudio();
				}
			}
		}
	}
}
