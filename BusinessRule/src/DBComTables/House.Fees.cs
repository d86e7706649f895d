/*
 * HSPR_Room_Base_Filter sends RoomID and SQLEx from these classes, while
 * HSPR_CustomerLive_Base_Filter sends only SQLEx.
 */
namespace DBComTables.House
{
    /// <summary>
    /// 房屋
    /// </summary>
    public class TbHSPRRoom
    {
        public long RoomID { get; set; }
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// 客户入住
    /// </summary>
    public class TbHSPRCustomerLive
    {
        public string SQLEx { get; set; }
    }
}
