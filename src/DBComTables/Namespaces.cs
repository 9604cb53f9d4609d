// 调用方 using 到、此处没有类的 DBComTables 子命名空间 (空声明即可让 using 成立)。
// 注意: 有了 DBComTables.System, DBComTables 命名空间内的代码不能再写 System.Xxx 全名, 要用 using。
namespace DBComTables.AssetLifeCycle { }
namespace DBComTables.BaseData { }
namespace DBComTables.BillTables { }
namespace DBComTables.CP { }
namespace DBComTables.CalCulator { }
namespace DBComTables.CardReader { }
namespace DBComTables.ChargeSet { }
namespace DBComTables.Communication { }
namespace DBComTables.Cost { }
namespace DBComTables.CustFile { }
namespace DBComTables.Exa { }
namespace DBComTables.Fee { }
namespace DBComTables.Finance { }
namespace DBComTables.OA { }
namespace DBComTables.Propertymgmt { }
namespace DBComTables.Pub { }
namespace DBComTables.RepayList { }
namespace DBComTables.Rpt { }
namespace DBComTables.SYS { }
namespace DBComTables.SubjectBank.Exts { }
namespace DBComTables.System { }
namespace DBComTables.SystemManage { }
namespace DBComTables.SystemTables { }
namespace DBComTables.iHSPRNtw { }
