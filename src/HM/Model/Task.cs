namespace HM.Model.Task
{
    /// <summary>表 Tb_Task 的行（后台统计任务进度），同 ELBELIA 的实体</summary>
    public class Tb_Task : ELBELIA.Model.Task.Tb_Task
    {
    }
}
