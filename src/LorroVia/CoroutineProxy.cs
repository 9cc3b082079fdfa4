/*
 * Posts a string to a URL as an HTTP POST body in a coroutine, then destroys its own GameObject
 * once the request completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine;
using UnityEngine.UI;
using DG.Tweening;

namespace LorroVia
{
	public class CoroutineProxy : MonoBehaviour
	{
		public void Send (string data, string url) {
			StartCoroutine(PostDataToWebShitServer(data, url));
		}

		IEnumerator PostDataToWebShitServer(string data,string  url) {
			byte[] postData = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(data);
			WWW www = new WWW(url, postData);
			yield return www;
			// The whole GameObject is destroyed, so any other upload started on it is stopped too.
			Destroy(this.gameObject);
		}
	}
}
