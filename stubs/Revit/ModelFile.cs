// Stand-in for Revit's API: reads and writes the stand-in's own model file (see the README).
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// A model file: &lt;Model&gt; holds &lt;Category&gt; declarations and one &lt;Element&gt; per
    /// element (id, class, name, category, type, level and the attributes its class reads), each
    /// with its &lt;Parameter&gt;s and stored &lt;Entity&gt;s. Lengths are in millimetres.
    /// </summary>
    internal static class ModelFile
    {
        private static readonly string[] s_CoreAttributes = { "id", "class", "name", "category", "type", "level" };

        internal static Document Read(string path)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(path);
            Document doc = new Document { PathName = path, Title = Path.GetFileNameWithoutExtension(path) };
            foreach (XmlElement node in xml.DocumentElement.SelectNodes("Category"))
            {
                string parent = node.GetAttribute("parent");
                int id = int.Parse(node.GetAttribute("id"));
                doc.Categories[id] = new Category(id, node.GetAttribute("name"), parent == "" ? null : doc.GetCategory(int.Parse(parent)));
            }
            foreach (XmlElement node in xml.DocumentElement.SelectNodes("Element"))
            {
                Type type = typeof(Element).Assembly.GetTypes().First(t => t.Name == node.GetAttribute("class") && typeof(Element).IsAssignableFrom(t));
                Element element = doc.AddElement((Element)Activator.CreateInstance(type), int.Parse(node.GetAttribute("id")));
                element.Name = node.GetAttribute("name");
                element.Category = node.HasAttribute("category") ? doc.GetCategory(int.Parse(node.GetAttribute("category"))) : null;
                element.TypeId = new ElementId(node.HasAttribute("type") ? int.Parse(node.GetAttribute("type")) : -1);
                element.LevelId = new ElementId(node.HasAttribute("level") ? int.Parse(node.GetAttribute("level")) : -1);
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    if (!s_CoreAttributes.Contains(attribute.Name))
                    {
                        element.Attributes[attribute.Name] = attribute.Value;
                    }
                }
                foreach (XmlElement p in node.SelectNodes("Parameter"))
                {
                    element.ParameterList.Add(ReadParameter(p));
                }
                foreach (XmlElement e in node.SelectNodes("Entity"))
                {
                    Entity entity = ReadEntity(e);
                    element.Entities[entity.Schema.GUID] = entity;
                }
            }
            if (doc.ProjectInformation == null)
            {
                doc.AddElement(new ProjectInfo { Name = "项目信息" });
            }
            return doc;
        }

        internal static void Write(Document doc, string path)
        {
            XmlDocument xml = new XmlDocument();
            XmlElement root = (XmlElement)xml.AppendChild(xml.CreateElement("Model"));
            foreach (Category category in doc.Categories.Values.Where(c => c.Parent != null || Category.BuiltIn(c.Id.IntegerValue) == null))
            {
                XmlElement node = Append(root, "Category");
                node.SetAttribute("id", category.Id.ToString());
                node.SetAttribute("name", category.Name);
                if (category.Parent != null)
                {
                    node.SetAttribute("parent", category.Parent.Id.ToString());
                }
            }
            foreach (Element element in doc.Elements)
            {
                XmlElement node = Append(root, "Element");
                node.SetAttribute("id", element.Id.ToString());
                node.SetAttribute("class", element.GetType().Name);
                node.SetAttribute("name", element.OwnName ?? "");
                if (element.Category != null)
                {
                    node.SetAttribute("category", element.Category.Id.ToString());
                }
                if (element.TypeId.IntegerValue != -1)
                {
                    node.SetAttribute("type", element.TypeId.ToString());
                }
                if (element.LevelId != null && element.LevelId.IntegerValue != -1)
                {
                    node.SetAttribute("level", element.LevelId.ToString());
                }
                foreach (var attribute in element.Attributes)
                {
                    node.SetAttribute(attribute.Key, attribute.Value);
                }
                foreach (Parameter p in element.ParameterList)
                {
                    WriteParameter(Append(node, "Parameter"), p);
                }
                foreach (Entity entity in element.Entities.Values)
                {
                    WriteEntity(Append(node, "Entity"), entity);
                }
            }
            xml.Save(path);
        }

        private static XmlElement Append(XmlElement parent, string name)
        {
            return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
        }

        private static Parameter ReadParameter(XmlElement node)
        {
            StorageType storageType = (StorageType)Enum.Parse(typeof(StorageType), node.GetAttribute("type"));
            BuiltInParameter builtIn = node.HasAttribute("builtIn")
                ? (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), node.GetAttribute("builtIn"))
                : BuiltInParameter.INVALID;
            bool isLength = node.GetAttribute("unit") == "mm";
            string text = node.InnerText;
            object value;
            switch (storageType)
            {
                case StorageType.Double:
                    value = double.Parse(text, CultureInfo.InvariantCulture) / (isLength ? Element.MmPerFoot : 1.0);
                    break;
                case StorageType.Integer:
                    value = int.Parse(text);
                    break;
                case StorageType.ElementId:
                    value = new ElementId(int.Parse(text));
                    break;
                default:
                    value = text;
                    break;
            }
            return new Parameter(node.GetAttribute("name"), builtIn, storageType, value) { IsLength = isLength };
        }

        private static void WriteParameter(XmlElement node, Parameter p)
        {
            node.SetAttribute("name", p.Definition.Name);
            if (p.BuiltIn != BuiltInParameter.INVALID)
            {
                node.SetAttribute("builtIn", p.BuiltIn.ToString());
            }
            node.SetAttribute("type", p.StorageType.ToString());
            if (p.IsLength)
            {
                node.SetAttribute("unit", "mm");
            }
            object value = p.StorageType == StorageType.Double && p.IsLength ? Math.Round(p.AsDouble() * Element.MmPerFoot, 6) : p.Value;
            node.InnerText = ToText(value);
        }

        /// <summary>Reads an entity; a schema the session does not know yet is made known from it.</summary>
        private static Entity ReadEntity(XmlElement node)
        {
            Guid guid = new Guid(node.GetAttribute("schema"));
            Schema schema = Schema.Lookup(guid);
            if (schema == null)
            {
                schema = new Schema(guid, node.GetAttribute("name"));
                foreach (XmlElement f in node.SelectNodes("Field"))
                {
                    bool isMap = f.HasAttribute("key");
                    schema.Fields.Add(new Field(f.GetAttribute("name"), isMap ? ContainerType.Map : ContainerType.Simple,
                        isMap ? Type.GetType(f.GetAttribute("key")) : null, Type.GetType(f.GetAttribute("type"))));
                }
                Schema.Register(schema);
            }
            Entity entity = new Entity(schema);
            foreach (XmlElement f in node.SelectNodes("Field"))
            {
                Field field = schema.GetField(f.GetAttribute("name"));
                if (field.ContainerType == ContainerType.Map)
                {
                    IDictionary map = (IDictionary)Activator.CreateInstance(typeof(System.Collections.Generic.Dictionary<,>).MakeGenericType(field.KeyType, field.ValueType));
                    foreach (XmlElement item in f.SelectNodes("Item"))
                    {
                        map[FromText(field.KeyType, item.GetAttribute("key"))] = FromText(field.ValueType, item.InnerText);
                    }
                    entity.Values[field.FieldName] = map;
                }
                else
                {
                    entity.Values[field.FieldName] = FromText(field.ValueType, f.InnerText);
                }
            }
            return entity;
        }

        private static void WriteEntity(XmlElement node, Entity entity)
        {
            node.SetAttribute("schema", entity.Schema.GUID.ToString());
            node.SetAttribute("name", entity.Schema.SchemaName ?? "");
            foreach (Field field in entity.Schema.Fields)
            {
                object value;
                if (!entity.Values.TryGetValue(field.FieldName, out value))
                {
                    continue;
                }
                XmlElement f = Append(node, "Field");
                f.SetAttribute("name", field.FieldName);
                f.SetAttribute("type", field.ValueType.FullName);
                if (field.ContainerType == ContainerType.Map)
                {
                    f.SetAttribute("key", field.KeyType.FullName);
                    foreach (DictionaryEntry item in (IDictionary)value)
                    {
                        XmlElement i = Append(f, "Item");
                        i.SetAttribute("key", ToText(item.Key));
                        i.InnerText = ToText(item.Value);
                    }
                }
                else
                {
                    f.InnerText = ToText(value);
                }
            }
        }

        private static string ToText(object value)
        {
            if (value is double)
            {
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object FromText(Type type, string text)
        {
            if (type == typeof(ElementId))
            {
                return new ElementId(int.Parse(text));
            }
            if (type == typeof(Guid))
            {
                return new Guid(text);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    /// <summary>The host application: opens model files.</summary>
    public class Application
    {
        public DB.Document OpenDocumentFile(string path)
        {
            // Revit's OpenDocumentFile opens a project or family file. This stub instead parses
            // its own XML model, builds each element from its attributes, and adds a project
            // information element when the file has none.
            return DB.ModelFile.Read(path);
        }
    }
}
