/*
 * Defines the base model element types and the attribute that tags their properties for export;
 * [G(...)] resolves to GAttribute by C#'s Attribute-suffix rule. GElement.Equals selects tagged
 * properties through TypeDescriptor filters built from fresh GAttribute instances.
 * Attribute-tagged values must match except ElementID and Description, and Parameter-tagged values
 * must match with nulls allowed, while Shape-tagged values are never compared. IsAlmostEquals and
 * GElementAlmostEquals give a looser match on runtime type and OriginName only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using ZenbeZa.Shape;
using Prilelia.Velo.BimGeometryModel.Graphics;
using Prilelia.Velo.NRoom;

namespace ZenbeZa.GModel 
{
    public class GAttribute : Attribute
    {
        /// <summary>
        /// Read by Attribute.Equals, which TypeDescriptor filters use to select members by export type.
        /// </summary>
        private ExportType ExportType;
        /// <summary>
        /// 属性版本
        /// </summary>
        public double Version { get; private set; }

        /// <summary>
        /// 属性名称
        /// </summary>
        public string ExportName { get; set;}

        /// <summary>
        /// 属性ID
        /// </summary>
        public int ID { get; set; }


        /// <summary>
        /// The one-argument form leaves ExportName null and ID 0. Equals builds its filters with
        /// this form, so they carry those values alongside the export type.
        /// </summary>
        public GAttribute(ExportType expType)
        {
            ExportType = expType;
            Version = 1.0;
            ID = 0;
        }

        /// <summary>
        /// Version is 1.0 in both constructors and has a private setter, so every GAttribute
        /// reports 1.0.
        /// </summary>
        public GAttribute(ExportType expType, int id, string exportName)
        {
            ExportName = exportName;
            ExportType = expType;
            Version = 1.0;
            ID = id;
        }
    }

    /// <summary>
    /// 实体基类
    /// </summary>
    public class GEntity
    {
        public GEntity()
        {
         
        }
    }

    /// <summary>
    /// 图形类
    /// </summary>
    public class GElementDrawObject : GEntity
    {
        public GElementDrawObject(int revitID)
        {
            RevitID = revitID;
        }

        public GElementDrawObject()
        {
        }

        /// <summary>
        /// 构件id主键
        /// </summary>
        [G(ExportType.Attribute)]
        public int EntID
        {
            get;
            set;
        }

        /// <summary>
        /// 构件GUID
        /// </summary>
        [G(ExportType.Attribute)]
        public int GUID
        {
            get;
            set;   
        }

        /// <summary>
        /// 构件原始图元Id,
        /// </summary>
        [G(ExportType.Attribute)]
        public int RevitID
        {
            get;
            set;   
        }

        /// <summary>
        ///标高ID
        /// </summary>
        public int FloorID
        {
            // Carries no export tag, so attribute-filtered property reads leave it out.
            get;
            set;
        }

        
    }

    /// <summary>
    /// 构件辅助线
    /// </summary>
    public class GAssistAxisEdo : GElementDrawObject
    {
        /// <summary>
        /// 曲线
        /// </summary>
        [G(ExportType.Shape)]
        public GCurveShape Shape
        {
            get;
            set;
        }

        /// <summary>
        /// 显示位置
        /// </summary>
        [G(ExportType.Parameter)]
        public string Info
        {
            get;
            set;
        }       
    }

    /// <summary>
    /// 构件基类,支撑体，板，门窗," 门窗/墙 一对多"；"房间/门窗 多对一"
    /// </summary>
    public class GElement : GEntity
    {
        /// <summary>
        /// Shared comparer for collections that should match elements by IsAlmostEquals; its hash
        /// is constant.
        /// </summary>
        public static GElementAlmostEquals AlmostEqualsComparer =  new GElementAlmostEquals();

        /// <summary>
        /// 构件类型
        /// </summary>
        public string OriginName
        {
            // Untagged, but Equals and IsAlmostEquals compare it with ordinal string equality, and
            // GetHashCode hashes it with null treated as empty.
            get;
            set;
        }

        /// <summary>
        /// 构件类型ID
        /// </summary>
        [G(ExportType.Attribute)]
        public int ElementTypeID
        {
            set;
            get;
        }

        /// <summary>
        /// 构件描述
        /// </summary>
        [G(ExportType.Attribute)]
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// 构件ID
        /// </summary>
        [G(ExportType.Attribute)]
        public int ElementID
        {
            set;
            get;
        }

        /// <summary>
        ///标高ID
        /// </summary>
        public int FloorID
        {
            // Has no tag, so Equals ignores it: two elements on different floors can still compare
            // equal.
            get;
            set;
        }

        /// <summary>
        /// 比较一个构件是否和当前构件几乎相等(不考虑几何相等判断)
        /// </summary>
        /// <param name="elem"></param>
        /// <returns></returns>
        public virtual bool IsAlmostEquals(GElement elem)
        {
            if (elem == null)
            {
                return false;
            }
            // GetType compares runtime types, so an instance of a derived type never matches a
            // base instance, even with the same OriginName.
            return elem.GetType() == GetType() && elem.OriginName == OriginName;
        }

        /// <summary>
        /// 进行属性值比较(不包括几何比较)
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            GElement elem = obj as GElement;
            if (elem == null)
            {
                return false;
            }

            if (!elem.GetType().Equals(GetType()))
            {
                return false;
            }

            if (OriginName != elem.OriginName)
            {
                return false;
            }

            //属性进行比较用于记录属性不相等的数量
            foreach (PropertyDescriptor propDescriptor in TypeDescriptor.GetProperties(elem, new Attribute[] { new GAttribute(ExportType.Attribute) }))
            {
                // Skipping these lets elements that differ only in id or description compare
                // equal; ElementTypeID is still compared.
                if (propDescriptor.Name == "ElementID" || propDescriptor.Name == "Description") continue;
                Object value = propDescriptor.GetValue(elem);
                Object thisValue = propDescriptor.GetValue(this);
                if (!value.Equals(thisValue))
                {
                    return false;
                }
            }

            // Shape-tagged properties are in neither filter, so geometry never affects equality.
            foreach (PropertyDescriptor propDescriptor in TypeDescriptor.GetProperties(elem, new Attribute[] { new GAttribute(ExportType.Parameter) }))
            {
                Object value = propDescriptor.GetValue(elem);
                Object thisValue = propDescriptor.GetValue(this);
                // Two nulls count as equal, and object.Equals returns false when only one side is
                // null.
                if (value != null || thisValue != null)
                {
                    if (!object.Equals(value, thisValue))
                    {
                        return false;
                    }
                }
                
            }
            return true;
        }

        public override int GetHashCode()
        {
            // Equals compares values, so the hash takes the type and OriginName that equal
            // elements share.
            return GetType().GetHashCode() ^ (OriginName ?? string.Empty).GetHashCode();
        }
    }

    public class GAssistAxisElement : GElement
    {
        public GAssistAxisElement()
        {
            // Every instance starts with ElementTypeID 75, which Equals compares as an
            // Attribute-tagged value.
            ElementTypeID = 75;
        }
    }
    /// <summary>
    /// 支持多文档的模型
    /// </summary>
    public class GDocument
    {

    }
        
    /// <summary>
    /// 用来判断,但是不考虑几何位置的比较
    /// </summary>
    public class GElementAlmostEquals : IEqualityComparer<GElement>
    {
        public bool Equals(GElement left,GElement right)
        {
            // Null on either side, including both, counts as unequal, so a null never matches
            // itself.
            if (left == null || right == null)
            {
                return false;
            }
            return left.IsAlmostEquals(right);
        }

        public int GetHashCode(GElement obj)
        {
            // A constant hash puts every element in one bucket, so hashed collections using this
            // comparer decide purely by Equals. It stays consistent with IsAlmostEquals, since
            // equal elements share it.
            return -1;
        }
    }
}
