using UnityEngine;

namespace LorroVia {
	public class GrayScreen : MonoBehaviour {
		Camera mCamera;
		MeshRenderer mRenderer;
		MeshFilter mFilter;
		Mesh mMesh;
		Material mMaterial;
		RenderTexture mTexture;

		public static GrayScreen instance;
		public float gray = 1;
		public float animSpeed = 1;
		public float targetGray = 1;

		public static void Create(float speed = 1) {
			if (instance == null) {
				var go = new GameObject("GrayScreen");
				instance = go.AddComponent<GrayScreen>();
				instance.gray = 0;
			}
			instance.animSpeed = speed;
			instance.targetGray = 1;
		}

		public static void Destroy(float speed = 1) {
			if (instance == null) {
				return;
			}
			instance.animSpeed = speed;
			instance.targetGray = 0;
		}

		void Start() {
			instance = this;
			mCamera = gameObject.AddComponent<Camera>();
			mCamera.CopyFrom(Game.instance.mainCamera);
			mCamera.cullingMask = LayerMask.GetMask("gray");
			mCamera.clearFlags = CameraClearFlags.SolidColor;
			mCamera.depth = 5;

			#if UNITY_4_6
			mTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 24);
			#else
			mTexture = RenderTexture.GetTemporary(Screen.width, Screen.height, 24, RenderTextureFormat.Default);
			#endif

			mTexture.filterMode = FilterMode.Point;
			mMaterial = new Material(Spark.Assets.Load<Shader>("Shader/Gray Blended.shader"));
			mMaterial.mainTexture = mTexture;

			mRenderer = gameObject.AddComponent<MeshRenderer>();
			mRenderer.sharedMaterial = mMaterial;
			mMesh = new Mesh();
			var w = Game.standardWidth * 0.5f * Game.instance.gameScale / mCamera.rect.width;
			var h = Game.standardHeight * 0.5f * Game.instance.gameScale / mCamera.rect.height;
			mMesh.vertices = new Vector3[] {
				new Vector3(-w, -h),
				new Vector3(-w,  h),
				new Vector3( w, -h),
				new Vector3( w,  h),
				};
			mMesh.uv = new Vector2[] {
				new Vector2(0, 0),
				new Vector2(0, 1),
				new Vector2(1, 0),
				new Vector2(1, 1),
			};
			mMesh.triangles = new int[] {
				0, 1, 3, 0, 3, 2,
			};
			mFilter = gameObject.AddComponent<MeshFilter>();
			mFilter.sharedMesh = mMesh;

			gameObject.layer = LayerMask.NameToLayer("gray");
			Game.instance.mainCamera.targetTexture = mTexture;
		}

		void OnEnable() {
			Game.instance.mainCamera.targetTexture = mTexture;
			Shader.SetGlobalVector("_ShadowParams", new Vector4(1, -1));
		}

		void OnDisable() {
			if (Game.instance.mainCamera != null) {
				Game.instance.mainCamera.targetTexture = null;
			}
				
			Shader.SetGlobalVector("_ShadowParams", new Vector4(0, 1));
		}

		void Update() {
			if (animSpeed > 0) {
				gray = Mathf.MoveTowards(gray, targetGray, Time.deltaTime * animSpeed);
			} else {
				gray = targetGray;
			}
			mMaterial.SetFloat("_Gray", gray);
			if (gray == 0 && targetGray == 0) {
				Destroy(gameObject);
			}
		}

		void OnDestroy() {
			RenderTexture.ReleaseTemporary(mTexture);
			instance = null;
		}
	}

}
