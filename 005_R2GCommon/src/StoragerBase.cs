/*
 * Serves as the base for classes that each save one value or one map in a DataStorage element
 * named after the concrete class. Each subclass can set its own schema GUID. The schema has one
 * field, also named after the class, and is built on the first write if Schema.Lookup cannot find
 * it. Write always starts its own transaction, and creating a missing storage element starts
 * another, so callers must be in a state where a transaction may be started.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace R2GCommon
{
    /// <summary>
    /// 存储
    /// </summary>
    public abstract class StoragerBase
    {
        /// <summary>
        /// 文档
        /// </summary>
        protected Document m_Doc;

        /// <summary>
        /// guid
        /// </summary>
        protected string guid = "55b382cd-81b6-4118-b4a9-f602178d7801";
        /// <summary>
        /// 供应商
        /// </summary>
        protected string vendorId = "Valrito";
        /// <summary>
        /// 读取权限级别
        /// </summary>
        protected AccessLevel readAccessLevel = AccessLevel.Public;
        /// <summary>
        /// 写入权限级别
        /// </summary>
        protected AccessLevel writeAccessLevel = AccessLevel.Public;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="doc">文档</param>
        public StoragerBase(Document doc)
        {
            m_Doc = doc;
        }

        /// <summary>
        /// 创建项目属性易扩展存储
        /// </summary>
        /// <returns>返回项目属性易扩展存储</returns>
        private DataStorage createDataStorage()
        {
            // The storage element is matched by the concrete class name, so each subclass finds
            // its own element, and the first match wins if several share a name.
            FilteredElementCollector collector = new FilteredElementCollector(m_Doc);
            IEnumerable<DataStorage> dataStorages = collector.OfClass(typeof(DataStorage))
                .Where(data => data.Name == GetType().Name).OfType<DataStorage>();
            if (dataStorages.Count() > 0)
            {
                return dataStorages.FirstOrDefault();
            }
            else
            {
                // A transaction is opened only when the element has to be created. Write calls
                // this method before starting its own transaction, so the two never nest.
                Transaction ts = new Transaction(m_Doc, "CreateData");
                ts.Start();
                DataStorage data = DataStorage.Create(m_Doc);
                data.Name = GetType().Name;
                ts.Commit();
                return data;
            }
        }

        /// <summary>
        /// 创建结构
        /// </summary>
        /// <typeparam name="TKey, TValue">泛型键类型，键值类型</typeparam>
        /// <param name="fieldName">结构字符串名称</param>
        /// <returns>返回实体结构</returns>
        private Schema CreateSchema<TKey, TValue>(string fieldName)
        {
            // The schema has a single field, named after the class, that holds a map from TKey to
            // TValue. A schema cannot change after Finish, so a different field layout needs a
            // different GUID.
            SchemaBuilder sb = new SchemaBuilder(new Guid(guid));
            sb.SetVendorId(vendorId);
            sb.SetReadAccessLevel(readAccessLevel);
            sb.SetWriteAccessLevel(writeAccessLevel);
            sb.SetSchemaName(GetType().Name);
            sb.SetDocumentation(GetType().Name);
            sb.AddMapField(fieldName, typeof(TKey), typeof(TValue));

            Schema schema = sb.Finish();
            return schema;
        }
        /// <summary>
        /// 创建结构
        /// </summary>
        /// <typeparam name="T">泛型类型</typeparam>
        /// <param name="fieldName">结构字符串名称</param>
        /// <returns>返回实体结构</returns>
        private Schema CreateSchema<T>(string fieldName)
        {
            // Same setup as the map overload, but with a single simple field of type T.
            SchemaBuilder sb = new SchemaBuilder(new Guid(guid));
            sb.SetVendorId(vendorId);
            sb.SetReadAccessLevel(readAccessLevel);
            sb.SetWriteAccessLevel(writeAccessLevel);
            sb.SetSchemaName(GetType().Name);
            sb.SetDocumentation(GetType().Name);
            sb.AddSimpleField(fieldName, typeof(T));

            Schema schema = sb.Finish();
            return schema;
        }

        /// <summary>
        /// 写入属性字典数据
        /// </summary>
        /// <typeparam name="T, TKey, TValue">属性字典泛类型，键泛类型，值泛类型</typeparam>
        /// <param name="dict">属性字典数据</param>
        protected void Write<T, TKey, TValue>(T dict) where T : IDictionary<TKey, TValue>
        {
            // The storage element is found or created before the write transaction starts, because
            // creating it commits a transaction of its own.
            DataStorage data = createDataStorage();
            Transaction ts = new Transaction(m_Doc, "WriteData");
            ts.Start();
            // A schema already registered under this GUID is reused instead of built, whether it
            // was created in this session or loaded with a document.
            Schema schema = Schema.Lookup(new Guid(guid));
            if (schema == null)
            {
                schema = CreateSchema<TKey, TValue>(GetType().Name);
            }
            Field field = schema.GetField(GetType().Name);
            Entity entity = new Entity(schema);
            entity.Set(field, dict);
            // SetEntity replaces any earlier entity of this schema on the element, so only the
            // latest value is kept.
            data.SetEntity(entity);
            ts.Commit();
        }
        /// <summary>
        /// 写入数据
        /// </summary>
        /// <typeparam name="T">数据泛类型</typeparam>
        /// <param name="value">数据值</param>
        protected void Write<T>(T value)
        {
            //创建项目属性易扩展存储
            DataStorage data = createDataStorage();
            //写入属性字典数据
            Transaction ts = new Transaction(m_Doc, "WriteData");
            ts.Start();
            Schema schema = Schema.Lookup(new Guid(guid));
            if (schema == null)
            {
                schema = CreateSchema<T>(GetType().Name);
            }
            Field field = schema.GetField(GetType().Name);
            Entity entity = new Entity(schema);
            // T must be a type that extensible storage accepts for a simple field;
            // FloorSetInfoStorge uses string.
            entity.Set(field, value);
            data.SetEntity(entity);
            ts.Commit();
        }
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <typeparam name="T">数据泛类型</typeparam>
        /// <returns>返回 指定数据</returns>
        protected T Read<T>()
        {
            // On read, this also creates the storage element when it is missing, so a read can
            // modify the document. It returns default(T) when no schema or valid entity exists.
            DataStorage data = createDataStorage();
            // When no schema with this GUID is known, as before any write, the method returns
            // default(T), which is null for string.
            Schema schema = Schema.Lookup(new Guid(guid));
            if (schema != null)
            {
                Field field = schema.GetField(GetType().Name);
                Entity entity = data.GetEntity(schema);
                if ((field != null) && (entity != null) && entity.IsValid())
                {
                    // The T requested here must match the type the field was written with.
                    return entity.Get<T>(field);
                }
            }
            return default(T);
        }
    }
}
