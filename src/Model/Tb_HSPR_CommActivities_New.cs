/*
 * Row classes for community activities and their sign-ups, written with DapperExtensions. Each
 * class's key is a string id, and sign-ups carry the activity's id.
 */
using System;

namespace Model
{
    // 社区活动与报名 (DapperExtensions 的 Insert/Update: 类名即表名, 第一个以 Id 结尾的属性为主键)。

    /// <summary>社区活动</summary>
    public class Tb_HSPR_CommActivities_New
    {
        /// <summary>
        /// The first property ending in Id, so it acts as the key.
        /// </summary>
        public string ActivitiesId { get; set; }
        public int CommId { get; set; }
        public long? CustId { get; set; }
        public string ActivitiesCategory { get; set; }
        public string ActivitiesTheme { get; set; }
        /// <summary>
        /// Not nullable, so an instance left unset holds DateTime.MinValue here and is written with
        /// that value.
        /// </summary>
        public DateTime ActivitiesEndDate { get; set; }
        public int? IsCharge { get; set; }
        public int? IsOnlineRegistr { get; set; }
        public DateTime? OnlineRegistrEndDate { get; set; }
        public int? IsApproved { get; set; }
        public int? IsCloseDisplay { get; set; }
        public DateTime? CreateTime { get; set; }
        public DateTime? LastModifyTime { get; set; }
        public int? IsDelete { get; set; }
        public DateTime? DelTime { get; set; }
    }

    /// <summary>活动的报名人</summary>
    public class Tb_HSPR_CommActivitiesPerson_New
    {
        /// <summary>
        /// Declared before ActivitiesId, so this, not ActivitiesId, is the key of a sign-up row.
        /// </summary>
        public string ActivitiesPersonId { get; set; }
        /// <summary>
        /// Holds the id of the activity the person signed up for.
        /// </summary>
        public string ActivitiesId { get; set; }
        public int CommId { get; set; }
        public DateTime? RegisTime { get; set; }
        public DateTime? LastModifyTime { get; set; }
        public int? IsDelete { get; set; }
        public DateTime? DelTime { get; set; }
    }
}
