/*
 * Writes a CheckResultModel's Total list into a new Excel workbook through COM interop, saves it
 * to the given path and leaves Excel open and visible. ExportExcel starts Excel and writes a fixed
 * header row with CreateExcelHeader. It then reads the properties of the first result by
 * reflection and passes each value to WriteExcelContent, which formats the known properties and
 * rejects unknown ones. A ProgressBarForm is shown and stepped once for each result while the rows
 * are written. Any exception makes the export return false.
 */
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ModelCheck
{
    public class ExportExcelUtil
    {
        /// <summary>
        /// 将查询结果导出到excel文档中:标准格式
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="model">模型检查结果</param>
        static public bool ExportExcel(string path, CheckResultModel model)
        {
            List<CheckResult> models = model.Total;
            Microsoft.Office.Interop.Excel.Application m_objExcel = null;
            Workbook m_objBook = null;
            Worksheet m_objSheet = null;
            try
            {
                // Starts the COM server registered under this CLSID and casts it to the Excel
                // Application interface. The first sheet of the new workbook receives all output.
                m_objExcel = (Microsoft.Office.Interop.Excel.Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                m_objBook = m_objExcel.Workbooks.Add(Missing.Value);
                m_objSheet = (Microsoft.Office.Interop.Excel.Worksheet)m_objBook.Worksheets[1];
                
                //设置工作表名称  
                m_objSheet.Name = "模型检查结果";

                // An empty result list returns false before any header or row is written.
                if (models.Count == 0)
                {
                    return false;
                }

                CreateExcelHeader(m_objSheet);

                // The property list is taken once from the first element, so every row is read
                // with the same properties. Columns follow the order that GetProperties returns.
                List<PropertyInfo> properties = models[0].GetType().GetProperties().ToList();

                ProgressBarForm pc = new ProgressBarForm();

                // Step is called once per result, so Max equals the row count and the bar reaches
                // Max after the last row.
                pc.Max = models.Count;
                pc.Min = 0;

                pc.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                pc.Show();

                for (int i = 0; i < models.Count; i++)
                {
                    pc.Step();
                    // j counts only the properties that WriteExcelContent accepts, so rejected
                    // properties leave no empty column. For example, if the first accepted
                    // property is the third one read, it still lands in column 1.
                    int j = 0;
                    foreach (var property in properties)
                    {
                        string strName = property.Name;
                        object value = property.GetValue(models[i]);
                        // This range is used only to set the column width, so any cell in column j
                        // + 1 serves.
                        Range range = m_objSheet.Cells[i + 1, j + 1];
                        if (value == null)
                        {
                            // Null values become an empty string so that ToString and the
                            // formatting cases can still run on them.
                            value = "";
                        }
                        if (WriteExcelContent(strName, ref value, range))
                        {
                            // Row 1 holds the header, so result i is written to row i + 2.
                            m_objSheet.Cells[i + 2, j + 1] = value.ToString();
                            j++;
                        }
                    }
                }
                pc.Close();
                // The workbook is saved in shared access mode, and every other argument gets the
                // COM default marker Missing.Value.
                m_objBook.SaveAs(path,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, XlSaveAsAccessMode.xlShared,
                    Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);
                // Excel is left running and shown with the saved workbook instead of being closed.
                m_objExcel.Visible = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Fills A1:H1 with eight fixed column titles and a fill color. The titles are not derived
        /// from the properties being exported.
        /// </summary>
        static void CreateExcelHeader(Worksheet objsheet)
        {
            objsheet.Range[objsheet.Cells[1, 1], objsheet.Cells[1, 8]].Interior.Color = System.Drawing.Color.FromArgb(255, 204, 153).ToArgb();
            objsheet.Cells[1, 1] = "图元ID";
            objsheet.Cells[1, 2] = "检查项";
            objsheet.Cells[1, 3] = "相关图元ID";
            objsheet.Cells[1, 4] = "构件类型";
            objsheet.Cells[1, 5] = "描述";
            objsheet.Cells[1, 6] = "修复状态";
            objsheet.Cells[1, 7] = "是否忽略";
            objsheet.Cells[1, 8] = "是否完好";
        }
        /// <summary>
        /// Returns true when strName is one of the eight exported properties, possibly after
        /// rewriting value into display text and setting the column width. Returns false, meaning
        /// the property is not exported, when the name is unknown or when formatting throws.
        /// </summary>
        static bool WriteExcelContent(string strName, ref object value, Range range)
        {
            try
            {
                switch (strName)
                {
                    case "CurElement":
                        break;
                    case "Content":
                        range.ColumnWidth = 20;
                        break;
                    case "Relations":
                        range.ColumnWidth = 20;
                        // If value is not a List<int>, relations is null and the Count access
                        // throws. The catch turns that into false, so this property gets no
                        // column.
                        List<Int32> relations = value as List<Int32>;
                        // The leading apostrophe makes Excel keep the list as text. For example,
                        // [12, 34] becomes '12,34.
                        string relationText = "'";
                        if (relations.Count == 0)
                        {
                            value = "";
                            break;
                        }
                        foreach (var ele in relations)
                        {
                            relationText += ele + ",";
                        }
                        value = relationText.TrimEnd(new char[] { ',' });
                        break;
                    case "GLDType":
                        break;
                    case "Descript":
                        range.ColumnWidth = 45;
                        break;
                    case "State":
                        // Only the exact string "Auto" maps to 自动修复. Every other state, including
                        // an empty one, shows 手动修复.
                        value = value.ToString().Equals("Auto") ? "自动修复" : "手动修复";
                        break;
                    case "Ignore":
                        // A true value (a bool prints as "True") shows as 是; any other shows as 否.
                        value = value.ToString().Equals("TRUE", StringComparison.OrdinalIgnoreCase) ? "是" : "否";
                        break;
                    case "Perfect":
                        // Uses the same rule as Ignore: a case-insensitive "TRUE" gives 是, and
                        // anything else gives 否.
                        value = value.ToString().Equals("TRUE", StringComparison.OrdinalIgnoreCase) ? "是" : "否";
                        break;
                    default:
                        return false;
                }

            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
