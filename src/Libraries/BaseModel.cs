/*
 * Builds or fills an object of type T from a request row by passing both to AppGlobal.FillModel.
 */
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 由请求行生成实体: 与属性同名的列赋给属性 (见 AppGlobal.FillModel)
    /// </summary>
    public static class BaseModel<T> where T : new()
    {
        public static T ToModel(DataRow dr)
        {
            T model = new T();
            AppGlobal.FillModel(dr, model);
            return model;
        }

        public static void ToModel(ref T model, DataRow dr)
        {
            // An existing object is filled in place, and a new one is made only when the reference
            // is null.
            if (model == null)
                model = new T();
            AppGlobal.FillModel(dr, model);
        }
    }
}
