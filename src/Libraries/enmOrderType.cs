namespace Libraries
{
    /// <summary>
    /// 分页排序方向 (BaseGetData.GetList 的 Sort: 0 升序, 1 降序)
    /// </summary>
    public static class enmOrderType
    {
        public const int ASC = 0;
        public const int DESC = 1;
    }
}
