/*
 * Row classes for the key management tables: areas, a typed dictionary, keys and key loan records.
 * Each of the four classes keeps a string ID, an IsDelete flag, and user and time pairs for
 * adding, updating and deleting. Because value-type columns are nullable, a caller that builds an
 * object for an update sets only the columns it changes, and the rest stay out of the statement.
 */
using System;

namespace Model
{
    // 钥匙管理的表 (类名即表名, 主键 ID)。值类型的列可空: 没有赋值的列不进 INSERT/UPDATE (见 Common.SqlHelper)。

    /// <summary>重点区域</summary>
    public class Tb_Key_Area
    {
        public string ID { get; set; }
        public long? LongTimeStamp { get; set; }
        public int? CommID { get; set; }
        public string RoleName { get; set; }
        public string UserName { get; set; }
        public string Tel { get; set; }
        public string Remark { get; set; }
        /// <summary>
        /// IsDelete together with DelUserId and DelTime marks a row as deleted. The row itself
        /// stays in the table.
        /// </summary>
        public int? IsDelete { get; set; }
        public string AddUserId { get; set; }
        public DateTime? AddTime { get; set; }
        public string UpdateUserId { get; set; }
        public DateTime? UpdateTime { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
    }

    /// <summary>钥匙的基础字典 (DType 为字典类别)</summary>
    public class Tb_Key_Dictionary
    {
        public string ID { get; set; }
        /// <summary>
        /// Rows are grouped by DType, and Sort orders the entries inside one group.
        /// </summary>
        public string DType { get; set; }
        public string Name { get; set; }
        public int? Sort { get; set; }
        public int? IsDelete { get; set; }
        public string AddUserId { get; set; }
        public DateTime? AddTime { get; set; }
        public string UpdateUserId { get; set; }
        public DateTime? UpdateTime { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
    }

    /// <summary>钥匙 (State: 已登记 / 已借出 / 已损坏 ...)</summary>
    public class Tb_Key_KeyInfo
    {
        public string ID { get; set; }
        public long? LongTimeStamp { get; set; }
        public int? CommID { get; set; }
        public string DataType { get; set; }
        public string KeyTypeID { get; set; }
        /// <summary>
        /// KeyCode and KeyName identify the key; KeyCount is nullable, so an update that leaves it
        /// unset does not change it.
        /// </summary>
        public string KeyCode { get; set; }
        public string KeyName { get; set; }
        public int? KeyCount { get; set; }
        public long? CustID { get; set; }
        public long? RoomID { get; set; }
        public string RegisterUserName { get; set; }
        public DateTime? RegisterDate { get; set; }
        /// <summary>
        /// Held as text, not as a number. Per the record summary it reads "已" followed by the Type
        /// of the latest record.
        /// </summary>
        public string State { get; set; }
        public int? Sort { get; set; }
        public int? IsDelete { get; set; }
        public string AddUserId { get; set; }
        public DateTime? AddTime { get; set; }
        public string UpdateUserId { get; set; }
        public DateTime? UpdateTime { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
    }

    /// <summary>钥匙的借还记录 (Type: 借出 / 归还 ..., 钥匙的 State 为 "已" + Type)</summary>
    public class Tb_Key_Record
    {
        public string ID { get; set; }
        /// <summary>
        /// Holds the ID of the key that the record belongs to.
        /// </summary>
        public string KeyInfoID { get; set; }
        public string Type { get; set; }
        public string UserName { get; set; }
        public string Relationship { get; set; }
        /// <summary>
        /// PublicDate and OptDate are separate nullable dates; either can be left unset.
        /// </summary>
        public DateTime? PublicDate { get; set; }
        public DateTime? OptDate { get; set; }
        public string OptUserName { get; set; }
        public string Remark { get; set; }
        public int? IsDelete { get; set; }
        public string AddUserId { get; set; }
        public DateTime? AddTime { get; set; }
        public string UpdateUserId { get; set; }
        public DateTime? UpdateTime { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
    }
}
