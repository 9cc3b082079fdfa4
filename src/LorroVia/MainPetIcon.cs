using UnityEngine;
using SLua;
using Spine;

namespace LorroVia
{
	[CustomLuaClass]
	public class MainPetIcon : MonoBehaviour
	{
		public Bone bone;
		MeshRenderer		r;
		Transform			mTrans;
	    
	    // Use this for initialization
	    void Awake()
	    {
	        mTrans = transform;
			r = GetComponent<MeshRenderer>();
	    }

		public void SetAssetId(string assetId)
		{
			// The asset id gets ".png" appended. Reading renderer.material gives this renderer its
			// own material instance.
			r.material.mainTexture = Spark.Assets.Load<Texture>(assetId+".png", null);
		}

	    // Update is called once per frame
	    void Update()
	    {
	   
	    }
	}
}
