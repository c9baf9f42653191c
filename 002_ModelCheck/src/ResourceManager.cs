/*
 * Holds two process-wide CheckResultModel instances. Each is created on its first request, and
 * every later call returns that same object.
 */
namespace ModelCheck
{
    public class ResourceManager
    {
        #region
        private static CheckResultModel mcModel;
        public static CheckResultModel MCModel()
        {
            if (mcModel == null)
            {
                mcModel = new CheckResultModel();
            }
            return mcModel;
        }
        /// <summary>
        /// exportModel is kept apart from mcModel, so the two accessors never return the same
        /// object.
        /// </summary>
        private static CheckResultModel exportModel;
        public static CheckResultModel ExportModel()
        {
            if (exportModel == null)
            {
                exportModel = new CheckResultModel();
            }
            return exportModel;
        }
        #endregion
    }

}
