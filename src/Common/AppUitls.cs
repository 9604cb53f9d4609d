/*
 * Turns a typed list into a DataSet with one table by reflection, through a single shared
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Common
{
    /// <summary>
    /// 对象与 DataSet 的转换
    /// </summary>
    public class AppUitls
    {
        /// <summary>
        /// The private constructor below makes this the only instance.
        /// </summary>
        public static readonly AppUitls Current = new AppUitls();

        private AppUitls() { }

        /// <summary>
        /// 表 tableName: 列为 T 的公有属性 (可空类型取其基础类型), 每个对象一行, null 写 DBNull
        /// </summary>
        public DataSet ToDataSet1<T>(IList<T> list, string tableName)
        {
            DataTable dt = new DataTable(tableName);
            // Indexers are skipped because they cannot be read without arguments.
            PropertyInfo[] props = Array.FindAll(typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance), p => p.GetIndexParameters().Length == 0);
            foreach (PropertyInfo p in props)
                dt.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
            // An empty list yields a table with columns but no rows.
            foreach (T item in list)
            {
                DataRow row = dt.NewRow();
                foreach (PropertyInfo p in props)
                    row[p.Name] = p.GetValue(item, null) ?? DBNull.Value;
                dt.Rows.Add(row);
            }
            DataSet ds = new DataSet();
            ds.Tables.Add(dt);
            return ds;
        }
    }
}
