/*
 * A GRebar that adds a single 2D point, exported as an attribute.
 */
using System;
using ZenbeZa.Shape;

namespace ZenbeZa.GModel.Structure
{
    public class VertBar : GRebar
    {
        [G(ExportType.Attribute)]
        public PointShape2D Pt { get; set; }
        public VertBar()
            : base()
        {
        }
    }
}
