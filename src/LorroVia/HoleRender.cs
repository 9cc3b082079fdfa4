/*
 * Switches the EntityRender on the same object to a mask shader at start, gives every one of its
 * materials maskTex and maskParams, and calls RemoveShader on destroy.
 */
using UnityEngine;

namespace LorroVia {
	public class HoleRender : MonoBehaviour {
		public Texture2D maskTex;
		public Vector4  maskParams;
		EntityRender r;
		// Use this for initialization
		void Start () {
			r = GetComponent<EntityRender>();
			r.SetShader(Spark.Assets.Load<Shader>("Mask Alpha Blended.shader"));
			foreach (var item in r.materials) {
				foreach (var mat in item.Value) {
					mat.SetTexture("_MaskTex", maskTex);
					mat.SetVector("_MaskParams", maskParams);
				}
			}
		}

		void OnDestroy() {
			if (r != null) {
				r.RemoveShader();
			}
		}
	}
}
