using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace LorroVia
{
	/// <summary>
	/// Plays a story dialog line by line on the dialog panel: the speaker's picture shows on their
	/// side, the panel's Text children take the name and the text, and a line moves on after its
	/// seconds or at a tap.
	/// After the last line the panel closes and the callback runs.
	/// </summary>
	public class GameDialogUI : MonoBehaviour
	{
		private GameDialogData[] datas = new GameDialogData[0];
		public int index;

		public void Setdata(GameDialogData[] datas)
		{
			this.datas = datas ?? new GameDialogData[0];
		}

		public void OpenUI(VoidDelegate callBack)
		{
			gameObject.SetActive(true);
			StartCoroutine(Play(callBack));
		}

		private IEnumerator Play(VoidDelegate callBack)
		{
			for (index = 0; index < datas.Length; index++)
			{
				GameDialogData data = datas[index];
				if (data == null)
				{
					continue;
				}
				Show(data);
				float end = Time.time + data.delayClose;
				yield return null;
				while (Time.time < end && !Input.GetMouseButtonDown(0))
				{
					yield return null;
				}
			}
			Destroy(gameObject);
			if (callBack != null)
			{
				callBack();
			}
		}

		private void Show(GameDialogData data)
		{
			// The panel's pictures stand left (0) and right (1); the speaker's side shows theirs.
			List<Image> pictures = new List<Image>(GetComponentsInChildren<Image>(true));
			pictures.RemoveAll(image => image.gameObject == gameObject);
			for (int i = 0; i < pictures.Count; i++)
			{
				pictures[i].gameObject.SetActive(i == data.side);
				if (i == data.side)
				{
					pictures[i].sprite = Spark.Assets.Load<Sprite>(data.picAsset);
				}
			}
			Text[] texts = GetComponentsInChildren<Text>();
			if (texts.Length > 0)
			{
				texts[0].text = data.name;
			}
			if (texts.Length > 1)
			{
				texts[1].text = data.text;
			}
		}
	}
}
