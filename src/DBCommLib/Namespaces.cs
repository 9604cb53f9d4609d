// 调用方只 using、不取类的命名空间
namespace DBCommLib { }
namespace DBCommLib.CommTables { }
namespace DBCommLib.DALPg { }
namespace DBCommLib.DALSQL { }
