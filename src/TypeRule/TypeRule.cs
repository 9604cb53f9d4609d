namespace TypeRule
{
    // 业务规则中的类型常量。类不是 static 的, 以便别的命名空间中同名的类继承后沿用这些常量。

    /// <summary>住户类型 (Tb_HSPR_Customer 的 LiveType1/2/3, Tb_HSPR_CustomerLive 的 LiveType)</summary>
    public class TWLiveType
    {
        public const int Owner = 1;   // 业主
        public const int Client = 2;  // 租户
        public const int OTher = 3;   // 其他 (家属等)
    }

    /// <summary>记账方式 (AccountWay): 2 实收, 3 预存 ...</summary>
    public class TWAccountWay
    {
        public const int ChgFee = 2;     // 收费
        public const int PreCosts = 3;   // 预存(待收)
        public const int Refund = 4;     // 退款
        public const int PreRefund = 5;  // 预存退款
        public const int Surplus = 6;    // 多交
    }

    /// <summary>票据用途</summary>
    public class TWBillUseCase
    {
        public const int PreCosts = 2;   // 预存单
    }

    /// <summary>审核类型 (Tb_HSPR_AuditingSet.AuditType)</summary>
    public class TWAuditType
    {
        public const int AllFees = 1;       // 费用
        public const int PaymentApply = 2;  // 交款申请
        public const int Contract = 3;      // 合同
    }

    /// <summary>登录机构的类别 (BasePage.LoginFunType)</summary>
    public class TWEntryType
    {
        public const string ParentCompany = "1";     // 总公司
        public const string FilialeCompany = "2";    // 分公司
        public const string ManagementOffice = "3";  // 物管处
    }

    /// <summary>事件分派方式 (DispType)</summary>
    public class TWIncidentDispType
    {
        public const int Dispatching = 1;      // 分派 (编号 P)
        public const int Coordination = 2;     // 协调 (编号 X)
        public const int OralDispatching = 3;  // 口头派工
    }

    /// <summary>注册类别 (Tb_Sys_User.RegType)</summary>
    public class TWRegType
    {
        public const int Property = 1;  // 物业用户
    }

    /// <summary>计费公式 (StanFormula)</summary>
    public class TWStanFormula
    {
        public const string Dosage = "3";                // 按用量
        public const string QuarterFixed = "11";         // 按季: 固定
        public const string QuarterBuildArea = "12";     // 按季: 建筑面积
        public const string QuarterInteriorArea = "13";  // 按季: 套内面积
        public const string QuarterGardenArea = "14";    // 按季: 花园面积
        public const string QuarterParkArea = "15";      // 按季: 车位面积
    }

    /// <summary>系统费用标识 (SysCostSign): S 按实际计费的表, G 公区 (暂估) 表</summary>
    public class TWSysCost
    {
        public const string Water = "S1";
        public const string Eletricity = "S2";
        public const string Gas = "S3";
        public const string Heating = "S4";
        public const string WaterPublic = "G1";
        public const string ElectPublic = "G2";
        public const string GasPublic = "G3";
        public const string WarmPublic = "G4";
        public const string PropFee = "B1";              // 物业费
        public const string CarFee = "B2";               // 车位费
        public const string IncidentFee = "B3";          // 报事 (有偿服务) 费
        public const string PropertyRightTaxFee = "B4";  // 产权税费
    }

    /// <summary>表计类型 (页面的 MeterTypes), 与 TWSysCost 中表的标识相同</summary>
    public class TWSysMeterType
    {
        public const string Water = TWSysCost.Water;
        public const string Eletricity = TWSysCost.Eletricity;
        public const string Gas = TWSysCost.Gas;
        public const string Heating = TWSysCost.Heating;
        public const string WaterPublic = TWSysCost.WaterPublic;
        public const string ElectPublic = TWSysCost.ElectPublic;
        public const string GasPublic = TWSysCost.GasPublic;
        public const string WarmPublic = TWSysCost.WarmPublic;
    }

    /// <summary>系统版本 (AppGlobal.GetSysVersion, 比较时不分大小写)</summary>
    public class TWSysVersion
    {
        public const string Completely = "Completely";  // 完整版
        public const string Group = "Group";            // 集团版
    }

    /// <summary>系统节点编号</summary>
    public class TWSysNodeCode
    {
        public const string BlocCode = "01";  // 集团 (机构树的根)
    }
}
