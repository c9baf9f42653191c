/*
 * Serializes GFC model entities into an XML file rooted at a File element. Open writes an empty
 * skeleton file and loads it into an XmlDocument, WriteEntity dispatches each entity by type, and
 * Close saves the document back to the same path. Each written entity gets the next number from
 * one shared counter. Projects, floors and elements are recorded under that number in m_floorMap,
 * so a later element or draw object whose FloorID matches is appended beneath that node. Parents
 * must therefore be written before their children, and Open before any write.
 */
using ZenbeZa.GModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace RevitExport
{
    public class GFCXmlWriter : IModelWriter
    {
        /// <summary>
        /// Despite the name, this holds project, floor and element nodes. A lookup by a FloorID
        /// that was never written throws KeyNotFoundException.
        /// </summary>
        private Dictionary<int, XmlElement> m_floorMap = new Dictionary<int, XmlElement>();
        private XmlDocument m_document;
        private XmlNode m_root;
        private string m_fileName;

        private int id = 1;

        /// <summary>
        /// Post-increment: the first call returns 1, then 2, so 0 is not issued unless the counter
        /// wraps, and WriteEntity can use 0 for an unsupported entity.
        /// </summary>
        private int GenerateID()
        {
            return id++;
        }

        /// <summary>
        /// Creates or overwrites the file with a declaration and an empty File element, then
        /// reloads it so m_root points at that element. Returns true; I/O errors surface as
        /// exceptions, not as false.
        /// </summary>
        public bool Open(string sFileName, string sFileSchema, string sProductCode, bool bIsBinary)
        {
            m_fileName = sFileName;

            StreamWriter sw = File.CreateText(m_fileName);
            sw.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sw.WriteLine("<File Version=\"1.0\">");
            sw.WriteLine("</File>");
            sw.Flush();
            sw.Close();

            m_document = new XmlDocument();
            m_document.Load(m_fileName);
            m_root = m_document.SelectSingleNode("File");

            return true;
        }

        /// <summary>
        /// Overwrites the file with the whole in-memory tree; apart from the skeleton, nothing
        /// reaches disk before this call.
        /// </summary>
        public void Close()
        {
            m_document.Save(m_fileName);
        }

        /// <summary>
        /// Writes each non-null Parameter-typed property as an InfoValue child with Name and Value.
        /// The node goes into m_floorMap, so an element whose FloorID equals the project ID nests
        /// directly under it.
        /// </summary>
        private int WriteProject(GProjectInfo proj)
        {
            proj.Id = GenerateID();
            XmlElement projElem = m_document.CreateElement("ProjInfo");
            var projAttrs = TypeDescriptor.GetProperties(proj, new Attribute[] { new GAttribute(ExportType.Attribute) });
            foreach (PropertyDescriptor projInfo in projAttrs)
            {
                // Only properties exported with ExportType.Attribute; an unset (null) one is skipped
                if (projInfo.GetValue(proj) == null)
                {
                    continue;
                }
                projElem.SetAttribute(projInfo.Name, projInfo.GetValue(proj).ToString());
            }
            var projParams = TypeDescriptor.GetProperties(proj, new Attribute[] { new GAttribute(ExportType.Parameter) });
            foreach (PropertyDescriptor projInfo in projParams)
            {
                if (projInfo.GetValue(proj) == null)
                {
                    continue;
                }
                XmlElement infoValue = m_document.CreateElement("InfoValue");
                infoValue.SetAttribute("Name", projInfo.Name);
                infoValue.SetAttribute("Value", projInfo.GetValue(proj).ToString());
                projElem.AppendChild(infoValue);
            }

            m_root.AppendChild(projElem);
            m_floorMap.Add(proj.Id, projElem);

            return proj.Id;
        }

        /// <summary>
        /// Same pattern as WriteProject, with a Floor node and EntProp children. Values go through
        /// plain ToString rather than SetSetAttribute, so doubles keep full precision and booleans
        /// come out as True or False rather than 1 or 0.
        /// </summary>
        private int WriteFloor(GFloor floor)
        {
            floor.Id = GenerateID();

            XmlElement floorElem = m_document.CreateElement("Floor");
            var floorAttrs = TypeDescriptor.GetProperties(floor, new Attribute[] { new GAttribute(ExportType.Attribute) });
            foreach (PropertyDescriptor info in floorAttrs)
            {
                // Only properties exported with ExportType.Attribute; an unset (null) one is skipped
                if (info.GetValue(floor) == null)
                {
                    continue;
                }
                floorElem.SetAttribute(info.Name, info.GetValue(floor).ToString());
            }
            var floorParams = TypeDescriptor.GetProperties(floor, new Attribute[] { new GAttribute(ExportType.Parameter) });
            foreach (PropertyDescriptor info in floorParams)
            {
                if (info.GetValue(floor) == null)
                {
                    continue;
                }
                XmlElement entProp = m_document.CreateElement("EntProp");
                entProp.SetAttribute("Name", info.Name);
                entProp.SetAttribute("Value", info.GetValue(floor).ToString());
                floorElem.AppendChild(entProp);
            }

            m_root.AppendChild(floorElem);
            m_floorMap.Add(floor.Id, floorElem);

            return floor.Id;
        }

        /// <summary>
        /// Checks run in order: enum, int sentinel, double, bool, then everything else, and a null
        /// value adds no attribute. int.MinValue and double.MinValue are written as empty strings.
        /// An int other than MinValue fails the int, double and bool tests and reaches the final
        /// ToString branch, so 42 gives "42".
        /// </summary>
        private void SetSetAttribute(ref XmlElement xElement, PropertyDescriptor prop, object obj)
        {
            object value = prop.GetValue(obj);
            if (null == value)
            {
                return;
            }

            if (prop.PropertyType.BaseType.Equals(typeof(System.Enum)))
            {
                // Enums are written as their underlying integer, not their name.
                xElement.SetAttribute(prop.Name, Convert.ToInt32(value).ToString());
            }
            else if (prop.PropertyType.IsAssignableFrom(typeof(int)) && (int)value == int.MinValue)
            {
                xElement.SetAttribute(prop.Name, "");
            }
            else if (prop.PropertyType.IsAssignableFrom(typeof(double)))
            {
                if ((double)value == double.MinValue)
                {
                    xElement.SetAttribute(prop.Name, "");
                }
                else
                {
                    // Two fixed decimals, so 1234.567 gives "1234.57".
                    xElement.SetAttribute(prop.Name, ((double)value).ToString("0.00"));
                }
            }
            else if (prop.PropertyType.IsAssignableFrom((typeof(bool))))
            {
                xElement.SetAttribute(prop.Name, (bool)value ? "1" : "0");
            }
            else
            {
                xElement.SetAttribute(prop.Name, value.ToString());
            }
        }

        /// <summary>
        /// Builds a child named paramType whose Value follows the same formatting rules as
        /// SetSetAttribute. A null value returns before anything is appended. A GPropertySet
        /// replaces the prepared node with one named after the property, whose children are the
        /// set's members, so that node has no Name attribute.
        /// </summary>
        private void SetParameter(ref XmlElement xElement,
            PropertyDescriptor prop, object obj, string paramType)
        {
            XmlElement xEntProp = m_document.CreateElement(paramType);
            xEntProp.SetAttribute("Name", prop.Name);

            object value = prop.GetValue(obj);

            if (null == value)
            {
                return;
            }

            if (value is GPropertySet)
            {
                xEntProp = WritePropSet(value as GPropertySet, prop.Name);
            }
            else if (prop.PropertyType.BaseType.Equals(typeof(System.Enum)))
            {
                xEntProp.SetAttribute("Value", Convert.ToInt32(value).ToString());
            }
            else if (prop.PropertyType.IsAssignableFrom(typeof(int)) && (int)value == int.MinValue)
            {
                xEntProp.SetAttribute("Value", "");
            }
            else if (prop.PropertyType.IsAssignableFrom(typeof(double)))
            {
                if ((double)value == double.MinValue)
                {
                    xEntProp.SetAttribute("Value", "");
                }
                else
                {
                    xEntProp.SetAttribute("Value", ((double)value).ToString("0.00"));
                }
            }
            else if (prop.PropertyType.IsAssignableFrom((typeof(bool))))
            {
                xEntProp.SetAttribute("Value", (bool)value ? "1" : "0");
            }
            else
            {
                xEntProp.SetAttribute("Value", value.ToString());
            }

            xElement.AppendChild(xEntProp);
        }

        private int WriteElement(GElement element)
        {
            // The parent lookup runs before GenerateID, so a missing FloorID throws without
            // consuming an ID.
            XmlElement floorElem = m_floorMap[element.FloorID];

            element.ElementID = GenerateID();

            XmlElement entityElem = m_document.CreateElement("Ent");
            var elemAttrs = TypeDescriptor.GetProperties(element, new Attribute[] { new GAttribute(ExportType.Attribute) });
            foreach (PropertyDescriptor prop in elemAttrs)
            {
                SetSetAttribute(ref entityElem, prop, element);
            }

            var elemParams = TypeDescriptor.GetProperties(element, new Attribute[] { new GAttribute(ExportType.Parameter) });
            foreach (PropertyDescriptor prop in elemParams)
            {
                SetParameter(ref entityElem, prop, element, "EntProp");
            }

            floorElem.AppendChild(entityElem);
            // Registered under its new ElementID so that later entities can nest under this
            // element.
            m_floorMap.Add(element.ElementID, entityElem);

            return element.ElementID;
        }

        /// <summary>
        /// Same parent lookup as WriteElement, but the new ID goes into GUID and the Edo node is
        /// not registered, so nothing can nest beneath it. Shape nodes from Property-typed values
        /// come before the EdoProp parameter nodes.
        /// </summary>
        private int WriteEdo(GElementDrawObject elemDrawObj)
        {
            XmlElement floorElem = m_floorMap[elemDrawObj.FloorID];
            elemDrawObj.GUID = GenerateID();

            XmlElement entityElem = m_document.CreateElement("Edo");
            var edoAttrs = TypeDescriptor.GetProperties(elemDrawObj, new Attribute[] { new GAttribute(ExportType.Attribute) });
            foreach (PropertyDescriptor prop in edoAttrs)
            {
                SetSetAttribute(ref entityElem, prop, elemDrawObj);
            }

            var edoProps = TypeDescriptor.GetProperties(elemDrawObj, new Attribute[] { new GAttribute(ExportType.Property) });
            foreach (PropertyDescriptor prop in edoProps)
            {
                // Values that are null or are not a GProperty produce no node.
                var value = prop.GetValue(elemDrawObj) as GProperty;
                if (value != null)
                {
                    entityElem.AppendChild(WriteShape(value, prop.Name));
                }
            }

            var edoParams = TypeDescriptor.GetProperties(elemDrawObj, new Attribute[] { new GAttribute(ExportType.Parameter) });
            foreach (PropertyDescriptor prop in edoParams)
            {
                SetParameter(ref entityElem, prop, elemDrawObj, "EdoProp");
            }

            floorElem.AppendChild(entityElem);
            return elemDrawObj.GUID;
        }

        private XmlElement WritePropSet(GPropertySet propSet, string propSetName)
        {
            XmlElement propSetElem = m_document.CreateElement(propSetName);
            // Null entries are skipped.
            foreach (var prop in propSet)
            {
                if (prop != null)
                    propSetElem.AppendChild(WriteProp(prop));
            }
            return propSetElem;
        }

        private XmlElement WriteProp(GProperty pro)
        {
            // The tag is the runtime type name of the property object, and only its
            // Attribute-typed properties are written.
            XmlElement xProp = m_document.CreateElement(pro.GetType().Name);
            var attrs = TypeDescriptor.GetProperties(pro, new Attribute[] { new GAttribute(ExportType.Attribute) });
            foreach (PropertyDescriptor prop in attrs)
            {
                SetSetAttribute(ref xProp, prop, pro);
            }
            return xProp;
        }

        /// <summary>
        /// Each of the five listed shape types is written the same way, as Name plus its ToString
        /// text in Value. Any other GProperty yields an EdoProp node with no attributes.
        /// </summary>
        private XmlElement WriteShape(GProperty pro, string name)
        {
            XmlElement xProp = m_document.CreateElement("EdoProp");
            if (pro is ZenbeZa.Shape.GLineShape)
            {
                var obj = pro as ZenbeZa.Shape.GLineShape;
                xProp.SetAttribute("Name", name);
                xProp.SetAttribute("Value", obj.ToString());
            }
            else if (pro is ZenbeZa.Shape.GArcShape)
            {
                var obj = pro as ZenbeZa.Shape.GArcShape;
                xProp.SetAttribute("Name", name);
                xProp.SetAttribute("Value", obj.ToString());
            }
            else if (pro is ZenbeZa.Shape.Polygon2D)
            {
                var obj = pro as ZenbeZa.Shape.Polygon2D;
                xProp.SetAttribute("Name", name);
                xProp.SetAttribute("Value", obj.ToString());
            }
            else if (pro is ZenbeZa.Shape.PointShape2D)
            {
                var obj = pro as ZenbeZa.Shape.PointShape2D;
                xProp.SetAttribute("Name", name);
                xProp.SetAttribute("Value", obj.ToString());
            }
            else if (pro is ZenbeZa.Shape.Polygon2DForCurve)
            {
                var obj = pro as ZenbeZa.Shape.Polygon2DForCurve;
                xProp.SetAttribute("Name", name);
                xProp.SetAttribute("Value", obj.ToString());
            }

            return xProp;
        }

        /// <summary>
        /// Checks run in order, so an object matching more than one type goes to the first matching
        /// method. Returns the generated ID, or 0 when the entity is none of the four types and
        /// nothing is written.
        /// </summary>
        public int WriteEntity(GEntity entity)
        {
            if (entity is GProjectInfo)
            {
                return WriteProject(entity as GProjectInfo);
            }

            if (entity is GFloor)
            {
                return WriteFloor(entity as GFloor);
            }

            if (entity is GElement)
            {
                return WriteElement(entity as GElement);
            }

            if (entity is GElementDrawObject)
            {
                return WriteEdo(entity as GElementDrawObject);
            }

            return 0;
        }
    }
}
