/*
 * Wraps Unity's Android Java bridge so game code can call the current activity and a Java helper
 * class without handling AndroidJavaObject directly. Every call goes through null-guarded helpers
 * that do nothing, or return default, when the target object is null. The string-only overloads
 * target the activity, and the named wrappers call static methods on the helper class. The static
 * constructor also sends unhandled exceptions and error-level Unity log entries to the helper's
 * LogHandledException, installing these hooks once when the type is first used.
 */
using UnityEngine;

namespace Spark
{
    namespace External
    {
        public static class SparkSDKUtil
        {
            /// <summary>
            /// Its static methods back the package, path, clipboard, notification and
            /// exception-logging wrappers below.
            /// </summary>
            private static AndroidJavaClass m_SparkToolsPlugin = new AndroidJavaClass("com.seltenor.spark.SparkTools");

            private static AndroidJavaClass m_AndroidJavaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            /// <summary>
            /// The current Unity activity, read once from UnityPlayer.currentActivity; the
            /// string-only overloads act on it and do nothing while it is null.
            /// </summary>
            private static AndroidJavaObject m_AndroidJavaObject = null;

            static SparkSDKUtil()
            {
                if(m_AndroidJavaClass != null)
                {
                    m_AndroidJavaObject = m_AndroidJavaClass.GetStatic<AndroidJavaObject>("currentActivity");
                }

                // Only exceptions whose runtime type is exactly System.Exception are forwarded;
                // subclasses fail the GetType comparison and are not logged here.
                System.AppDomain.CurrentDomain.UnhandledException += (object sender, System.UnhandledExceptionEventArgs args) =>
                {
                    if(args != null && args.ExceptionObject != null && args.ExceptionObject.GetType() == typeof(System.Exception))
                    {
                        LogHandledException((System.Exception)args.ExceptionObject);
                    }
                };

                // Assert and Exception entries are reported with the log text as both name and
                // message and Unity's stack string as the stack; other log types are ignored.
                Application.RegisterLogCallback((name, stack, type) => {
                    switch(type)
                    {
                        case LogType.Assert:
                        case LogType.Exception:{
                            LogHandledException(name, name, stack);
                        }
                        break;    
                    }
                });
            }

            /// <summary>
            /// When plugin is null nothing is invoked. The generic overloads then return
            /// default(RetType) or default(FieldType), such as null for a string, so a missing
            /// object looks the same as a null result.
            /// </summary>
            public static void Call(AndroidJavaObject plugin, string methodName, params object[] args)
            {
                if(plugin != null)
                {
                    plugin.Call(methodName, args);
                }
            }

            public static RetType Call<RetType>(AndroidJavaObject plugin, string methodName, params object[] args)
            {
                if(plugin != null)
                {
                    return plugin.Call<RetType>(methodName, args);
                }

                return default(RetType);
            }

            public static void CallStatic(AndroidJavaObject plugin, string methodName, params object[] args)
            {
                if(plugin != null)
                {
                    plugin.CallStatic(methodName, args);
                }
            }

            public static RetType CallStatic<RetType>(AndroidJavaObject plugin, string methodName, params object[] args)
            {
                if(plugin != null)
                {
                    return plugin.CallStatic<RetType>(methodName, args);
                }

                return default(RetType);
            }

            public static FieldType Get<FieldType>(AndroidJavaObject plugin, string fieldName)
            {
                if(plugin != null)
                {
                    return plugin.Get<FieldType>(fieldName);
                }

                return default(FieldType);
            }

            public static FieldType GetStatic<FieldType>(AndroidJavaObject plugin, string fieldName)
            {
                if(plugin != null)
                {
                    return plugin.GetStatic <FieldType>(fieldName);
                }

                return default(FieldType);
            }

            public static void Set<FieldType>(AndroidJavaObject plugin, string fieldName, FieldType val)
            {
                if(plugin != null)
                {
                    plugin.Set<FieldType>(fieldName, val);
                }
            }

            public static void SetStatic<FieldType>(AndroidJavaObject plugin, string fieldName, FieldType val)
            {
                if(plugin != null)
                {
                    plugin.SetStatic<FieldType>(fieldName, val);
                }
            }

            /// <summary>
            /// These overloads run the same operations on the current activity through the
            /// plugin-taking versions above.
            /// </summary>
            public static void Call(string methodName, params object[] args)
            {
                SparkSDKUtil.Call(m_AndroidJavaObject, methodName, args);
            }

            public static RetType Call<RetType>(string methodName, params object[] args)
            {
                return SparkSDKUtil.Call<RetType>(m_AndroidJavaObject, methodName, args);
            }

            public static void CallStatic(string methodName, params object[] args)
            {
                SparkSDKUtil.CallStatic(m_AndroidJavaObject, methodName, args);
            }

            public static RetType CallStatic<RetType>(string methodName, params object[] args)
            {
                return SparkSDKUtil.CallStatic<RetType>(m_AndroidJavaObject, methodName, args);
            }

            public static FieldType Get<FieldType>(string fieldName)
            {
                return SparkSDKUtil.Get<FieldType>(m_AndroidJavaObject, fieldName);

            }

            public static FieldType GetStatic<FieldType>(string fieldName)
            {
                return SparkSDKUtil.GetStatic<FieldType>(m_AndroidJavaObject, fieldName);
            }

            public static void Set<FieldType>(string fieldName, FieldType val)
            {
                SparkSDKUtil.Set<FieldType>(m_AndroidJavaObject, fieldName, val);
            }

            public static void SetStatic<FieldType>(string fieldName, FieldType val)
            {
                SparkSDKUtil.SetStatic<FieldType>(m_AndroidJavaObject, fieldName, val);
            }

            /// <summary>
            /// Marks the method as callable from native code with the given delegate signature. It
            /// returns the string from the helper's static method of the same name, or null when
            /// the helper object is null.
            /// </summary>
            [MonoPInvokeCallback(typeof(System.Func<string>))]
            public static string GetPackageName()
            {
                return SparkSDKUtil.CallStatic<string>(m_SparkToolsPlugin, "GetPackageName");
            }

            [MonoPInvokeCallback(typeof(System.Func<string>))]
            public static string GetPackageVersion()
            {
                return SparkSDKUtil.CallStatic<string>(m_SparkToolsPlugin, "GetPackageVersion");
            }

            [MonoPInvokeCallback(typeof(System.Func<string>))]
            public static string GetPackagePath()
            {
                return SparkSDKUtil.CallStatic<string>(m_SparkToolsPlugin, "GetPackagePath");
            }

            [MonoPInvokeCallback(typeof(System.Func<string>))]
            public static string GetPackageSignature()
            {
                return SparkSDKUtil.CallStatic<string>(m_SparkToolsPlugin, "GetPackageSignature");
            }

            [MonoPInvokeCallback(typeof(System.Func<string, string>))]
            public static string GetPackageMetaData(string name)
            {
                return SparkSDKUtil.CallStatic<string>(m_SparkToolsPlugin, "GetPackageMetaData", name);
            }

            [MonoPInvokeCallback(typeof(System.Func<string>))]
            public static string GetPersistentDataPath()
            {
                return SparkSDKUtil.CallStatic<string>(m_SparkToolsPlugin, "GetPersistentDataPath");
            }

            [MonoPInvokeCallback(typeof(System.Func<string>))]
            public static string GetInternalDataPath()
            {
                return SparkSDKUtil.CallStatic<string>(m_SparkToolsPlugin, "GetInternalDataPath");
            }

            [MonoPInvokeCallback(typeof(System.Action))]
            public static void SetClipboardData(string data)
            {
                SparkSDKUtil.CallStatic(m_SparkToolsPlugin, "SetClipboardData", data);
            }

            /// <summary>
            /// The notification is posted only when Lua's Profile.AndroidSendNotification returns a
            /// non-null value that converts to a nonzero int. A null result or zero skips it, and
            /// deltaSeconds and intervalSeconds pass through unchanged.
            /// </summary>
            public static void AddLocalNotification(int type, string content, long deltaSeconds, long intervalSeconds = 0L)
            {
                var result = Lua.LuaVM.GetFunction("Profile.AndroidSendNotification").call();
                if(result != null)
                {
                    if(System.Convert.ToInt32(result) != 0)
                    {
                        SparkSDKUtil.CallStatic(m_SparkToolsPlugin, "AddLocalNotification", type, content, deltaSeconds, intervalSeconds);
                    }
                }
            }

            public static void RemoveLocalNotification(int type)
            {
                SparkSDKUtil.CallStatic(m_SparkToolsPlugin, "RemoveLocalNotification", type);
            }

            /// <summary>
            /// Splits the exception into its full type name, its message and the combined stack
            /// text from GetStackTrace.
            /// </summary>
            public static void LogHandledException(System.Exception e)
            {
                SparkSDKUtil.LogHandledException(e.GetType().FullName, e.Message, GetStackTrace(e));
            }

            public static void LogHandledException(string name, string msg, string stack)
            {
                SparkSDKUtil.CallStatic(m_SparkToolsPlugin, "LogHandledException", name, msg, stack);
            }

            /// <summary>
            /// The text is built innermost first, with each inner exception's "Type : message" line
            /// and stack added in front. For example, outer A wrapping B gives B's header and
            /// stack, then A's, separated by CRLF. The es list ends the walk if an inner exception
            /// repeats.
            /// </summary>
            private static string GetStackTrace(System.Exception e)
            {
                string stackTrace = e.StackTrace;
                var es = new System.Collections.Generic.List<System.Exception>();
                es.Add(e);
                if(stackTrace != null)
                {
                    stackTrace = e.GetType().FullName + " : " + e.Message + "\r\n" + stackTrace;
                    var inner = e.InnerException;
                    while(inner != null && es.IndexOf(inner) < 0)
                    {
                        es.Add(inner);
                        stackTrace = inner.GetType().FullName + " : " + inner.Message + "\r\n" + inner.StackTrace + "\r\n" + stackTrace;
                        inner = inner.InnerException;
                    }
                }
                else
                {
                    // An exception with no stack trace, such as one never thrown, yields an empty
                    // string, and its inner exceptions are not visited.
                    stackTrace = string.Empty;
                }

                return stackTrace;
            }
        }
    }
}
