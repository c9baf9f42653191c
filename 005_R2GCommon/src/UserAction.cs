/*
 * Sends usage events to the GUX client library as JSON. If initProductInfo has run,
 * m_strAppVersion holds a JSON text with the app name plus a product suffix and the product
 * version; otherwise it holds the plain 4.1.0. sendMsg passes that text to InitLog for every
 * action it logs, so initProductInfo must run before sendMsg for the product details to be
 * included.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using GldRevitAPI.StdUtil;

namespace R2GCommon
{
    public class UserAction
    {
        static string m_strAppName = "BIMInterface";
        /// <summary>
        /// Not readonly, because initProductInfo replaces this value with serialized JSON.
        /// </summary>
        static string m_strAppVersion = "4.1.0";

        /**@brief 初始化产品数据

         *
         *
         *@param [in]  productName  产品名称
         *
         *@param [in]  productVersion  产品版本
         *
         *@return 无

         */
        public static void initProductInfo(string productName, string productVersion)
        {

            Dictionary<string, string> version = new Dictionary<string, string>();
            // For a productName of X, subapp_name becomes BIMInterface_X, and the serializer
            // yields {"subapp_name":"BIMInterface_X","version":"<productVersion>"}.
            version["subapp_name"] = m_strAppName + "_" + productName;
            version["version"] = productVersion;

            var serizalizer = new JavaScriptSerializer();
            m_strAppVersion = serizalizer.Serialize(version);
        }

        /**@brief 给操作统计网站发送时数据

         *
         *
         *@param [in]  strAction  Action类型，如：UpGDL,UpWWHouse,CheckAll

         *@param [in]  jsonObj  数据格式如：{"shapenum":"60"}

         *
         *@return 无

         */
        public static void sendMsg(string strAction, object jsonObj)
        {
            var serizalizer = new JavaScriptSerializer();
            // jsonObj can be any object the serializer accepts, such as an anonymous object or a
            // dictionary; it is turned into a JSON string before LogAction receives it.
            string strJson = serizalizer.Serialize(jsonObj);

            GUXClientLib.GuxLogBaseClass guxLog = new GUXClientLib.GuxLogBaseClass();
            GUXClientLib.GUXClientClass guxClient = new GUXClientLib.GUXClientClass();
            
            guxLog.InitLog(m_strAppName, m_strAppVersion);
            // Log is called once after InitLog and again after LogAction, so the client receives
            // the log object in both states.
            guxClient.Log(guxLog);
            guxLog.LogAction(strAction, strJson);
            guxClient.Log(guxLog);

        }
    }
}
