// Stand-in for Revit's API (Autodesk.Revit.DB.ExtensibleStorage): not Revit, only what the add-in calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel
    {
        Public = 1,
        Vendor = 2,
        Application = 3
    }

    public enum ContainerType
    {
        Simple = 0,
        Array = 1,
        Map = 2
    }

    /// <summary>
    /// A data layout known to the session by its GUID: built with SchemaBuilder, or read with a
    /// model file that stores entities of it.
    /// </summary>
    public class Schema
    {
        private static readonly Dictionary<Guid, Schema> s_Schemas = new Dictionary<Guid, Schema>();
        internal readonly List<Field> Fields = new List<Field>();

        internal Schema(Guid guid, string name)
        {
            GUID = guid;
            SchemaName = name;
        }

        public Guid GUID { get; private set; }

        public string SchemaName { get; private set; }

        public static Schema Lookup(Guid guid)
        {
            Schema schema;
            return s_Schemas.TryGetValue(guid, out schema) ? schema : null;
        }

        public Field GetField(string fieldName)
        {
            return Fields.FirstOrDefault(f => f.FieldName == fieldName);
        }

        /// <summary>Makes the schema known to the session; a GUID may be used once.</summary>
        internal static Schema Register(Schema schema)
        {
            if (s_Schemas.ContainsKey(schema.GUID))
            {
                throw new InvalidOperationException("A schema with GUID " + schema.GUID + " already exists.");
            }
            s_Schemas[schema.GUID] = schema;
            return schema;
        }
    }

    public class Field
    {
        internal Field(string name, ContainerType containerType, Type keyType, Type valueType)
        {
            FieldName = name;
            ContainerType = containerType;
            KeyType = keyType;
            ValueType = valueType;
        }

        public string FieldName { get; private set; }

        public ContainerType ContainerType { get; private set; }

        public Type KeyType { get; private set; }

        public Type ValueType { get; private set; }
    }

    public class SchemaBuilder
    {
        private readonly Guid m_Guid;
        private readonly List<Field> m_Fields = new List<Field>();
        private string m_Name;

        public SchemaBuilder(Guid guid)
        {
            m_Guid = guid;
        }

        public void SetVendorId(string vendorId)
        {
        }

        public void SetReadAccessLevel(AccessLevel level)
        {
        }

        public void SetWriteAccessLevel(AccessLevel level)
        {
        }

        public void SetDocumentation(string documentation)
        {
        }

        public void SetSchemaName(string name)
        {
            m_Name = name;
        }

        public void AddSimpleField(string fieldName, Type fieldType)
        {
            m_Fields.Add(new Field(fieldName, ContainerType.Simple, null, fieldType));
        }

        public void AddMapField(string fieldName, Type keyType, Type valueType)
        {
            m_Fields.Add(new Field(fieldName, ContainerType.Map, keyType, valueType));
        }

        /// <summary>Registers the schema; throws when a schema with its GUID exists already.</summary>
        public Schema Finish()
        {
            Schema schema = new Schema(m_Guid, m_Name);
            schema.Fields.AddRange(m_Fields);
            return Schema.Register(schema);
        }
    }

    /// <summary>The values of one schema's fields; a map is stored as a copy.</summary>
    public class Entity
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        /// <summary>An invalid entity: no schema, no values.</summary>
        public Entity()
        {
        }

        public Entity(Schema schema)
        {
            Schema = schema;
        }

        public Schema Schema { get; private set; }

        public bool IsValid()
        {
            return Schema != null;
        }

        public void Set<T>(Field field, T value)
        {
            Values[field.FieldName] = field.ContainerType == ContainerType.Map
                ? Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(field.KeyType, field.ValueType), value)
                : value;
        }

        /// <summary>The stored value; an empty map or the default when the field was not set.</summary>
        public T Get<T>(Field field)
        {
            if (!IsValid())
            {
                throw new InvalidOperationException("The entity is not valid.");
            }
            object value;
            if (Values.TryGetValue(field.FieldName, out value))
            {
                return field.ContainerType == ContainerType.Map
                    ? (T)Activator.CreateInstance(value.GetType(), value)
                    : (T)value;
            }
            return field.ContainerType == ContainerType.Map
                ? (T)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(field.KeyType, field.ValueType))
                : default(T);
        }

        public T Get<T>(string fieldName)
        {
            return Get<T>(Schema.GetField(fieldName));
        }
    }
}
