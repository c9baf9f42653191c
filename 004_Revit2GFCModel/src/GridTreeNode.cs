/*
 * A tree of rows, each with an id, two texts, a tag and selected and expanded flags. Lookups
 * compare text1 or singleTag with string.CompareTo. Some check only the node and its direct
 * children, while others walk the whole subtree depth first and stop at the first match. Parent
 * links are set only by addChild.
 */
using System;
using System.Collections.Generic;

namespace Revit2GFCModel
{
    public class GridTreeNode
    {
        /// <summary>
        /// Null until addChild attaches the node.
        /// </summary>
        public GridTreeNode parentNode;
        public bool bIsRootNode;
        public string ID;
        public string text1;
        public string text2;
        public bool bSelect;
        public bool bExpand;
        public string singleTag;
        public List<GridTreeNode> childern;

        /// <summary>
        /// New nodes start selected and expanded, with ID "-1" and empty texts.
        /// </summary>
        public GridTreeNode()
        {
            parentNode =null;
            bIsRootNode = false;
            ID = "-1";
            text1 = "";
            text2 = "";
            singleTag = "";
            bSelect = true;
            bExpand = true;
            childern = new List<GridTreeNode>();
        }

        /// <summary>
        /// Deep copy of the subtree, but singleTag and bExpand get defaults. The copied children
        /// have a null parentNode because they are added directly to childern.
        /// </summary>
        public GridTreeNode clone()
        {
            GridTreeNode node = new GridTreeNode();
            node.bIsRootNode = bIsRootNode;
            node.ID = ID;
            node.text1 = text1;
            node.text2 = text2;
            node.bSelect = bSelect;
            for (int index = 0; index < childern.Count; index++)
            {
                node.childern.Add(childern[index].clone());
            }

            return node;
        }

        /// <summary>
        /// Overwrites any earlier parent link; the child is not removed from a previous parent's
        /// list.
        /// </summary>
        public void addChild(GridTreeNode child)
        {
            child.parentNode = this;
            childern.Add(child);
        }

        /// <summary>
        /// Looks one level down only; grandchildren are not checked.
        /// </summary>
        public bool isSelfOrSon(string text)
        {
            if (text1.CompareTo(text) == 0)
            {
                return true;
            }
            for (int index = 0; index < childern.Count; index++)
            {
                if (childern[index].text1.CompareTo(text) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first direct child whose text1 matches, or null.
        /// </summary>
        public GridTreeNode findInChildren(string text)
        {
            for (int index = 0; index < childern.Count; index++)
            {
                if (childern[index].text1.CompareTo(text) == 0)
                {
                    return childern[index];
                }
            }

            return null;
        }

        /// <summary>
        /// Checks this node first, then direct children only.
        /// </summary>
        public GridTreeNode findInSelfOrChildren(string text)
        {
            if (text1.CompareTo(text) == 0)
            {
                return this;
            }
            for (int index = 0; index < childern.Count; index++)
            {
                if (childern[index].text1.CompareTo(text) == 0)
                {
                    return childern[index];
                }
            }

            return null;
        }

        /// <summary>
        /// Searches the whole subtree and stops at the first match.
        /// </summary>
        public bool isExist(string text)
        {
            bool bResult = false;
            if (text1.CompareTo(text) == 0)
            {
                return true;
            }
            for (int index = 0; index < childern.Count; index++)
            {
                bResult = childern[index].isExist(text);
                if (bResult)
                {
                    break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Pre-order search: this node before its children, and children in list order; null when
        /// nothing matches.
        /// </summary>
        public GridTreeNode findNodeByText(string text)
        {
            GridTreeNode oNode = null;
            if (text1.CompareTo(text) == 0)
            {
                oNode = this;
                return oNode;
            }
            for (int index = 0; index < childern.Count; index++)
            {
                oNode = childern[index].findNodeByText(text);
                if (oNode != null)
                {
                    break;
                }
            }

            return oNode;
        }

        /// <summary>
        /// Same walk as findNodeByText, but it compares singleTag.
        /// </summary>
        public GridTreeNode findNodeBySingleTag(string text)
        {
            GridTreeNode oNode = null;
            if (singleTag.CompareTo(text) == 0)
            {
                oNode = this;
                return oNode;
            }
            for (int index = 0; index < childern.Count; index++)
            {
                oNode = childern[index].findNodeBySingleTag(text);
                if (oNode != null)
                {
                    break;
                }
            }

            return oNode;
        }
    }
}
