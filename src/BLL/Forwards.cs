/*
 * Forwards BLL calls to the Libraries types of the same name: EasyUiTree and BaseGetData only
 * inherit, and FillModel passes its row and model straight through.
 */
using System.Data;

namespace BLL
{
    // 即 namespace Libraries 中的同名类与函数 (BLL.X 这样写的调用方用)。

    public class EasyUiTree : Libraries.EasyUiTree { }

    public static class AppGlobal
    {
        public static void FillModel<T>(DataRow dr, T model)
        {
            Libraries.AppGlobal.FillModel(dr, model);
        }
    }
}

namespace BLL.Common
{
    public class BaseGetData : Libraries.BaseGetData
    {
        protected BaseGetData() { }
    }
}
