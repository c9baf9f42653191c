/*
 * Stores and reads one string in the document's extensible storage through StoragerBase, under its
 * own schema GUID set in the constructor.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace R2GCommon
{
    /// <summary>
    /// 楼层信息的存储类
    /// </summary>
    public class FloorSetInfoStorge : StoragerBase 
    {
        public FloorSetInfoStorge(Document doc)
            : base(doc)
        {
            guid = "7f3dcd08-74bc-4018-b140-2254974865dd";
        }

        public void WriteData(string data)
        {
            Write(data);
        }

        public string ReadData()
        {
            return Read<string>();
        }
    }         
}
