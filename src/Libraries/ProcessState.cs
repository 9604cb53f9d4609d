/*
 * Holds the business types for process records as sixteen string constants, each value equal to
 * its name. Callers store the type as text, while the compiler catches a misspelled name. Nothing
 * here is computed or checked.
 */
namespace Libraries
{
    /// <summary>
    /// 报事流程的业务类型 (写入处理记录, 值即名称)
    /// </summary>
    public static class ProcessState
    {
        public const string 接待人提交分派人 = "接待人提交分派人";
        public const string 分派人提交责任人 = "分派人提交责任人";
        public const string 分派人完结 = "分派人完结";
        public const string 分派人退回接待人 = "分派人退回接待人";
        public const string 分派人退回责任人 = "分派人退回责任人";
        public const string 责任人退回分派人 = "责任人退回分派人";
        public const string 回访人退回分派人 = "回访人退回分派人";
        public const string 回访人成功回访 = "回访人成功回访";
        public const string 回访人不成功回访 = "回访人不成功回访";
        public const string 关闭回访 = "关闭回访";
        public const string 业主重复报事 = "业主重复报事";
        public const string 协商升级 = "协商升级";
        public const string 诉讼通知 = "诉讼通知";
        public const string 报事催办 = "报事催办";
        public const string 控制修改 = "控制修改";
        public const string 核实情况 = "核实情况";
    }
}
