// Stand-in for Excel's COM interop (Microsoft.Office.Interop.Excel): the interfaces and members
// the add-in calls, as the embedded interop types declare them. Excel itself is created through
// COM, which this machine does not have, so nothing here implements them.
namespace Microsoft.Office.Interop.Excel
{
    public interface Application
    {
        Workbooks Workbooks { get; }

        bool Visible { get; set; }
    }

    public interface Workbooks
    {
        Workbook Add(object Template);
    }

    public interface Workbook
    {
        Sheets Worksheets { get; }

        void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage,
            object TextVisualLayout, object Local);
    }

    public interface Sheets
    {
        object this[object Index] { get; }
    }

    public interface Worksheet
    {
        string Name { get; set; }

        Range Cells { get; }

        /// <summary>The range between two cells: Range[cell1, cell2].</summary>
        Range Range { get; }
    }

    public interface Range
    {
        dynamic this[object RowIndex, object ColumnIndex] { get; set; }

        object ColumnWidth { get; set; }

        Interior Interior { get; }
    }

    public interface Interior
    {
        object Color { get; set; }
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1,
        xlShared = 2,
        xlExclusive = 3
    }
}
