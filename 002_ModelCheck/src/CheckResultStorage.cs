/*
 * Saves a CheckResultModel into the Revit document and restores it, as one JSON string. The string
 * holds the full and the ignored result lists under the keys "Total" and "IgnoreResults".
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using Autodesk.Revit.DB;
using R2GCommon;

namespace ModelCheck
{
    /// <summary>
    /// 检查结果在文档中的存储：全部结果和忽略的结果，以产品的存储ID区分
    /// </summary>
    public class CheckResultStorage : StoragerBase
    {
        public CheckResultStorage(Document doc, string uniqueId)
            : base(doc)
        {
            guid = uniqueId;
        }

        public void Write(CheckResultModel model)
        {
            var data = new Dictionary<string, List<CheckResult>> { { "Total", model.Total }, { "IgnoreResults", model.IgnoreResults.ToList() } };
            Write(new JavaScriptSerializer().Serialize(data));
        }

        public void Read(CheckResultModel model)
        {
            string json = Read<string>();
            if (json == null)
            {
                return;
            }
            var data = new JavaScriptSerializer().Deserialize<Dictionary<string, List<CheckResult>>>(json);
            // Loaded results are added to whatever the model already holds. Full results go
            // through AddResult, so duplicates are dropped; ignored results are appended without a
            // check. A missing key throws KeyNotFoundException.
            data["Total"].ForEach(model.AddResult);
            data["IgnoreResults"].ForEach(model.IgnoreResults.Add);
            model.BuildModel();
        }
    }
}
