/*
 * Lazily builds one holder GameObject carrying this component and routes Instantiate through it,
 * so static callers, including Lua via SLua, can clone objects.
 */
using UnityEngine;
[SLua.CustomLuaClass]
public class GameObjectControl :MonoBehaviour
{
    private static GameObjectControl instance;

    public static GameObjectControl GetInstance()
    {
        if (instance == null)
        {
            GameObject gg = new GameObject();
            instance = (GameObjectControl)gg.AddComponent<GameObjectControl>();
            gg.name = "GameObjectControl";
            // The new holder is handed to DonotDesotyObjs, and later calls reuse the cached
            // instance.
            DonotDesotyObjs.GetInstance().AddObj(gg);
        }
        return instance;
    }
    public static GameObject Instant(Object obj)
    {
        return GetInstance().CreateGameObj(obj);
    }
    public static GameObject Instant(Object obj, Vector3 p, Quaternion q)
    {
        return GetInstance().CreateGameObj(obj, p, q);
    }

    GameObject CreateGameObj(Object o)
    {
        // The as cast yields null when the clone isn't a GameObject, such as a cloned component.
        GameObject worldObject = Instantiate(o) as GameObject;
        return worldObject;
    }
    GameObject CreateGameObj(Object o,Vector3 p,Quaternion q)
    {
        GameObject worldObject = Instantiate(o,p,q) as GameObject;
        return worldObject;
    }
}
