/*
 * xUnit checks of TWBusinRule's fee queries against rows seeded in the test database. The notice
 * filters take their condition text in T-SQL form, as the layouts build it. Each test seeds fees
 * for a fresh customer, reads them back, asserts which rows come back and in what order, then
 * deletes them. The last test writes report page data into a collection receipt and reads the
 * receipt header back to see it stored.
 */
using System;
using System.Data;
using System.Linq;
using BusinessRule;
using DBComTables.Charges;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Fees as the payment and arrears notices read them: the ledger filtered by the layouts' T-SQL conditions,
    /// and the collection receipt pages written back into their receipt.
    /// </summary>
    public class FeesTests
    {
        /// <summary>
        /// Community of every seeded row here; ReceiptsTests uses a different one.
        /// </summary>
        private const int CommID = 9902;

        /// <summary>
        /// Inserts one fee per row array for a new customer in room 41; the due date fills both
        /// FeesDueDate and AccountsDueDate, and the debt fills both DueAmount and DebtsAmount.
        /// </summary>
        private static long SeedFees(params object[][] rows)
        {
            // Clock ticks give a customer ID that differs from run to run, so the rows of each
            // test stay apart from other tests' rows and from leftovers.
            long custID = DateTime.Now.Ticks;
            foreach (object[] r in rows)
            {
                // costid, costname, due date, debt, metersign, ischarge
                TestDb.Exec("insert into tbhsprfees (commid, custid, roomid, costid, costname, custname, roomsign, feesduedate, accountsduedate,"
                    + " dueamount, debtsamount, metersign, ischarge, isprec) values (@p0, @p1, 41, @p2, @p3, '张三', 'A-101', @p4, @p4, @p5, @p5, @p6, @p7, null)",
                    CommID, custID, r[0], r[1], r[2], r[3], r[4], r[5]);
            }
            return custID;
        }

        [Fact]
        public void ContributionsFeesTakeTheLayoutsIsnullAndDatediffCondition()
        {
            // Of the five rows, the April one falls after 2024-03-31 and the January one is
            // already charged, so three should remain.
            long custID = SeedFees(new object[] { 2L, "水费", new DateTime(2024, 3, 5), 30m, "1001", 0 },
                new object[] { 1L, "物业费", new DateTime(2024, 3, 1), 100m, null, 0 },
                new object[] { 1L, "物业费", new DateTime(2024, 2, 1), 100m, null, 0 },
                new object[] { 1L, "物业费", new DateTime(2024, 4, 1), 100m, null, 0 },
                new object[] { 1L, "物业费", new DateTime(2024, 1, 1), 100m, null, 1 });
            // As CrePaymentRepName_Room1304 writes it.
            string sqlWhere = " and IsCharge = 0 and CustID = " + custID + " and RoomID= 41 and DebtsAmount > 0 "
                + "  and isnull(IsPrec,0) = 0   And   isnull(IsProperty,0) = 0  and CostID in ( 1,2)"
                + " and ( datediff(day,AccountsDueDate,'2024-03-31')>=0  or datediff(day,NewAccountsDuedate,'2024-03-31')>=0 )";

            // The whole condition string goes to the rule; the order asserted next comes from the
            // query, since the rows were inserted in a different order.
            DataTable dt = new TWBusinRule(TestDb.ConnStr).HSPR_ContributionsFees_Filter(sqlWhere);

            // Grouped by charge in period order, the order the layouts merge neighbouring rows in.
            Assert.Equal(new[] { "1:2", "1:3", "2:3" }, dt.Rows.Cast<DataRow>().Select(r => r["CostID"] + ":" + ((DateTime)r["FeesDueDate"]).Month));
            // The notices read every one of these columns, so each must exist even where the
            // seeded value is null.
            foreach (string column in new[] { "CostID", "CustID", "RoomID", "HandID", "IncidentID", "LeaseContID", "ContID", "PerStanAmount", "MeterSign",
                "StanMemo", "FeesMemo", "CostName", "FeesDueDate", "FeesStateDate", "FeesEndDate", "DueAmount", "DebtsAmount", "WaivAmount",
                "LateFeeAmount", "PrecAmount", "CustName", "RoomSign", "RoomName", "Address", "FeesID", "CommID" })
            {
                Assert.True(dt.Columns.Contains(column), column);
            }
            TestDb.Exec("delete from tbhsprfees where custid = @p0", custID);
        }

        [Fact]
        public void FeesWithLateFeeTakeTheMonthDatediffAndDateaddCondition()
        {
            long custID = SeedFees(new object[] { 5L, "物业费", new DateTime(2024, 2, 20), 100m, null, 0 },
                new object[] { 5L, "物业费", new DateTime(2024, 3, 1), 100m, null, 0 },
                new object[] { 6L, "水费", new DateTime(2024, 1, 31), 30m, "1001", 0 },
                new object[] { 6L, "水费", new DateTime(2024, 2, 1), 30m, "1001", 0 });
            // As CrePaymentRepName_Room1240 writes it: fixed charges due before the month, meter charges before the month before.
            DateTime start = new DateTime(2024, 3, 1);
            // start is put between the quotes in current-culture format; DATEDIFF(month) counts
            // month boundaries, so against 2024-03-01 the Feb 20 fee is kept and the Mar 1 fee
            // dropped, while the meter rows compare with 2024-02-01, keeping Jan 31 and dropping
            // Feb 1.
            string sql = "  and CommID = " + CommID + "   and CustID = " + custID + "   and RoomID = 41   and DebtsAmount > 0 and IsCharge = 0 and isnull(IsPrec,0) = 0 "
                + "  and ((DATEDIFF(month,FeesDueDate,'" + start + "') >0 and isnull(metersign,'')='')  "
                + " or (DATEDIFF(month,FeesDueDate,dateadd(month,-1,'" + start + "')) >0 and isnull(metersign,'')<>''))  ";

            DataTable dt = new TWBusinRule(TestDb.ConnStr).HSPR_ContributionsFeesWithLateFee_Filter(sql);

            // Ordered by charge, then due date.
            Assert.Equal(new[] { "5:2", "6:1" }, dt.Rows.Cast<DataRow>().Select(r => r["CostID"] + ":" + ((DateTime)r["FeesDueDate"]).Month));
            TestDb.Exec("delete from tbhsprfees where custid = @p0", custID);
        }

        [Fact]
        public void ArrearsOfARoomComeInDueDateOrderWithTheAliasedCondition()
        {
            long custID = SeedFees(new object[] { 2L, "电费", new DateTime(2024, 1, 15), 20m, "2001", 0 },
                new object[] { 1L, "物业费", new DateTime(2024, 2, 1), 100m, null, 0 },
                new object[] { 1L, "物业费", new DateTime(2024, 1, 1), 100m, null, 0 },
                new object[] { 1L, "物业费", new DateTime(2023, 12, 1), 100m, null, 1 },
                new object[] { 1L, "物业费", new DateTime(2024, 3, 1), 100m, null, 0 });
            // As RepRecInterFace.Method writes it.
            string filter = " and a.AccountsDueDate < '2024-03-01'   and isnull(a.IsFreeze,0)=0  and isnull(a.IsPrec,0) = 0 "
                + " And   isnull(a.IsProperty,0)= 0  and a.CostID in (1,2)";

            // The filter names the fee table as a, the alias the query gives it; community,
            // customer and room go in as separate arguments.
            DataTable dt = new TWBusinRule(TestDb.ConnStr).HSPR_Fees_Arrearage_ReceiveFilter(CommID, custID, 41, filter);

            // Due-date order across charges: Jan 1, Jan 15, Feb 1; the March row fails the date
            // condition, and the charged December row is absent although the filter does not test
            // IsCharge.
            Assert.Equal(new[] { "1:1", "2:1", "1:2" }, dt.Rows.Cast<DataRow>().Select(r => r["CostID"] + ":" + ((DateTime)r["FeesDueDate"]).Month));
            Assert.Equal("A-101", dt.Rows[0]["RoomSign"]);
            TestDb.Exec("delete from tbhsprfees where custid = @p0", custID);
        }

        [Fact]
        public void MeterFilterSumsEachChargeOfThePeriodWithItsReadings()
        {
            long custID = DateTime.Now.Ticks;
            foreach (int month in new[] { 1, 2, 4 })
            {
                // Readings start at 110, 120 and 140 for January, February and April, each with 10
                // units at 3 for 30.
                TestDb.Exec("insert into tbhsprfees (commid, custid, roomid, costid, costname, feesduedate, debtsamount, metersign, startdegree, enddegree, listdate, dosage, price, amount)"
                    + " values (@p0, @p1, 41, 3, '水费', @p2, 30, '1001', @p3, @p3 + 10, @p2, 10, 3, 30)", CommID, custID, new DateTime(2024, month, 10), 100m + month * 10);
            }

            // The April row is outside 2024-01-01 to 2024-03-31, and the two remaining rows of
            // charge 3 fold into one.
            DataRow row = Assert.Single(new TWBusinRule(TestDb.ConnStr).HSPR_Fees_MeterFilter(CommID, custID, 41, "2024-01-01", "2024-03-31").Rows.Cast<DataRow>());

            // 30 + 30, carried at two decimal places.
            Assert.Equal("60.00", row["DebtsAmount"].ToString());
            // Lowest start degree 110, highest end degree 120 + 10 = 130, dosage 10 + 10, earliest
            // reading date and latest due date of the two months.
            Assert.Equal(new object[] { 110m, 130m, 20m, new DateTime(2024, 1, 10), new DateTime(2024, 2, 10) },
                new[] { row["MinDegree"], row["MaxDegree"], row["Dosage"], row["MinListDate"], row["MaxFeesDueDate"] });
            TestDb.Exec("delete from tbhsprfees where custid = @p0", custID);
        }

        [Fact]
        public void ConsignReceiptPageIsWrittenBackIntoItsReceipt()
        {
            long receID = DateTime.Now.Ticks;
            TestDb.Exec("insert into tbhsprfeesconsign (receid, commid, custid, roomid, custname, roomsign, billssign, billsdate)"
                + " values (@p0, @p1, 31, 41, '张三', 'A-101', 'T0001', '2024-01-31')", receID, CommID);

            // Writes the row data and the layout command text into the receipt with this receID.
            new TWBusinRule(TestDb.ConnStr).HSPR_FeesConSign_UpdateReport(receID, "<ROW><yqr>张三</yqr></ROW>", "<COMMAND>SetRowHeight 22,0</COMMAND>");

            // Setting only ReceID is enough to select the receipt.
            TbHSPRFeesConSign conSign = new TbHSPRFeesConSign { ReceID = receID };
            DataRow header = Assert.Single(new TWBusinRule(TestDb.ConnStr).HSPR_FeesConSign_Base_Filter(ref conSign).Rows.Cast<DataRow>());
            Assert.Equal("T0001", header["BillsSign"]);
            Assert.Equal("<ROW><yqr>张三</yqr></ROW>", header["Rowdata"]);
            Assert.Equal("<COMMAND>SetRowHeight 22,0</COMMAND>", header["CommandData"]);
            TestDb.Exec("delete from tbhsprfeesconsign where receid = @p0", receID);
        }
    }
}
