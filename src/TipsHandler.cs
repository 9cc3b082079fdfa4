using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SLua;
using Spark;

[CustomLuaClass]
public class TipsHandler : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Returns the existing handler on the target, or adds one, so a GameObject never gets two.
    /// </summary>
    public static TipsHandler CreateTipHander(GameObject target)
    {
        TipsHandler temp = target.GetComponent<TipsHandler>();
        if (temp == null)
        {
            temp = target.AddComponent<TipsHandler>();
        }
        return temp;
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // A click shows the type and data set by SetItemDes, or a fixed text tip when none was set.
        if (data == null)
            TipsManager.ShowTips(CommonTipsType.Text, "is", gameObject);
        else
            TipsManager.ShowTips(type, data, gameObject);
    }

    public CommonTipsType type;
    public object data;
    public void SetItemDes(string s)
    {
        data = s;
        type = CommonTipsType.Text;
    }
}
