/*
 * Carries the SQLEx that HSPR_ParkingHand_Base_Filter sends as @SQLEx.
 */
namespace DBComTables.HSPR
{
    /// <summary>
    /// 车位交接
    /// </summary>
    public class TbHSPRParkingHand
    {
        public string SQLEx { get; set; }
    }
}
