namespace Model
{
    // 即 namespace Libraries 中的同名类 (Model.X 这样写的调用方用)。

    public class JSONHelper : Libraries.JSONHelper
    {
        protected JSONHelper() { }
    }

    public class EasyUiTree : Libraries.EasyUiTree { }
}
