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
    }
}
