/*
 * Internal enums with explicit codes; in IncidentState, 已撤销 is 9, the others 1 to 5.
 */
namespace Libraries
{
    internal enum IncidentReceptionState
    {
        未处理 = 1,
        已处理 = 2,
        已撤销 = 3
    }

    internal enum IncidentState
    {
        已撤销 = 9,
        已登记未提交 = 1,
        已提交未分派 = 2,
        已分派未完成 = 3,
        已完成未完结 = 4,
        已完结 = 5
    }
}
