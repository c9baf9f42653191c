/*
 * Stores one element setting as a set of named values of any type; Clone lets each storey hold its
 * own dictionary, so editing one storey's node does not change another's.
 */
using System;
using System.Collections.Generic;

namespace Revit2GFCModel.ExportGFC
{
    public class ElementSetNode
    {
        public Dictionary<string, Object> param = new Dictionary<string, Object>();

        /// <summary>
        /// Inserts or overwrites, so a repeated name never throws and the last value wins.
        /// </summary>
        public void AddProperty(string sPropName, Object oValue)
        {
            if (!param.ContainsKey(sPropName))
            {
                param.Add(sPropName, oValue);
            }
            else
            {
                param[sPropName] = oValue;
            }
        }

        /// <summary>
        /// Unlike AddProperty, a name that is not already present is ignored.
        /// </summary>
        public void UpdateProperty(string sPropName, Object oValue)
        {
            if (param.ContainsKey(sPropName))
            {
                param[sPropName] = oValue;
            }
        }

        /// <summary>
        /// Returns null both for a missing name and for a name stored with a null value.
        /// </summary>
        public Object GetProperty(string sPropName)
        {
            if (param.ContainsKey(sPropName))
            {
                return param[sPropName];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The copy has its own dictionary, but its values are the same object references as the
        /// source's.
        /// </summary>
        public ElementSetNode Clone()
        {
            ElementSetNode oClonedNode = new ElementSetNode();
            foreach (var de in param)
            {
                oClonedNode.AddProperty(de.Key, de.Value);
            }

            return oClonedNode;
        }
    }
}
