namespace DBComTables.Charges
{
    /// <summary>
    /// 费用
    /// </summary>
    public class TbHSPRFees
    {
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// 费用明细
    /// </summary>
    public class TbHSPRFeesDetail
    {
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// 托收收据
    /// </summary>
    public class TbHSPRFeesConSign
    {
        public long ReceID { get; set; }
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// 托收收据明细
    /// </summary>
    public class TbHSPRFeesConSignDetail
    {
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// 预收费用明细
    /// </summary>
    public class TbHSPRPreCostsDetail
    {
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// 预收冲抵明细
    /// </summary>
    public class TbHSPROffsetPreDetail
    {
        public string SQLEx { get; set; }
    }
}
