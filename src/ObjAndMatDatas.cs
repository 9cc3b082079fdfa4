/*
 * A serialized component that pairs key strings with entries that each hold a list of file paths.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjAndMatDatas :MonoBehaviour {
	public string[]				m_dataKeys;
	public ObjAndMatData[]		m_datas;
}

[System.Serializable]
public class ObjAndMatData
{
	public List<string> m_filePath;

}
