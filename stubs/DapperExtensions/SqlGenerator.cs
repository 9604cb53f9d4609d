// Small replacement for the DapperExtensions library (NuGet does not serve it here): only what the project
// calls. The SQL Server statements for a mapped class; values go as parameters named after the properties.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DapperExtensions.Mapper;

namespace DapperExtensions.Sql
{
    public static class SqlGenerator
    {
        /// <summary>INSERT of every column but an identity key, then for an identity key the new key value</summary>
        public static string Insert(ClassMapper m)
        {
            List<PropertyInfo> cols = m.Columns.Where(c => !(c == m.Key && m.KeyType == KeyType.Identity)).ToList();
            string sql = "INSERT INTO " + Quote(m.TableName) + " (" + string.Join(", ", cols.Select(c => Quote(c.Name)))
                + ") VALUES (" + string.Join(", ", cols.Select(c => "@" + c.Name)) + ")";
            return m.KeyType == KeyType.Identity ? sql + ";SELECT CAST(SCOPE_IDENTITY() AS BIGINT) AS [Id]" : sql;
        }

        /// <summary>UPDATE of every column but the key, for the row of the key</summary>
        public static string Update(ClassMapper m)
        {
            return "UPDATE " + Quote(m.TableName) + " SET "
                + string.Join(", ", m.Columns.Where(c => c != m.Key).Select(Equal)) + " WHERE " + Equal(KeyOf(m));
        }

        private static PropertyInfo KeyOf(ClassMapper m)
        {
            if (m.Key == null)
                throw new ArgumentException("No key property for table " + m.TableName);
            return m.Key;
        }

        private static string Equal(PropertyInfo c)
        {
            return Quote(c.Name) + " = @" + c.Name;
        }

        private static string Quote(string name)
        {
            return string.Join(".", name.Split('.').Select(n => "[" + n.Trim('[', ']') + "]"));
        }
    }
}
