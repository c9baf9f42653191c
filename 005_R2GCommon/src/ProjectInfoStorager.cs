/*
 * Writes a string-to-string dictionary of project information into the Revit document and reads it
 * back through StoragerBase, under a fixed guid different from those of both floor storagers.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace R2GCommon
{
    public class ProjectInfoStorager : StoragerBase
    {
        public ProjectInfoStorager(Document doc)
            : base(doc)
        {
            guid = "55b685cd-81b6-4118-b8a9-f602178d7801";
        }
        public void WriteData(IDictionary<string, string> data)
        {
            this.Write<IDictionary<string, string>, string, string>(data);
        }
        public IDictionary<string, string> ReadData()
        {
            return this.Read<IDictionary<string, string>>();
        }
    }
}
