namespace ELBELIA.Common
{
    /// <summary>EasyUI 树的 JSON（同 Libraries.EasyUiTree）</summary>
    public class EasyUiTree : Libraries.EasyUiTree
    {
    }
}
