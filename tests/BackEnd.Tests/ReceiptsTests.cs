/*
 * xUnit checks of receipt printing through TWBusinRule. One test seeds a receipt with three lines
 * and reads back the header, then the lines in the order and with the columns the layouts use. The
 * other stores report pages for two users and checks that deleting by community and user removes
 * only that user's pages.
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
    /// Receipt printing: the receipt and its lines as the layouts read them, and the report pages they store.
    /// </summary>
    public class ReceiptsTests
    {
        /// <summary>
        /// A community separate from the one FeesTests seeds.
        /// </summary>
        private const int CommID = 9901;

        [Fact]
        public void ReceiptHeaderAndLinesReadBackForPrinting()
        {
            // A tick count as receipt ID keeps the rows of each run apart.
            long receID = DateTime.Now.Ticks;
            TestDb.Exec("insert into tbhsprfeesreceipts (receid, commid, custid, roomid, custname, roomsign, billssign, printtimes, precamount)"
                + " values (@p0, @p1, 31, 41, '张三', 'A-101', 'B0001', 1, 10.5)", receID, CommID);
            // Lines go in out of order, so the assertion below shows the query's own ordering.
            foreach (var line in new[] { new { Cost = 2L, Month = 2 }, new { Cost = 1L, Month = 2 }, new { Cost = 1L, Month = 1 } })
            {
                TestDb.Exec("insert into tbhsprfeesreceiptsdetail (commid, receid, custid, roomid, costid, costname, feesstatedate, dueamount, chargeamount)"
                    + " values (@p0, @p1, 31, 41, @p2, 'Fee', @p3, 100, 100)", CommID, receID, line.Cost, new DateTime(2024, line.Month, 1));
            }

            // Only ReceID is set before the lookup.
            TbHSPRFeesReceipts receipt = new TbHSPRFeesReceipts { ReceID = receID };
            DataRow header = Assert.Single(new TWBusinRule(TestDb.ConnStr).HSPR_FeesReceipts_Base_Filter(ref receipt).Rows.Cast<DataRow>());
            Assert.Equal("张三", header["CustName"]);
            Assert.Equal("A-101", header["RoomSign"]);
            // Inserted as 10.5, read back as 10.50, a two-decimal amount.
            Assert.Equal("10.50", header["PrecAmount"].ToString());

            // Lines come grouped by charge in period order (the layouts merge neighbours), with every column CombRows reads.
            DataTable lines = new TWBusinRule(TestDb.ConnStr).HSPR_New_FeesReceipts_DetailFilter(CommID, receID, 1);
            Assert.Equal(new[] { "1:1", "1:2", "2:2" },
                lines.Rows.Cast<DataRow>().Select(r => r["CostID"] + ":" + ((DateTime)r["FeesStateDate"]).Month));
            foreach (string column in new[] { "CostID", "CustID", "RoomID", "HandID", "IncidentID", "LeaseContID", "ContID", "PerStanAmount",
                "MeterSign", "FeesStateDate", "FeesEndDate", "StanMemo", "FeesMemo", "CostName", "FeesDueDate", "RoomSign", "DueAmount",
                "ChargeAmount", "LateFeeAmount", "waivAmount", "BuildArea" })
            {
                Assert.True(lines.Columns.Contains(column), column);
            }

            // Lines are deleted before their receipt.
            TestDb.Exec("delete from tbhsprfeesreceiptsdetail where receid = @p0", receID);
            TestDb.Exec("delete from tbhsprfeesreceipts where receid = @p0", receID);
        }

        [Fact]
        public void ReportReceiptPagesAreStoredAndDeleteMainClearsOnlyThatUsers()
        {
            // A user code unique to this run.
            string user = "U" + DateTime.Now.Ticks;
            // Two pages for the user and one for a second user, so the delete's scope can be
            // checked.
            foreach (string owner in new[] { user, user, user + "b" })
            {
                TbReportReceipt page = new TbReportReceipt { CommID = CommID, PrintDate = "2024-01-31", CustID = 31, RoomID = 41,
                    PrintTimes = 1, UserCode = owner, BillsSign = "B0001", Rowdata = "<ROW><yqr>张三</yqr></ROW>",
                    CommandData = "<COMMAND>AddNotPrintCell ( 5),2</COMMAND>", IsEmpty = -2 };
                new TWBusinRule(TestDb.ConnStr).Report_Receipt_Base_Insert(ref page);
            }
            // string_agg over distinct values yields a single value only when every page of the
            // user stored the same row data.
            Assert.Equal("<ROW><yqr>张三</yqr></ROW>", TestDb.Scalar(
                "select string_agg(distinct rowdata, '|') from tbreportreceipt where commid = @p0 and usercode = @p1", CommID, user));

            new TWBusinRule(TestDb.ConnStr).Report_Receipt_Base_DeleteMain(CommID, user);
            // count(*) returns a 64-bit number, hence 0L.
            Assert.Equal(0L, TestDb.Scalar("select count(*) from tbreportreceipt where commid = @p0 and usercode = @p1", CommID, user));
            Assert.Equal(1L, TestDb.Scalar("select count(*) from tbreportreceipt where commid = @p0 and usercode = @p1", CommID, user + "b"));
            // Removes the second user's page so the test leaves nothing behind.
            new TWBusinRule(TestDb.ConnStr).Report_Receipt_Base_DeleteMain(CommID, user + "b");
        }
    }
}
