/*
 * Static string helpers for file paths: the name after the last slash, with backslashes normalised
 * first, and the extension cut at the last dot.
 */
using UnityEngine;

public class FileNameUtil :MonoBehaviour
{
	public static string GetFileNameFromPath(string path)
	{
		path = path.Replace("\\", "/");
		int index = path.LastIndexOf ("/");
		if ( index < path.Length){
			return path.Substring(index + 1);

		}
		Debug.LogError ("path is Error : " + path);
		return path;
	}
	public static string GetFileExtraName(string fileName){
		
		// The extension keeps its dot, so a.b.png gives .png, and a name with no dot makes
		// Substring throw.
		int index = fileName.LastIndexOf (".");
		return fileName.Substring (index);
	}
	//fileName : 0123456789.png ,extraName is ".png"
	public static bool IsExtraNameFile(string fileName,string extraName){
		return GetFileExtraName (fileName) == extraName;
	}
	//abc.png -> abc
	public static string RemoveFileExtraName(string fileName){
		int index = fileName.LastIndexOf(".");
		return fileName.Substring(0,index);
	}
}
