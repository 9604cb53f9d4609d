// Small replacement for the DapperExtensions library (NuGet does not serve it here): only what the project
// calls. The mapping of a class to its table, as DapperExtensions' AutoClassMapper does it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DapperExtensions.Mapper
{
    public enum KeyType { NotAKey, Identity, Guid, Assigned }

    /// <summary>
    /// A class and its table. Table: the Name of an attribute named TableAttribute on the class
    /// (e.g. System.ComponentModel.DataAnnotations.Schema.TableAttribute), else the class name.
    /// Columns: the public read-write properties of simple types, except those marked with an attribute named
    /// NotMappedAttribute. Key: the property marked with an attribute named KeyAttribute, else the one named Id,
    /// else the first whose name ends in Id (case ignored). An integer key is an identity column (left out of
    /// the INSERT, read back with SCOPE_IDENTITY()), an empty Guid key is filled before the INSERT, any other
    /// key is given by the caller.
    /// </summary>
    public sealed class ClassMapper
    {
        private static readonly ConcurrentDictionary<Type, ClassMapper> Cache = new ConcurrentDictionary<Type, ClassMapper>();

        private ClassMapper(Type type)
        {
            object table = Attribute(type, "TableAttribute");
            TableName = table == null ? type.Name : (string)table.GetType().GetProperty("Name").GetValue(table, null);
            Columns = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && IsSimple(p.PropertyType)
                    && Attribute(p, "NotMappedAttribute") == null)
                .ToList();
            Key = Columns.FirstOrDefault(p => Attribute(p, "KeyAttribute") != null)
                ?? Columns.FirstOrDefault(p => string.Equals(p.Name, "Id", StringComparison.OrdinalIgnoreCase))
                ?? Columns.FirstOrDefault(p => p.Name.EndsWith("Id", StringComparison.OrdinalIgnoreCase));
            Type k = Key == null ? null : Nullable.GetUnderlyingType(Key.PropertyType) ?? Key.PropertyType;
            KeyType = k == null ? KeyType.NotAKey
                : k == typeof(int) || k == typeof(long) || k == typeof(short) ? KeyType.Identity
                : k == typeof(Guid) ? KeyType.Guid : KeyType.Assigned;
        }

        public static ClassMapper Of(Type type)
        {
            return Cache.GetOrAdd(type, t => new ClassMapper(t));
        }

        public string TableName { get; private set; }
        public IList<PropertyInfo> Columns { get; private set; }
        public PropertyInfo Key { get; private set; }
        public KeyType KeyType { get; private set; }

        private static object Attribute(MemberInfo m, string name)
        {
            return m.GetCustomAttributes(true).FirstOrDefault(a => a.GetType().Name == name);
        }

        private static bool IsSimple(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)
                || t == typeof(Guid) || t == typeof(byte[]);
        }
    }
}
