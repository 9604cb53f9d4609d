/*
 * Turns a reader with several result sets into a DataSet. DataTable.Load reads the current result
 * set and moves the reader on, closing it after the last one, which ends the loop. The tables are
 * named Table, Table1, Table2 and so on.
 */
using System.Data;

namespace Dapper
{
    /// <summary>
    /// 读取器与 DataSet
    /// </summary>
    public static class DataConversion
    {
        /// <summary>
        /// 读取器的每个结果集一张表, 读完后关闭读取器
        /// </summary>
        public static DataSet ToDataSet(this IDataReader reader)
        {
            DataSet ds = new DataSet();
            using (reader)
            {
                do
                {
                    DataTable dt = new DataTable("Table" + (ds.Tables.Count == 0 ? "" : ds.Tables.Count.ToString()));
                    dt.Load(reader);
                    ds.Tables.Add(dt);
                } while (!reader.IsClosed);
            }
            return ds;
        }
    }
}
