/*
 * Persists three string-to-string maps about categories, families, types and their targets in one
 * extensible storage entity on the document's ProjectInformation element. The typed Write flattens
 * FamilyTag keys and tag lists into delimited strings. The string Write then replaces the stored
 * entity. Read reverses these steps, rebuilding tags and dropping entries that do not parse. The
 * constructor sets up the schema and a reusable entity. Write modifies ProjectInformation and
 * opens no transaction, so the caller must hold one.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace R2GCommon
{
    /// <summary>
    /// 族信息的存储类
    /// </summary>
    public class FamilyInfoStorge
    {
        /// <summary>
        /// The schema is looked up by a fixed GUID and built only when the session lacks it; the
        /// field layout must stay the same for data already stored in a file.
        /// </summary>
        private Schema schema;
        /// <summary>
        /// Created once in the constructor and reused by every Write. Read fetches the entity
        /// stored on the document instead of using this one.
        /// </summary>
        private Entity entity;
        private Document m_doc;
        /// <summary>
        /// Identifies the schema in every document. Entities written under this GUID can be read
        /// only through a schema with the same GUID and fields.
        /// </summary>
        private Guid guid = new Guid("55b392cd-81b6-4118-b4a8-f602138d7801");
        private const string strCategory2Family = "Category2Family";
        private const string strFamily2Symbol = "Family2Symbol";
        private const string strSymbol2GCL = "Symbol2GCL";
        /// <summary>
        /// tagSplit separates a tag's name from its id. listTagSplit ends every serialized tag, so
        /// a single tag and a list of tags share one format.
        /// </summary>
        private string[] tagSplit = { "!@#" };
        private string[] listTagSplit = { "$@$" };

        /// <summary>
        /// Holds the same three characters as listTagSplit as a character set. TrimEnd strips any
        /// trailing run of '$' and '@', not only the exact sequence, so a name ending in '$' or '@'
        /// loses those characters on read.
        /// </summary>
        private char[] charListTagSplit = { '$', '@', '$' };
        public FamilyInfoStorge(Document doc)
        {
            m_doc = doc;
            SchemaBuilder builder = new SchemaBuilder(guid);
            builder.SetVendorId("Valrito");
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
            builder.SetSchemaName("GFCMap");
            builder.SetDocumentation("Braletor GFC MAP");
            // All three fields are string-to-string maps; the typed overloads encode tags and tag
            // lists into these strings.
            builder.AddMapField(strCategory2Family, typeof(string), typeof(string));
            builder.AddMapField(strFamily2Symbol, typeof(string), typeof(string));
            builder.AddMapField(strSymbol2GCL, typeof(string), typeof(string));
            schema = Schema.Lookup(guid) ?? builder.Finish();
            entity = new Entity(schema);
        }

        /// <summary>
        /// 将字典数据写入到Revit文档中的实体
        /// </summary>
        /// <param name="strField">要写入的字段名</param>
        /// <param name="dic">待写入的字典数据</param>
        private void Write(string strField, IDictionary<string, string> dic)
        {
            // Entity.Set replaces that map in the in-memory entity only. Nothing reaches the
            // document until SetEntity runs.
            Field field = schema.GetField(strField);
            entity.Set(field, dic);
        }

        /// <summary>
        /// 将对象字典写入revit中存储实体以及项目中
        /// </summary>
        /// <param name="dicCategory2Family">类别与族标记字典</param>
        /// <param name="dicFamily2Symbol">族与族类型标记字典</param>
        /// <param name="dicSymbol2GCL">族类型到项目通过标记字典</param>
        public void Write(IDictionary<FamilyTag, IList<FamilyTag>> dicCategory2Family, IDictionary<FamilyTag, IList<FamilyTag>> dicFamily2Symbol,
            IDictionary<FamilyTag, string> dicSymbol2GCL)
        {
            //数据字典
            IDictionary<string, string> dataCategory2Family = new Dictionary<string, string>();
            IDictionary<string, string> dataFamily2Symbol = new Dictionary<string, string>();
            IDictionary<string, string> dataSymbol2GCL = new Dictionary<string, string>();
            // A null or empty input leaves its map empty. The empty map is still written, which
            // clears any stored content for that field.
            if (dicCategory2Family != null && dicCategory2Family.Count > 0)
            {
                foreach (KeyValuePair<FamilyTag, IList<FamilyTag>> item in dicCategory2Family)
                {
                    // Two distinct keys that serialize to the same string make Add throw. For
                    // example, a list of ("A",1) and ("B",2) becomes "A!@#1$@$B!@#2$@$".
                    dataCategory2Family.Add(ConvertFamilyTag2String(item.Key), ConvertFamilyTagList2String(item.Value));
                }
            }

            if (dicFamily2Symbol != null && dicFamily2Symbol.Count > 0)
            {
                foreach (KeyValuePair<FamilyTag, IList<FamilyTag>> item in dicFamily2Symbol)
                {
                    dataFamily2Symbol.Add(ConvertFamilyTag2String(item.Key), ConvertFamilyTagList2String(item.Value));
                }
            }

            if (dicSymbol2GCL != null && dicSymbol2GCL.Count > 0)
            {
                foreach (KeyValuePair<FamilyTag, string> item in dicSymbol2GCL)
                {
                    dataSymbol2GCL.Add(ConvertFamilyTag2String(item.Key), item.Value);
                }
            }
            // Passes the flattened maps to the string overload, which deletes the old entity and
            // stores all three fields.
            Write(dataCategory2Family, dataFamily2Symbol, dataSymbol2GCL);
        }

        /// <summary>
        /// 读取Revit模型中的族信息字典
        /// </summary>
        /// <param name="dicCategory2Family">类别与族标记字典</param>
        /// <param name="dicFamily2Symbol">族与族类型标记字典</param>
        /// <param name="dicSymbol2GCL">族类型到项目通过标记字典</param>
        public void Read(ref IDictionary<FamilyTag, IList<FamilyTag>> dicCategory2Family, ref IDictionary<FamilyTag, IList<FamilyTag>> dicFamily2Symbol,
          ref IDictionary<FamilyTag, string> dicSymbol2GCL)
        {
            // Null dictionaries are replaced by new ones, which reach the caller through ref.
            // Dictionaries passed in are reused and cleared, so any earlier content is lost.
            if (dicCategory2Family == null)
            {
                dicCategory2Family = new Dictionary<FamilyTag, IList<FamilyTag>>();
            }

            if (dicFamily2Symbol == null)
            {
                dicFamily2Symbol = new Dictionary<FamilyTag, IList<FamilyTag>>();
            }

            if (dicSymbol2GCL == null)
            {
                dicSymbol2GCL = new Dictionary<FamilyTag, string>();
            }

            dicCategory2Family.Clear();
            dicFamily2Symbol.Clear();
            dicSymbol2GCL.Clear();

            //数据字典
            IDictionary<string, string> dataCategory2Family = new Dictionary<string, string>();
            IDictionary<string, string> dataFamily2Symbol = new Dictionary<string, string>();
            IDictionary<string, string> dataSymbol2GCL = new Dictionary<string, string>();
            // When there is no entity or field, the private Read leaves these maps as the empty
            // ones created above, so the results end up empty.
            Read(ref dataCategory2Family, ref dataFamily2Symbol, ref dataSymbol2GCL);

            //把读到的内容写入系统
            foreach (KeyValuePair<string, string> item in dataCategory2Family)
            {
                // Keys that fail to parse are dropped, and the first of any duplicate keys wins. A
                // dictionary created here uses FamilyTag's default equality, which FamilyTag does
                // not override, so ContainsKey finds no match between separately parsed keys.
                FamilyTag key = ConvertString2FamilyTag(item.Key);
                if (key != null)
                {
                    IList<FamilyTag> valueList = ConvertString2FamilyTags(item.Value);
                    if (!dicCategory2Family.ContainsKey(key))
                    {
                        dicCategory2Family.Add(key, valueList);
                    }
                }
            }

            foreach (KeyValuePair<string, string> item in dataFamily2Symbol)
            {
                FamilyTag key = ConvertString2FamilyTag(item.Key);
                if (key != null)
                {
                    IList<FamilyTag> valueList = ConvertString2FamilyTags(item.Value);
                    if (!dicFamily2Symbol.ContainsKey(key))
                    {
                        dicFamily2Symbol.Add(key, valueList);
                    }
                }
            }

            // Values in this map are plain strings and are copied without parsing.
            foreach (KeyValuePair<string, string> item in dataSymbol2GCL)
            {
                FamilyTag key = ConvertString2FamilyTag(item.Key);
                if (key != null)
                {
                    if (!dicSymbol2GCL.ContainsKey(key))
                    {
                        dicSymbol2GCL.Add(key, item.Value);
                    }
                }
            }
        }

        private string ConvertFamilyTag2String(FamilyTag tag)
        {
            // For example, ("Beam", 42) becomes "Beam!@#42$@$". The trailing separator lets tags
            // be concatenated into a list without a joining step. Round-tripping requires names
            // that contain neither separator.
            string strRet = tag.Name.ToString() + tagSplit[0] + tag.Id.ToString() + listTagSplit[0];
            return strRet;
        }

        private string ConvertFamilyTagList2String(IList<FamilyTag> familyTags)
        {
            // An empty list gives "", which ConvertString2FamilyTags reads back as an empty list.
            string strRet = "";
            foreach (FamilyTag item in familyTags)
            {
                strRet += ConvertFamilyTag2String(item);
            }
            return strRet;
        }

        private IList<FamilyTag> ConvertString2FamilyTags(string strIn)
        {
            if (strIn == null || strIn == "")
            {
                return new List<FamilyTag>();
            }
            IList<FamilyTag> tagList = new List<FamilyTag>();

            // RemoveEmptyEntries drops the empty piece after the final "$@$"; for example,
            // "A!@#1$@$B!@#2$@$" splits into "A!@#1" and "B!@#2".
            string[] tagArray = strIn.Split(listTagSplit, StringSplitOptions.RemoveEmptyEntries);
            foreach (string item in tagArray)
            {
                FamilyTag tag = ConvertString2FamilyTag(item);
                if (tag != null)
                {
                    tagList.Add(tag);
                }
            }
            return tagList;
        }

        private FamilyTag ConvertString2FamilyTag(string strIn)
        {
            if (strIn == null || strIn == "")
            {
                return null;
            }

            // Key strings are never split on the list separator, so they still end in "$@$" here.
            // For example, "Beam!@#42$@$" splits into "Beam" and "42$@$", and TrimEnd then gives
            // Name "Beam" and Id 42.
            string[] tagArray = strIn.Split(tagSplit, StringSplitOptions.RemoveEmptyEntries);
            // A string with no "!@#", or one with an empty name, leaves fewer than two pieces and
            // yields null. Pieces past the second are ignored.
            if (tagArray.Count() < 2)
            {
                return null;
            }
            // Convert.ToInt32 throws on a non-numeric id instead of returning null, so a malformed
            // id ends the whole Read with an exception.
            FamilyTag tagRet = new FamilyTag
            {
                Name = tagArray[0].TrimEnd(charListTagSplit),
                Id = Convert.ToInt32(tagArray[1].TrimEnd(charListTagSplit))
            };
            return tagRet;
        }

        /// <summary>
        /// 将字典数据写入revit中存储类的实体
        /// </summary>
        /// <param name="dicCategory2Family">类别与族标记字典</param>
        /// <param name="dicFamily2Symbol">族与族类型标记字典</param>
        /// <param name="dicSymbol2GCL">族类型到项目通过标记字典</param>
        public void Write(IDictionary<string, string> dicCategory2Family, IDictionary<string, string> dicFamily2Symbol, IDictionary<string, string> dicSymbol2GCL)
        {
            // Without a ProjectInformation element, nothing is written and no error is reported.
            if (m_doc.ProjectInformation == null)
            {
                return;
            }
            m_doc.ProjectInformation.DeleteEntity(schema);  //写之前先删除最新写的数据,保证下次读取时上下文一致
            Write(strCategory2Family, dicCategory2Family);
            Write(strFamily2Symbol, dicFamily2Symbol);
            Write(strSymbol2GCL, dicSymbol2GCL);
            // The entity is attached only after all three fields are set, so the stored entity
            // holds the three maps from this one call.
            m_doc.ProjectInformation.SetEntity(entity);
        }

        /// <summary>
        /// 从revit的存储类的实体中读取到字典
        /// </summary>
        /// <param name="dicCategory2Family">类别与族标记字典</param>
        /// <param name="dicFamily2Symbol">族与族类型标记字典</param>
        /// <param name="dicSymbol2GCL">族类型到项目通过标记字典</param>
        public void Read(ref IDictionary<string, string> dicCategory2Family, ref IDictionary<string, string> dicFamily2Symbol, ref IDictionary<string, string> dicSymbol2GCL)
        {
            // Each field is read on its own, and a failed read leaves that dictionary as it was
            // passed in.
            Read(strCategory2Family, ref dicCategory2Family);
            Read(strFamily2Symbol, ref dicFamily2Symbol);
            Read(strSymbol2GCL, ref dicSymbol2GCL);
        }
        /// <summary>
        /// 将信息从revit的实体中读取到字典
        /// </summary>
        /// <param name="strField">存储实体中的索引域名称</param>
        /// <param name="dic">待读取存储字典</param>
        /// <returns>读取时是否完成</returns>
        private bool Read(string strField, ref IDictionary<string, string> dic)
        {
            if (schema == null)
            {
                return false;
            }
            if (m_doc.ProjectInformation == null)
            {
                return false;
            }
            // This local entity hides the class field, so Read reflects what is stored on the
            // document, not what the last Write prepared.
            Entity entity = m_doc.ProjectInformation.GetEntity(schema);

            //不存在实体时，直接返回，避免异常发生
            if (entity == null || entity.Schema == null)
            {
                return false;
            }
            Field field = schema.GetField(strField);
            if (field == null)
            {
                return false;
            }
            // Replaces the caller's dictionary reference with the map that Entity.Get returns,
            // instead of filling the instance that was passed in.
            dic = entity.Get<IDictionary<string, string>>(field);  //如果是单个值，将第二个模板替换为值类型
            return true;
        }
    }
}
