/*
 * Persists one string in the Revit document and reads it back through the StoragerBase Write and
 * Read helpers, under the fixed guid set in the constructor.
 */
using Autodesk.Revit.DB;

namespace R2GCommon
{
    public class GFloorStorager : StoragerBase
    {
        public GFloorStorager(Document doc)
            : base(doc)
        {
            guid = "55b682cd-81b6-4118-b6a9-f602178d7801";
        }
        public void WriteData(string data)
        {
            this.Write(data);
        }
        public string ReadData()
        {
            return this.Read<string>();
        }
    }
}
