using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RevitGeometryUtil;

namespace RevitExport.GARTADOR
{
    partial class ColumnExporter
    {
        /// <summary>
        /// 纵筋的最大半径（英尺），约50毫米
        /// </summary>
        const double VertBarMaxRadius = 50 / MathUtil.FT2MM;

        /// <summary>
        /// 识别截面详图中的钢筋：小的圆或圆弧是纵筋，取其圆心；其余的线按绘制顺序首尾相连成箍筋
        /// </summary>
        private void RecognizeBar(List<CurveElement> curves, ref List<LinkDetailCurve> hoopBarCurList, ref List<XYZ> vertBarPtList)
        {
            XYZComparer comparer = new XYZComparer();
            foreach (CurveElement curve in curves.OrderBy(c => c.Id.IntegerValue))
            {
                Arc arc = curve.GeometryCurve as Arc;
                if (arc != null && arc.Radius <= VertBarMaxRadius)
                {
                    if (!vertBarPtList.Contains(arc.Center, comparer))
                    {
                        vertBarPtList.Add(arc.Center);
                    }
                    continue;
                }
                DetailCurve detailCurve = curve as DetailCurve;
                if (detailCurve == null)
                {
                    continue;
                }
                LinkDetailCurve link = hoopBarCurList.FirstOrDefault(l => l.IsCanLink(detailCurve));
                if (link == null)
                {
                    link = new LinkDetailCurve();
                    hoopBarCurList.Add(link);
                }
                link.Add(detailCurve);
            }
        }
    }
}
