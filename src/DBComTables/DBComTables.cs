using System;
using System.Data;

namespace DBComTables
{
    /// <summary>
    /// 表类所代表的表名 (TbHSPRRoomAdjunct: Tb_HSPR_RoomAdjunct); DapperExtensions 的 ClassMapper 按特性名读它
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute
    {
        public TableAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>
    /// 以 DBComTables.AppGlobal 全名调用的帮助方法, 即 Libraries.AppGlobal 的同名方法
    /// </summary>
    public static class AppGlobal
    {
        /// <summary>把行中与属性同名的列赋给实体</summary>
        public static void FillModel<T>(DataRow dr, T model)
        {
            Libraries.AppGlobal.FillModel(dr, model);
        }
    }

    /// <summary>
    /// 以 DBComTables.BaseModel 全名调用的行到实体转换, 即 Libraries.BaseModel
    /// </summary>
    public static class BaseModel<T> where T : new()
    {
        public static T ToModel(DataRow dr)
        {
            return Libraries.BaseModel<T>.ToModel(dr);
        }
    }
}
