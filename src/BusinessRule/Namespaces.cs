// 处理类 using 到、但不取其中任何类型的 BusinessRule 子命名空间
namespace BusinessRule.Base { }
namespace BusinessRule.BASE { }
namespace BusinessRule.House { }
namespace BusinessRule.HSPR { }
namespace BusinessRule.Implement { }
namespace BusinessRule.Interface { }
namespace BusinessRule.Proh { }
