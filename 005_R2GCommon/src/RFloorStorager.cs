/*
 * Same pattern as GFloorStorager: one string written to and read from the Revit document via
 * StoragerBase, under its own guid set in the constructor.
 */
using Autodesk.Revit.DB;

namespace R2GCommon
{
    public class RFloorStorager : StoragerBase
    {
        public RFloorStorager(Document doc)
            : base(doc)
        {
            guid = "e4f99c6a-ba72-44fa-a995-2130ad1d0118";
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
