/*
 * Re-exports two constants from the global TypeRule namespace; because they are consts, their
 * values are compiled into each caller.
 */
namespace BusinessRule.TypeRule
{
    /// <summary>审核类别：与 TypeRule.TWAuditType 相同</summary>
    public static class TWAuditType
    {
        public const int AllFees = global::TypeRule.TWAuditType.AllFees;
    }

    /// <summary>计费方式：与 TypeRule.TWStanFormula 相同</summary>
    public static class TWStanFormula
    {
        public const string Dosage = global::TypeRule.TWStanFormula.Dosage;
    }
}
