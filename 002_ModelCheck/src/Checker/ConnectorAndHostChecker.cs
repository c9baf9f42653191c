/*
 * Flags attachment elements that have no host. An element counts only if its GLD type is in
 * EdoCommonOperation.AttachmentNames. Hosts are first collected with GetHost. If it finds none,
 * the elements intersecting the attachment are scanned for any whose GLD type is in HostNames.
 * Only when both searches come up empty is a manual result with the no-host text returned;
 * otherwise Check returns null.
 */
using Autodesk.Revit.DB;
using ModelCheck.Utility;
using Revit2GFCCore;
using Revit2GFCModel;
using System;
using System.Collections.Generic;

namespace ModelCheck.Checker
{
    class ConnectorAndHostChecker : ElementChecker
    {
        public ConnectorAndHostChecker(RevitData data) : base(data) { }
        public override CheckResult Check(Element element)
        {
            CheckResult result = null;
            var gldType = RevitController.GetGLDType(element, curData);
            if (string.IsNullOrEmpty(gldType))
            {
                return null;
            }
            if (!EdoCommonOperation.AttachmentNames.Exists(e => string.Compare(e, gldType, StringComparison.OrdinalIgnoreCase) == 0))
            {
                return null;
            }
            // ElementComparer from RevitExport.GARTADOR decides duplicates, so GetHost cannot add
            // the same curve twice.
            var hosts = new HashSet<MEPCurve>(RevitExport.GARTADOR.ElementComparer.Comparer);
            EdoCommonOperation.GetHost(element, curData, ref hosts);
            bool isHost = false;
            if (hosts.Count == 0)
            {
                // The intersection search runs only as a fallback. A null return is treated like
                // an empty one and leaves isHost false.
                var Interseces = EdoCommonOperation.GetIntersectedElement(curDoc, element, null, true);
                if (Interseces != null)
                {
                    foreach (var ele in Interseces)
                    {
                        var hostGldType = RevitController.GetGLDType(ele, curData);
                        // Any intersecting element of a host type counts, not only MEPCurves. The
                        // first match ends the scan.
                        if (EdoCommonOperation.HostNames.Exists(e => string.Compare(e, hostGldType, StringComparison.OrdinalIgnoreCase) == 0))
                        {
                            isHost = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                isHost = true;
            }
            if (!isHost)
            {
                result = new CheckResult();
                result.GLDType = gldType;
                result.State = RepairState.Manual;
                result.Perfect = false;
                result.CurElement = element.Id.IntegerValue;
                result.CheckKind = this.CheckKind;
                result.Content = CheckKindUtil.ToString(this.CheckKind);
                result.Descript = ErrInfo(result, "无主体");
            }
            return result;
        }
        public override CheckKind CheckKind
        {
            get
            {
                return CheckKind.ConnectorAndHost;
            }
        }
    }
}
