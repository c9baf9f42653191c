/*
 * Maps a GFCType to a model writer; the XML case and the default branch, which covers GFC2, both
 * return a GFCXmlWriter.
 */
namespace RevitExport.GARTADOR
{
    public enum GFCType
    {
        GFC2 = 0,
        XML = 1
    }
    public  class WriterFactory
    {
        public static IModelWriter CreateWriter(GFCType type)
        {
            switch (type)
            {
                case GFCType.XML:
                    return new GFCXmlWriter();
                default:
                    return new GFCXmlWriter();
            }
        }
    }
}
