// Small replacement for the DapperExtensions library (NuGet does not serve it here): only what the project
// calls. The extension methods on a connection build the statement for the entity's table and key
// (see Mapper.ClassMapper) and run it through Dapper with the entity's properties as parameters.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using DapperExtensions.Mapper;
using DapperExtensions.Sql;

namespace DapperExtensions
{
    /// <summary>What the paging procedure is given as its Sort argument (BaseGetData.GetList): 0 or 1</summary>
    public enum EnumDataSource
    {
        FromSQL = 0,
        FromSQLExec = 1
    }

    public static class DapperExtensions
    {
        /// <summary>Inserts the entity; returns its key value (an identity key is read back into the entity).</summary>
        public static dynamic Insert<T>(this IDbConnection connection, T entity, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            ClassMapper m = ClassMapper.Of(entity.GetType());
            if (m.KeyType == KeyType.Guid && Guid.Empty.Equals(m.Key.GetValue(entity, null)))
                m.Key.SetValue(entity, Guid.NewGuid(), null);
            if (m.KeyType != KeyType.Identity)
            {
                connection.Execute(SqlGenerator.Insert(m), entity, transaction, commandTimeout);
                return m.Key == null ? null : m.Key.GetValue(entity, null);
            }
            object id = connection.ExecuteScalar(SqlGenerator.Insert(m), entity, transaction, commandTimeout);
            if (id != null && id != DBNull.Value)
                m.Key.SetValue(entity, Convert.ChangeType(id, Nullable.GetUnderlyingType(m.Key.PropertyType) ?? m.Key.PropertyType), null);
            return m.Key.GetValue(entity, null);
        }

        /// <summary>Updates the entity's row by its key; true when a row changed.</summary>
        public static bool Update<T>(this IDbConnection connection, T entity, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            return connection.Execute(SqlGenerator.Update(ClassMapper.Of(entity.GetType())), entity, transaction, commandTimeout) > 0;
        }

        /// <summary>Deletes the entity's row by its key; true when a row went.</summary>
        public static bool Delete<T>(this IDbConnection connection, T entity, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            return connection.Execute(SqlGenerator.Delete(ClassMapper.Of(entity.GetType())), entity, transaction, commandTimeout) > 0;
        }

        /// <summary>The row whose key is id, or null.</summary>
        public static T Get<T>(this IDbConnection connection, object id, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            ClassMapper m = ClassMapper.Of(typeof(T));
            if (m.Key == null)
                throw new ArgumentException("No key property for table " + m.TableName);
            var p = new DynamicParameters();
            p.Add(m.Key.Name, id);
            return connection.Query<T>(SqlGenerator.Select(m, new[] { m.Key }), p, transaction, true, commandTimeout).FirstOrDefault();
        }

        /// <summary>The rows whose columns equal the properties of predicate (an anonymous object; null: all rows).</summary>
        public static IEnumerable<T> GetList<T>(this IDbConnection connection, object predicate = null, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            var where = predicate == null ? new System.Reflection.PropertyInfo[0] : predicate.GetType().GetProperties();
            return connection.Query<T>(SqlGenerator.Select(ClassMapper.Of(typeof(T)), where), predicate, transaction, true, commandTimeout);
        }
    }
}
