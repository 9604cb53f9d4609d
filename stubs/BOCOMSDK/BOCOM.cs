// Stand-in for the bank's payment SDK (BOCOMSDK.BOCOM), which no registry serves. Only the members the
// project calls. It reaches no bank: every request is refused (false), unless a test sets the answer.
namespace BOCOMSDK
{
    public class BOCOM
    {
        /// <summary>What CancelOrder answers; false (refused) unless a test sets it.</summary>
        public static bool CancelOrderAnswer { get; set; }

        /// <summary>isTest: the bank's test environment rather than production (no difference here).</summary>
        public BOCOM(bool isTest)
        {
            IsTest = isTest;
        }

        public bool IsTest { get; }

        /// <summary>Cancel (refund) a paid order.</summary>
        public bool CancelOrder(string merNo, string subMerNo, string key, string orderId, string requestTime, string clientIp)
        {
            return CancelOrderAnswer;
        }
    }
}
