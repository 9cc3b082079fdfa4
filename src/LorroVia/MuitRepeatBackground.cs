/*
 * Scrolls a vertically repeating background made of two to four textures. Init must run first: it
 * builds the shared quad, picks the shaders and sets the scale and offset that map tile space onto
 * local space. SetBackground then loads the textures, rebuilds twice as many child tiles through
 * ResetBg and places them. Each Update moves the tiles by offestY modulo one full image cycle,
 * trims each tile to the mask band when masking is on, and changes lighting when color changes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LorroVia {
	public class MuitRepeatBackground : MonoBehaviour {
		private Mesh shareMesh;
		private Material shareMaterial;

		
		public List<Texture2D> images;
		public float offestY;
		
		public int imageWidth = 750;
		public int imageHeight = 1024;
		
		public float offestMuit = 1f;
		
		private MeshRenderer[] renderers;
		private MeshFilter[] filters;
		private Transform[] children;
		
		public Color color = Color.white;
		private Color oldColor = Color.white;
		
		private Shader normalShader;
		private Shader darkShader;
		
		private float scale = 1;
		
		/// <summary>
		/// This is the number of images in one cycle, and ResetBg, Update, ApplyMask and ClearMask
		/// all work on twice this many tiles.
		/// </summary>
		private int IMAGE_COUNT = 2;

		/// <summary>
		/// This is the top-left corner of the standard screen, already multiplied by gameScale;
		/// TransPosition adds it after scaling.
		/// </summary>
		private Vector3 offest;

		/// <summary>
		/// ChangeBackground uses this as the current background number and moves it on by one.
		/// </summary>
		public int index = 1;

		private Transform cloud;

		public bool maskEnabled;
		public float maskMinY;
		public float maskMaxY;

		private bool m_isPreView;

		void Awake() {
		
		}
		
		public void Init(bool isPreView) {
			if (isPreView) {
				normalShader = Spark.Assets.Load<Shader>("Shader/Alpha(Light).shader");
			} else {
				normalShader = Spark.Assets.Load<Shader>("Shader/Background.shader");
			}
			darkShader = Spark.Assets.Load<Shader>("Shader/Background Light.shader");

			shareMesh = new Mesh();
			shareMesh.vertices = new Vector3[] {
				new Vector3(0,           0),
				new Vector3(0,           imageHeight),
				new Vector3(imageWidth,  0),
				new Vector3(imageWidth,  imageHeight),
			};
            shareMesh.uv = new Vector2[] {
                new Vector2(0, 0),
                new Vector2(0, 1),
                new Vector2(1, 0),
                new Vector2(1, 1),
            };
			shareMesh.triangles = new int[] {
				0, 1, 3, 0, 3, 2,
			};
			shareMaterial = new Material(normalShader);
			m_isPreView = isPreView;

			// After scaling, one tile's imageWidth spans standardWidth times gameScale; for
			// example, standardWidth 375 with imageWidth 750 gives half of gameScale.
			scale = (float)Game.standardWidth / imageWidth * Game.instance.gameScale;
			offest = new Vector3(-Game.standardWidth / 2f, Game.standardHeight / 2f) * Game.instance.gameScale;
		}

		public void SetShadowGray(float value) {
			shareMaterial.SetFloat("_ShadowFloat", value);
			// Each renderer holds its own material copy from SetBackground, so changing the shared
			// material alone would not reach the tiles.
			for (int i = 0; i < renderers.Length; i++) {
				renderers[i].material.SetFloat("_ShadowFloat", value);
			}
		}

		public float GetShadowGray() {
			return shareMaterial.GetFloat("_ShadowFloat");
		}

		/// <summary>
		/// Cuts the quad down to the rows between fractions min and max of the tile, with matching
		/// UVs, so the kept part is cropped rather than stretched; 0 and 1 give back the full tile.
		/// </summary>
		public void SetMeshHeight(Mesh mesh, float min, float max) {
			mesh.vertices = new Vector3[] {
				new Vector3(0, imageHeight * min),
				new Vector3(0, imageHeight * max),
				new Vector3(imageWidth,  imageHeight * min),
				new Vector3(imageWidth,  imageHeight * max),
			};
			mesh.uv = new Vector2[] {
				new Vector2(0, min),
				new Vector2(0, max),
				new Vector2(1, min),
				new Vector2(1, max),
			};
		}
		
		public void ResetBg() {
			if (children != null) {
				for (int i = 0; i < children.Length; i++) {
					// The material and mesh getters made per-tile copies, and these are destroyed
					// with their tiles; the shared material and mesh are kept for the new tiles.
					if (renderers[i].sharedMaterial != shareMaterial) {
						Destroy(renderers[i].sharedMaterial);
					}
					if (filters[i].sharedMesh != shareMesh) {
						Destroy(filters[i].sharedMesh);
					}
					Destroy(children[i].gameObject);
				}
			}
			// The first IMAGE_COUNT tiles sit below the top corner and the rest sit above it, so
			// one full cycle is always available on each side when offestY wraps.
			int count = IMAGE_COUNT * 2;
			renderers = new MeshRenderer[count];
			filters = new MeshFilter[count];
			children = new Transform[count];
			for (int i = 0; i < count; i++) {
				GameObject child = new GameObject("child" + i);
				Transform childTrans = child.transform;
				MeshRenderer renderer = child.AddComponent<MeshRenderer>();
				MeshFilter filter = child.AddComponent<MeshFilter>();
				filter.sharedMesh = shareMesh;
				renderer.sharedMaterial = shareMaterial;
				childTrans.parent = transform;
				childTrans.localScale = Vector3.one * scale;
				childTrans.localRotation = Quaternion.identity;
				children[i] = childTrans;
				renderers[i] = renderer;
				filters[i] = filter;
			}
		}
		
		/// <summary>
		/// Sets the scroll back to zero and moves the tiles at once instead of waiting for the next
		/// frame.
		/// </summary>
		public void Reset() {
			offestY = 0;
			Update();
		}
		
		public void ChangeBackground() {
			index ++;
			// Only the first image of the next number is checked; if it is missing, the sequence
			// starts again at 1.
			if (GameAssetManager.Load("Background/" + index + "_1.png") == null) {
				index = 1;
			}
			SetBackground("Background/" + index + "_1", "Background/" + index + "_2");
		}

		/// <summary>
		/// Adds the .png extension and returns null for a null or empty name; SetBackground then
		/// disables any tile whose texture is null.
		/// </summary>
		private Texture2D LoadAssetRes(string str) {
			if(!string.IsNullOrEmpty(str))
			{
				str += ".png";
				return GameAssetManager.Load(str) as Texture2D;
			}
			return null;
		}
		
		public void SetBackground(string image1, string image2, string image3 = "", string image4 = "") {
			images = new List<Texture2D>();
			images.Add(LoadAssetRes(image1));
			images.Add(LoadAssetRes(image2));
			if(image3 != string.Empty && image3 != null)
			{
				images.Add(LoadAssetRes(image3));
			}
			if(image4 != string.Empty && image4 != null)
			{
				images.Add(LoadAssetRes(image4));
			}

			// Any count of two or more makes every image appear once per cycle, since children
			// index by i % images.Count.
			IMAGE_COUNT = images.Count;
			
			ResetBg();

			for (int i = 0; i < children.Length; i++) {
				Texture2D image = images[i % images.Count];
				// Reading material gives each renderer its own copy, so tiles can show different
				// textures even though ResetBg gave them all the shared material.
				renderers[i].material.mainTexture = image;
				renderers[i].enabled = (image != null);
			}

			// New tiles start on the normal shader, so a non-white light is applied to them afresh.
			if (color != Color.white) {
				oldColor = Color.white;
				SetLight();
			}
			Reset();
		}
		
		private void SetLight() {
			Shader shader = null;
			if (m_isPreView) {
				// In preview only _Light changes, because the preview shader is never swapped.
				for (int i = 0; i < children.Length; i++) {
					renderers[i].material.SetFloat("_Light", color.r);
				}
			} else {
				// The shader changes only when color moves to or away from white, so one non-white
				// color after another keeps the dark shader and only updates _Light from the red
				// channel.
				if (oldColor == Color.white && color != Color.white) {
					shader = darkShader;
				} else if (oldColor != Color.white && color == Color.white) {
					shader = normalShader;
				}
				
				for (int i = 0; i < children.Length; i++) {
					if (shader != null) {
						renderers[i].material.shader = shader;
					}
					renderers[i].material.SetFloat("_Light", color.r);
				}
			}


			// Storing the applied color stops Update from calling SetLight again until color
			// changes.
			oldColor = color;
		}

		public void CreateCloud(string assetId) {
			// Only one cloud exists at a time, so later calls keep the existing one.
			if (cloud != null) {
				return;
			}
			cloud = GameObjectControl.Instant(Spark.Assets.Load(assetId)).transform;
			cloud.parent = transform;
		}

		public void ClearCloud() {
			if (cloud != null) {
				Destroy(cloud.gameObject);
				cloud = null;
			}
		}
		
		public void SetCloudPosition(float step) {
			if (cloud != null) {
				// Places the cloud at the horizontal centre, step times standardHeight below the
				// top corner, at local z of -1.
				cloud.localPosition = TransPosition(new Vector3((float)Game.standardWidth * 0.5f, -step * Game.standardHeight, -1));
			}
		}
		
		/// <summary>
		/// Only stores the band as fractions of standardHeight; Update applies it while maskEnabled
		/// is set.
		/// </summary>
		public void SetMaskRange(float minY, float maxY) {
			maskMinY = minY;
			maskMaxY = maxY;
		}
		

		void ApplyMask(float minY, float maxY) {
			minY = Mathf.Clamp01(minY);
			maxY = Mathf.Clamp01(maxY);
			var count = IMAGE_COUNT * 2;
			for (int i = 0; i < count; i ++) {
				var child = children[i];
				// y is the depth of the tile's bottom edge below the corner, and fmin and fmax
				// keep the part between depths maxY and minY times standardHeight; for example, y
				// 1024, imageHeight 1024, maxY*standardHeight 512 and minY 0 give fmin 0.5 and
				// fmax 1.
				float y = -InvTransPosition(child.localPosition).y;
				float fmin = Mathf.Clamp01((y - maxY * Game.standardHeight) / imageHeight);
				float fmax = Mathf.Clamp01((y - minY * Game.standardHeight) / imageHeight);
				// The mesh getter makes a per-tile copy, so the shared quad stays whole; ResetBg
				// destroys these copies later.
				SetMeshHeight(filters[i].mesh, fmin, fmax);
			}
		}

		public void CreateMask() {
			maskEnabled = true;
		}

		public void ClearMask() {
			// Tiles keep their trimmed meshes until this restores the full height.
			maskEnabled = false;
			var count = IMAGE_COUNT * 2;
			for (int i = 0; i < count; i ++) {
				SetMeshHeight(filters[i].mesh, 0, 1);
			}
		}
		
		/// <summary>
		/// Maps tile space to local space by scaling first and then shifting to the top-left
		/// corner; InvTransPosition undoes this.
		/// </summary>
		Vector3 TransPosition(Vector3 pos) {
			return pos * scale + offest;
		}
		
		Vector3 InvTransPosition(Vector3 pos) {
			return (pos - offest) / scale;
		}
		
		void Update() {
			int count = IMAGE_COUNT * 2;
			int height = imageHeight * IMAGE_COUNT;
			for (int i = 0; i < count; i++) {
				Transform child = children[i];
				// When offestY wraps after one cycle, each tile jumps by a whole set of images, so
				// the picture looks the same.
				float realY = offestY % height;
				// pos works out to imageHeight*(IMAGE_COUNT - i) + realY; for example, IMAGE_COUNT
				// 2, imageHeight 1024 and realY 0 put the tile bottoms at -2048, -1024, 0 and
				// 1024, and a growing realY moves them all down.
				float pos = -(imageHeight * (i - IMAGE_COUNT) - realY);
				child.localPosition = TransPosition(new Vector3(0, -pos, 0));
				// The tiles copy this object's layer every frame, so changing the parent's layer
				// moves the whole background to that layer.
				child.gameObject.layer = gameObject.layer;
			}
			// Scrolling runs only while dashChapterSpeed is positive, and dashSpeed raises the
			// speed by a factor of 1 plus three times its value; for example, dashSpeed 1 makes
			// scrolling four times as fast.
			if (Game.instance.dashChapterSpeed > 0) {
				offestY += Game.instance.backgroundOffestSpeed * offestMuit * Time.deltaTime * (1 + Game.instance.dashSpeed * 3);
			}

			if (maskEnabled) {
				ApplyMask(maskMinY, maskMaxY);
			}

			if (color != oldColor) {
				SetLight();
			}
		}
	}
}
