/*
 * Flags devices, matched by GLD type against EdoCommonOperation.DeviceNames, where no connector is
 * connected to anything. It walks the ConnectorManager of the family instance's MEPModel and stops
 * at the first connected connector that is not of the Reference type. An element with no MEPModel
 * or connector manager, or with no connectors at all, counts as unlinked and gets a manual result.
 */
using Autodesk.Revit.DB;
using ModelCheck.Utility;
using Revit2GFCCore;
using Revit2GFCModel;
using System;

namespace ModelCheck.Checker
{
    class ConnectorNotLinkChecker : ElementChecker
    {
        public ConnectorNotLinkChecker(RevitData data) : base(data) { }
        public override CheckResult Check(Element element)
        {
            CheckResult result = null;
            var gldType = RevitController.GetGLDType(element, curData);
            if (string.IsNullOrEmpty(gldType))
            {
                return null;
            }

            if (!EdoCommonOperation.DeviceNames.Exists(e => string.Compare(e, gldType, StringComparison.OrdinalIgnoreCase) == 0))
            {
                return null;
            }
            var famIns = element as FamilyInstance;
            var isLink = false;
            if (famIns != null && famIns.MEPModel != null && famIns.MEPModel.ConnectorManager != null)
            {
                var mepModel = famIns.MEPModel;
                foreach (Connector conn in mepModel.ConnectorManager.Connectors)
                {
                    // Reference connectors are skipped even when connected, so a device joined
                    // only through them is still reported.
                    if (ConnectorType.Reference != conn.ConnectorType)
                    {
                        if (conn.IsConnected)
                        {
                            isLink = true;
                            break;
                        }
                    }
                }
            }
            if (!isLink)
            {
                result = new CheckResult();
                result.GLDType = gldType;
                result.State = RepairState.Manual;
                result.Perfect = false;
                result.CurElement = element.Id.IntegerValue;
                result.CheckKind = this.CheckKind;
                result.Content = CheckKindUtil.ToString(this.CheckKind);
                result.Descript = ErrInfo(result, "连接点没有连接管线");
            }
            return result;
        }
        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.ConnectorNotLink;
            }
        }
    }
}
