/*
 * A serialized component that pairs key strings with entries of name and file-path string arrays.
 */
using UnityEngine;

public class MatAndTextureDatas :MonoBehaviour
{
	public string[]				m_dataKeys;
	public MatAndTextureData[]	m_datas;
}
	[System.Serializable]
	public class MatAndTextureData
	{
		public string[] m_name;
		public string[] m_filePath;
	}
