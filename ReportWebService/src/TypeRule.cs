namespace TypeRule
{
    /// <summary>
    /// 预交款的款项方式（预交明细的 AccountWay 列）
    /// </summary>
    public static class TWAccountWay
    {
        /// <summary>
        /// 预交收款
        /// </summary>
        public const int PreCosts = 1;

        /// <summary>
        /// 预交余额退款
        /// </summary>
        public const int PreRefund = 8;
    }
}
