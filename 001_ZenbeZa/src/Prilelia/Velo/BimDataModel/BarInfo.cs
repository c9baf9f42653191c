/*
 * Holds a reinforcing bar's grade string and diameter, both set by the constructor and freely
 * writable afterwards.
 */
namespace Prilelia.Velo.BimDataModel
{
    public class BarInfo
    {
        public int Diameter { get; set; }
        public string BarGrade { get; set; }

        // 构造纵筋或箍筋数据
        public BarInfo(string reinGrade, int diameter)
        {
            BarGrade = reinGrade;
            Diameter = diameter;
        }
    }
}
