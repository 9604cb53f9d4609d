/*
 * Holds two types. ExecResult adds nothing to its ELBELIA base, so code in this namespace can name
 * the same result type. The second is a plain row class for project state categories, where
 * nullable Sort, IsDelete and time columns keep database NULLs as null.
 */
using System;

namespace HM.Model.PublicModel
{
    /// <summary>操作结果: 即 ELBELIA 的 ExecResult</summary>
    public class ExecResult : ELBELIA.Model.PublicModel.ExecResult { }

    /// <summary>表 Tb_HSPR_ProjectStateSeeting 的行（项目状态分类）</summary>
    public class Tb_HSPR_ProjectStateSeeting
    {
        public string ID { get; set; }
        public string ParentID { get; set; }
        public string TypeName { get; set; }
        public int? Sort { get; set; }
        public string AddUserCode { get; set; }
        public DateTime? AddTime { get; set; }
        public string UpdateUserCode { get; set; }
        public DateTime? UpdateTime { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserCode { get; set; }
        public DateTime? DelTime { get; set; }
    }
}
