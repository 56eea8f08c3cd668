// Stand-in for the phone's LINQ to SQL over SQLite: the mapping of a [Table] class (with the
// subclasses its [InheritanceMapping] names) to a SQLite table, and the value conversions.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Linq.Mapping;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace System.Data.Linq
{
    internal sealed class MetaColumn
    {
        public MetaColumn(PropertyInfo property, ColumnAttribute attribute)
        {
            Property = property;
            Attribute = attribute;
        }

        public PropertyInfo Property { get; private set; }

        public ColumnAttribute Attribute { get; private set; }

        public string Name
        {
            // This is always the property's name; in LINQ to SQL, ColumnAttribute.Name can give
            // the column a different one.
            get { return Property.Name; }
        }

        public string Definition
        {
            get
            {
                var type = Nullable.GetUnderlyingType(Property.PropertyType) ?? Property.PropertyType;
                var sqlType = type == typeof(double) || type == typeof(float) ? "REAL"
                    : type == typeof(string) || type == typeof(DateTime) ? "TEXT"
                    : "INTEGER";
                var definition = MetaTable.Quote(Name) + " " + sqlType;
                if (Attribute.IsPrimaryKey)
                {
                    definition += Attribute.IsDbGenerated ? " PRIMARY KEY AUTOINCREMENT" : " PRIMARY KEY";
                }
                return definition;
            }
        }

        /// <summary>
        /// The column's value for the database; NULL for an object whose type lacks the property.
        /// </summary>
        public object Read(object entity)
        {
            return Property.DeclaringType.IsInstanceOfType(entity) ? ToDb(Property.GetValue(entity)) : DBNull.Value;
        }

        public void Write(object entity, object dbValue)
        {
            if (Property.DeclaringType.IsInstanceOfType(entity) && Property.CanWrite)
            {
                Property.SetValue(entity, FromDb(dbValue));
            }
        }

        /// <summary>
        /// Integers, bools and enums as INTEGER, doubles as REAL, DateTime as round-trip ISO text.
        /// </summary>
        public static object ToDb(object value)
        {
            switch (value)
            {
                case null:
                    return DBNull.Value;
                case bool b:
                    return b ? 1L : 0L;
                case DateTime d:
                    return d.ToString("o", CultureInfo.InvariantCulture);
                case double or float:
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case string s:
                    return s;
                default:
                    return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
        }

        public object FromDb(object value)
        {
            var type = Nullable.GetUnderlyingType(Property.PropertyType) ?? Property.PropertyType;
            if (value == null || value is DBNull)
            {
                return type == Property.PropertyType && type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(bool))
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse((string)value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }

    internal sealed class MetaTable
    {
        private static readonly ConcurrentDictionary<Type, MetaTable> _tables = new ConcurrentDictionary<Type, MetaTable>();

        private readonly InheritanceMappingAttribute[] _inheritance;

        private MetaTable(Type type)
        {
            var root = type;
            while (root != null && root.GetCustomAttribute<TableAttribute>() == null)
            {
                root = root.BaseType;
            }
            if (root == null)
            {
                throw new InvalidOperationException(type.Name + " is not mapped to a table.");
            }

            RootType = root;
            Name = root.GetCustomAttribute<TableAttribute>().Name ?? root.Name;
            _inheritance = root.GetCustomAttributes<InheritanceMappingAttribute>().ToArray();
            Columns = new List<MetaColumn>();
            foreach (var mapped in new[] { root }.Concat(_inheritance.Select(x => x.Type)))
            {
                foreach (var property in mapped.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    var attribute = property.GetCustomAttribute<ColumnAttribute>(true);
                    if (attribute != null && Columns.All(x => x.Name != property.Name))
                    {
                        Columns.Add(new MetaColumn(property, attribute));
                    }
                }
            }
            // Only the first primary-key column is used; LINQ to SQL also maps keys made of
            // several columns.
            Key = Columns.FirstOrDefault(x => x.Attribute.IsPrimaryKey)
                  ?? throw new InvalidOperationException(root.Name + " has no primary key column.");
            Discriminator = Columns.FirstOrDefault(x => x.Attribute.IsDiscriminator);
        }

        public Type RootType { get; private set; }

        public string Name { get; private set; }

        public List<MetaColumn> Columns { get; private set; }

        public MetaColumn Key { get; private set; }

        public MetaColumn Discriminator { get; private set; }

        public static MetaTable For(Type type)
        {
            return _tables.GetOrAdd(type, x => new MetaTable(x));
        }

        public static string Quote(string identifier)
        {
            return "\"" + identifier.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// The discriminator code of an object's type, for the database.
        /// </summary>
        public object CodeOf(Type type)
        {
            var mapping = _inheritance.FirstOrDefault(x => x.Type == type)
                          ?? throw new InvalidOperationException(type.Name + " has no inheritance mapping.");
            return MetaColumn.ToDb(mapping.Code);
        }

        /// <summary>
        /// The type to create for a row: by its discriminator code, the default type for an
        /// unknown code, the table's class when there is no inheritance.
        /// </summary>
        public Type TypeOf(object dbCode)
        {
            if (Discriminator == null)
            {
                return RootType;
            }
            var mapping = _inheritance.FirstOrDefault(x => Equals(MetaColumn.ToDb(x.Code), dbCode))
                          ?? _inheritance.FirstOrDefault(x => x.IsDefault)
                          ?? throw new InvalidOperationException("No type for discriminator " + dbCode + ".");
            return mapping.Type;
        }

        public object[] Snapshot(object entity)
        {
            return Columns.Select(x => x.Read(entity)).ToArray();
        }
    }
}
