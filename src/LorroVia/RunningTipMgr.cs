/*
 * Drives a set of floating tips. AddElems parses a string like "1,Hello;3,Bye" into one tip per
 * semicolon part and adds one every 0.3 seconds through a coroutine on Main.instance. Update
 * advances each tip and moves finished ones to a second list, whose transforms clearAll destroys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic ;
using SLua;

namespace LorroVia
{

	[CustomLuaClass]
	public class RunningTipMgr : MonoBehaviour {

		private List<RunningTips> mElemstrList = new List<RunningTips>();
		private List<RunningTips> mclearElemstrList = new List<RunningTips>();
		private void Awake () {
		}

		private void Update()
		{
			foreach(RunningTips tips in mElemstrList)
			{
				tips.Update();
			}
			// Removal is a separate backward pass because a list cannot change inside foreach, and
			// going backward keeps the indices valid.
			for(int i = mElemstrList.Count-1;i>=0;i--)
			{
				if(mElemstrList[i].End)
				{
					mclearElemstrList.Add(mElemstrList[i]);
					mElemstrList.Remove(mElemstrList[i]);
				}
			}
		}
		public void clearAll()
		{
			foreach(RunningTips tips in mclearElemstrList)
			{
				if(tips.mTrans != null)
					GameObject.Destroy(tips.mTrans.gameObject);
			}
			mclearElemstrList.Clear();
		}

		private IEnumerator AddElemItem( string[] strarr ,GameObject owner)
		{
			foreach (string item in strarr) {
				string[] arr = item.Split(',');
				RunningTips elem = new RunningTips(this, int.Parse(arr[0]), arr[1], owner);
				mElemstrList.Add(elem);
				yield return new WaitForSeconds(0.3f);
			}

		}

		public void AddElems(string str,GameObject owner)
		{
			string[] strarr = str.Split(';');
			Main.instance.StartCoroutine( AddElemItem( strarr, owner ) );
		}
		public void AddElem(int type,float value,GameObject owner)
		{
		}

		private void OnDestroy()
		{
			mElemstrList.Clear();
		}

	}
}
