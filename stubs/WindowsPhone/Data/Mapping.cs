// Stand-in for the phone's LINQ to SQL mapping attributes: which classes are tables, which
// properties are columns, and which subclasses share a table.
using System;

namespace System.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class TableAttribute : Attribute
    {
        /// <summary>
        /// The table's name; null names it after the class.
        /// </summary>
        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }

        public bool IsDbGenerated { get; set; }

        public bool IsDiscriminator { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class InheritanceMappingAttribute : Attribute
    {
        public object Code { get; set; }

        public Type Type { get; set; }

        public bool IsDefault { get; set; }
    }
}
