/*
 * Public structs group fee data: a due date with a following date range and amount, per-meter
 * charge values keyed by community, room and meter ids, and a field's sign, name, type, value and
 * width.
 */
using System.Data.SqlClient;
using System.Web.UI;
namespace Libraries
{
    /// <summary>
    /// 缴费类

    /// </summary>
    public struct structFees
    {
        public string FeesDueDate;//应缴日期
        public string FeesStateDate;//之后时间段起始
        public string FeesEndDate;//之后时间段终止
        public decimal DueAmount;//应缴费
    } 
    /// <summary>
    /// 主要是存储单个meter的收费信息
    /// </summary>
    public struct structMeterFees                           //缴费结构母体！
    {
        public int CommID;
        /// <summary>
        /// RoomID and MeterID are long while CommID is int.
        /// </summary>
        public long RoomID;
        public long MeterID;    
        public string ListDate;            // 传入

        public decimal Amount;      //实缴Amount//解释缴费馈赠单元所增加的时长数目
        public long FeesID;                                                //停用 预付对应的缴费单

        /// <summary>
        /// These flags are ints, not Booleans, so any integer can be stored.
        /// </summary>
        public int IsCharge;
        public int IsBank;
        public int IsFreeze;
        public int IsProperty;
        public int IsPrec;

        public decimal DueAmount;       //返回//得到表示表示的应缴总费用

        public decimal DebtsAmount; 	//表欠费
    }

    public struct structField
    {
        public string FieldSign;
        public string FieldName;
        public string FieldDateType;
        public string FieldValue;
        public int FieldWidth;
    }
}
