/*
 * Keeps one persistent GameControl that records the current game state, maps it to a scene name
 * and loads either that scene or an intermediate "loading" scene, which reads LoadSceneName back.
 * GetInstance creates the object on demand, and both it and Awake register the object with
 * DonotDesotyObjs.
 */
using UnityEngine;
using Spark;

public class GameControl : MonoBehaviour {
    static GameControl s_instance;
    private string mLoadSceneName;

    public enum STATE{
        LOGIN,
        MAIN_MENU,
        BATTLE,
    }
    private STATE m_state;

    /// <summary>
    /// Builds the instance lazily; AddComponent runs Awake at once, and Awake also assigns
    /// s_instance.
    /// </summary>
    public static GameControl GetInstance() {
        if(s_instance == null) {
            GameObject obj = new GameObject();
            s_instance = obj.AddComponent<GameControl>() as GameControl;
            obj.name = "GameControl";


            DonotDesotyObjs.GetInstance().AddObj(obj);
        }

        return s_instance;
    }

    public string LoadSceneName {
        get {
            return mLoadSceneName;
        }
    }

    /// <summary>
    /// Acts only when the state changes. m_state starts as LOGIN, the enum's first value, so a
    /// first call with LOGIN loads nothing. mLoadSceneName is set before any load so that the
    /// loading scene can read it.
    /// </summary>
    public void SetState(STATE state, bool isUseLoading = true, bool useAsync = false) {
        if(m_state != state) {
            m_state = state;
            switch(m_state) {
                case STATE.LOGIN:
                {
                    mLoadSceneName = "login";
                    break;
                }
                case STATE.MAIN_MENU:
                {
                    mLoadSceneName = "main";
                    break;
                }
                case STATE.BATTLE:
                {
                    mLoadSceneName = "battle";
                    break;
                }
            }

            if(isUseLoading) {
                if(useAsync)
                    Application.LoadLevelAsync("loading");
                else
                    Application.LoadLevel("loading");
            } else {
                if(useAsync)
                    Application.LoadLevelAsync(mLoadSceneName);
                else
                    Application.LoadLevel(mLoadSceneName);
            }
        }
    }

    public STATE GetState() {
        return m_state;
    }

    public void ExitGame() {
        Debug.Log("exit game");
    }

    /// <summary>
    /// Hands teardown to DonotDesotyObjs.DestorySelf and returns timeScale to normal speed.
    /// </summary>
    public void ClearData() {
        DonotDesotyObjs.GetInstance().DestorySelf();

        Time.timeScale = 1.0f;
    }

    void Awake() {
        s_instance = this;        

        DonotDesotyObjs.GetInstance().AddObj(this.gameObject);
        ConfigData();
    }

	void Start () {
	}

    void ConfigData() {
    }

    void OnApplicationQuit() {
    }
}
