/*
 * Row class linking a car to a parking space. The nullable insert and delete fields record who
 * added or removed the registration and when.
 */
using System;

namespace Model.HSPR
{
    /// <summary>
    /// 车辆的车位登记 (主键 Id; Status 1 为已删除)
    /// </summary>
    public class Tb_HSPR_Parking_Car_DatePeriod
    {
        public string Id { get; set; }
        public string CarID { get; set; }
        public long ParkID { get; set; }
        public int Status { get; set; }
        public string InsertUserCode { get; set; }
        public DateTime? InsertDateTime { get; set; }
        /// <summary>
        /// DeleteUserCode and DeleteDateTime stay null until the registration is deleted.
        /// </summary>
        public string DeleteUserCode { get; set; }
        public DateTime? DeleteDateTime { get; set; }
    }
}
