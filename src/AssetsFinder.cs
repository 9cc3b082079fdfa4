/*
 * Shows a runtime debug window that lists loaded objects of one chosen type and previews a texture
 * or sprite when it is clicked. OnGUI draws the preview first. It then draws type buttons that set
 * the shared filter, and then up to 100 matching objects. The Unload button runs Clear to free
 * assets.
 */
using UnityEngine;
using Spark;
using System.Collections;

public class AssetsFinder : MonoBehaviour
{
	Vector2 scrollPosition;
	/// <summary>
	/// Texture drawn at selectedRect with selectedTexCoords; it stays null until a texture or
	/// sprite button is clicked.
	/// </summary>
	Texture selected;
	Rect selectedRect;
	Rect selectedTexCoords;

	System.Type t = typeof(Texture);

	void Awake()
	{
		// Keeps the window alive across scene loads, including the one the Level button starts.
		DontDestroyOnLoad(gameObject);
	}

	IEnumerator Clear()
	{
		SparkViewManager.CloseAll(true);
		// Waiting a frame after closing views, and again between the two Lua collection calls,
		// spaces the steps out before Resources.UnloadUnusedAssets releases what is no longer
		// referenced.
		yield return new WaitForEndOfFrame();
		Spark.Lua.LuaVM.GetFunction("Profile.GC").call();
		yield return new WaitForEndOfFrame();
		Spark.Lua.LuaVM.GetFunction("Profile.GC").call();
		Resources.UnloadUnusedAssets();
	}

	void OnGUI()
	{
		if (selected != null)
		{
			GUI.DrawTextureWithTexCoords(selectedRect, selected, selectedTexCoords);
		}

		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Texture"))
		{
			t = typeof(Texture);
		}
		if(GUILayout.Button("Sprite"))
		{
			t = typeof(Sprite);
		}
		if(GUILayout.Button("Material"))
		{
			t = typeof(Material);
		}
		if(GUILayout.Button("GameObject"))
		{
			t = typeof(GameObject);
		}
		if(GUILayout.Button("Component"))
		{
			t = typeof(Component);
		}
		if (GUILayout.Button("Unload"))
		{
			StartCoroutine(Clear());
		}
		if (GUILayout.Button("Level"))
		{
			Application.LoadLevel("empty");
		}
		GUILayout.EndHorizontal();

		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		Object[] uis = Resources.FindObjectsOfTypeAll(t);
		// Caps the list at the first 100 objects found; a null result is treated as empty.
		int count = uis == null ? 0 : Mathf.Min(100, uis.Length);
		for (int i = 0; i < count; i++)
		{
			Object o = uis[i];
			string name = o.name + "(" + o.GetType().Name + ")";
			if (GUILayout.Button(name))
			{
				if (o is Texture)
				{
					selected = o as Texture;
					selectedRect = new Rect(0, 0, (o as Texture).width, (o as Texture).height);
					selectedTexCoords = Rect.MinMaxRect(0, 0, 1, 1);
				}
				else if(o is Sprite)
				{
					selected = (o as Sprite).texture;
					selectedRect = (o as Sprite).rect;
					selectedTexCoords = (o as Sprite).textureRect;
					selectedTexCoords.x /= selectedRect.width;
					selectedTexCoords.y /= selectedRect.height;
					selectedTexCoords.width /= selectedRect.width;
					selectedTexCoords.height /= selectedRect.height;
				}
			}
		}
		GUILayout.EndScrollView();
	}
}
