/*
 * MonoBehaviour marked for SLua binding that registers itself as the static instance on Awake. Its
 * session and token methods have empty bodies, and the only logic reports whether the session flag
 * is set.
 */
namespace LorroVia
{
	using SLua;
    using UnityEngine;

	[CustomLuaClass]
    public class Hatch : MonoBehaviour
    {
        /// <summary>
        /// Holds the last Hatch to run Awake; null before any has.
        /// </summary>
        public static Hatch instance = null;

        private static bool m_identity_session_ready_to_use = false;
        private bool m_sessionInitalised = false;
        private bool m_sessionInitalisationInProgress = false;

        private string m_PlayerInfoString = string.Empty;
        private string m_status = string.Empty;

        private void Awake()
        {
            instance = this;
        }


        void Init()
        {
        }

        public void StartSession()
        {
        }

        public void SetToken(bool firstTime=false)
        {
        }

        /// <summary>
        /// Returns m_sessionInitalised unchanged.
        /// </summary>
        private bool checkSessionInitialisation()
        {

            //如果sdk初始化成功
            if (m_sessionInitalised == true)
            {
                return true;
            }
            return false;
        }

        private void OpenSession()
        {
        }

        private void Update()
        {
        }


        public void Log(string debugInfo)
        {
        }
    }
}
