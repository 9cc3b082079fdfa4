/*
 * Writes text into files under the project's data folder, and converts every asset loaded from the
 * Resources Xml folder into one JSON array file, with FileWriteString exposed to Lua.
 */
using System;
using UnityEngine;
using System.Collections;

using SLua;

namespace LorroVia {
    [CustomLuaClass]
    public class ExportTool {
        /// <summary>
        /// classPath is taken relative to Assets/SparkAssets/Welsatro and may include subfolders.
        /// </summary>
        public static void FileWriteString(string classPath, string content) {
            Debug.Log("FileWriteString class:" + classPath);
            // classPath is appended as given, so it needs no leading slash and may name
            // subfolders.
            Spark.FileUtil.WriteString(Application.dataPath + "/SparkAssets/Welsatro/" + classPath, content);
        }

        /// <summary>
        /// Keeps this editor-style export out of the Lua bindings.
        /// </summary>
        [DoNotToLua]
        public static void ExportXmlToJson() {
            UnityEngine.Object[] xmls = Resources.LoadAll("Xml/");
            ArrayList jsonData = new ArrayList();
            for (int i = 0; i < xmls.Length; ++i) {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(xmls[i].ToString());
                // Only the "root" element of each document is converted.
                var assdata = XMLDataLoader.XmlToHashtable(doc.SelectSingleNode("root"));
                jsonData.Add(assdata);
            }
            // All documents land in one array, in the order LoadAll returned them.
            Spark.FileUtil.WriteString(Application.dataPath + "/Resources/jsonData.json", Spark.JSON.Stringify(jsonData));
            Debug.Log("json export");
        }
    }
}
