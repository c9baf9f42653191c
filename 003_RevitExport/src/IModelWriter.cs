/*
 * Contract for writers that open an output file, write entities, and close.
 */
using ZenbeZa.GModel;

namespace RevitExport
{
    public interface IModelWriter
    {
        bool Open(string sFileName, string sFileSchema, string sProductCode, bool bIsBinary);
        void Close();

        int WriteEntity(GEntity entity);
    }
}
