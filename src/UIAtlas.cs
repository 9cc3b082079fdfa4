/*
 * Keeps a name-to-sprite dictionary that Unity can persist: before serialization it is flattened
 * into parallel key and value lists, and after deserialization it is rebuilt from them.
 */
using Spark;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour, ISerializationCallbackReceiver
{
	public Dictionary<string, Sprite> spriteDic = new Dictionary<string, Sprite>();

	[SerializeField]
	[HideInInspector]
	private List<Sprite> values = new List<Sprite>();
	[SerializeField]
	[HideInInspector]
	private List<string> keys = new List<string>();

	[SerializeField]
	[HideInInspector]
	private string _spriteName = String.Empty;

    public string defaultSpriteName
    {
        get
        {
            // Falls back to the first stored sprite's name, which requires values to hold at least
            // one entry.
            if (String.IsNullOrEmpty(_spriteName))
            {
                _spriteName = values[0].name;
            }
            return _spriteName;
        }
        set
        {
            _spriteName = value;
        }
    }

	public void OnBeforeSerialize()
	{
		keys.Clear();
		values.Clear();

		foreach (KeyValuePair<string, Sprite> it in spriteDic)
		{
			keys.Add(it.Key);
			values.Add(it.Value);
		}
	}

	public void OnAfterDeserialize()
	{
		spriteDic.Clear();

		// Mismatched list counts throw rather than rebuild a partial map; a duplicate key also
		// throws from Dictionary.Add.
		if (keys.Count != values.Count)
			throw new System.Exception(String.Format("there are {0} keys and {1} values after deserialization. Make sure that both key and value types are serializable.", keys.Count, values.Count));

		for (int i = 0; i < keys.Count; i++)
		{
			spriteDic.Add(keys[i], values[i]);
		}
	}
}
