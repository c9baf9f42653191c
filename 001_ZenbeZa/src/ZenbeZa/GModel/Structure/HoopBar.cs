/*
 * Stirrup rebar that lists the IDs of the longitudinal bars it encloses, or holds a radius for a
 * circular stirrup.
 */
using System.Collections.Generic;

namespace ZenbeZa.GModel.Structure
{
    /// <summary>
    /// 箍筋：所围纵筋的ID（四角箍筋首尾相接为5个），圆形箍筋为半径（毫米）
    /// </summary>
    public class HoopBar : GRebar
    {
        public HoopBar()
            : base()
        {
            Pts = new IdList();
            // MinValue marks the radius as unset for non-circular stirrups.
            Radius = int.MinValue;
        }

        [G(ExportType.Attribute)]
        public IdList Pts { get; private set; }

        [G(ExportType.Attribute)]
        public int Radius { get; set; }
    }

    /// <summary>
    /// 纵筋ID列表，导出为以逗号分隔的ID
    /// </summary>
    public class IdList : List<int>
    {
        public override string ToString()
        {
            // IDs 1,2,3,4,1 become "1,2,3,4,1", and an empty list gives an empty string.
            return string.Join(",", this);
        }
    }
}
