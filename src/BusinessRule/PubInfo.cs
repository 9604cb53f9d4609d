namespace BusinessRule
{
    /// <summary>
    /// Contract 的基类：即 Libraries.PubInfo（Bp、ResultMsg、Operate 等），
    /// 使入口能像其他处理类一样按类名创建 Contract 并调用 Operate。
    /// </summary>
    public abstract class PubInfo : Libraries.PubInfo
    {
    }
}
