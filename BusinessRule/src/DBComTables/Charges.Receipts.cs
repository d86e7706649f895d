/*
 * Parameter holders for the receipt and report wrappers in TWBusinRule. The filter classes carry a
 * receipt ID or an SQLEx string, which a filter method passes on as @ReceID or @SQLEx. The
 * TbReport classes carry the values that the matching report insert method sends one-to-one as
 * stored-procedure parameters. The classes hold no logic and no defaults, so a property left unset
 * keeps its C# default: null for strings and 0 for numbers.
 */
namespace DBComTables.Charges
{
    /// <summary>
    /// 收款收据
    /// </summary>
    public class TbHSPRFeesReceipts
    {
        public long ReceID { get; set; }
    }

    /// <summary>
    /// 预交款收据
    /// </summary>
    public class TbHSPRAdvanceFeesReceipts
    {
        public long ReceID { get; set; }
    }

    /// <summary>
    /// 收据打印历史
    /// </summary>
    public class TbHSPRPrintReceiptsHis
    {
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// 退款收据
    /// </summary>
    public class TbHSPRRefundFeesReceipts
    {
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// 预交退款审核
    /// </summary>
    public class TbHSPRPrecRefundAudit
    {
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// 收据报表
    /// </summary>
    public class TbReportReceipt
    {
        public long RepID { get; set; }
        public int CommID { get; set; }
        public string PrintDate { get; set; }
        public long CustID { get; set; }
        public long RoomID { get; set; }
        public int PrintTimes { get; set; }
        public string UserCode { get; set; }
        public string BillsSign { get; set; }
        /// <summary>
        /// Rowdata and CommandData are sent with the NText type rather than with a size argument.
        /// </summary>
        public string Rowdata { get; set; }
        public string CommandData { get; set; }
        public int IsEmpty { get; set; }
    }

    /// <summary>
    /// 预交款收据报表
    /// </summary>
    public class TbReportPreReceipt
    {
        public int CommID { get; set; }
        public string PrintDate { get; set; }
        public string UserCode { get; set; }
        public int IsEmpty { get; set; }
        public string BillsSign { get; set; }
        public string Rowdata { get; set; }
        public string CommandData { get; set; }
    }

    /// <summary>
    /// 欠费报表
    /// </summary>
    public class TbReportArrearage
    {
        public long RepID { get; set; }
        public int CommID { get; set; }
        public string PrintDate { get; set; }
        public string FeesStateDate { get; set; }
        public string UserCode { get; set; }
        public long CustID { get; set; }
        public long RoomID { get; set; }
        public string Rowdata { get; set; }
        public string CommandData { get; set; }
        public int CreateMode { get; set; }
    }

    /// <summary>
    /// 缴款通知报表
    /// </summary>
    public class TbReportPayment
    {
        public int CommID { get; set; }
        public string PrintDate { get; set; }
        public string FeesStateDate { get; set; }
        public string FeesEndDate { get; set; }
        public string UserCode { get; set; }
        public long CustID { get; set; }
        public long RoomID { get; set; }
        public string Rowdata { get; set; }
        public string CommandData { get; set; }
        public int IsEmpty { get; set; }
        public int CreateMode { get; set; }
        public long UseRepID { get; set; }
    }
}
