/*
 * Calls the receipt-printing web methods over SOAP and inspects the pages each one writes to
 * tbreportreceipt. SeedReceipt inserts a receipt header and two detail lines (200 of 物业费, 36 of
 * 水费) under a receipt ID taken from the clock. Some tests add further detail lines before
 * printing. Pages returns "count:rowdata|rowdata…" for one community and user, so a single
 * assertion checks both the page count and the content. Tests that print more than once use
 * different user codes, keeping each run's pages apart.
 */
using System;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Receipt printing as users call it: ReceiveService.SetRepName and ALLSetRepName, and
    /// RepRecInterFaceMethod.asmx's CreReceiptPrintA, each storing the receipt's pages in tbreportreceipt.
    /// </summary>
    public class ReceiptJobsTests
    {
        /// <summary>
        /// A fee (table tbhsprfeesreceipts) or advance (tbhspradvancefeesreceipts) receipt of 张三, room A-101,
        /// with a property fee and a water fee line; returns its ReceID.
        /// </summary>
        private static long SeedReceipt(int commID, string table, decimal propertyFee = 200, decimal waterFee = 36)
        {
            // Clock ticks make each receipt ID new across tests and runs, because earlier receipts
            // are never deleted.
            long receID = DateTime.Now.Ticks;
            TestDb.Exec("insert into " + table + " (receid, commid, custid, roomid, custname, roomsign, billssign, billsdate, chargemode, username, printtimes)"
                + " values (@p0, @p1, 31, 41, '张三', 'A-101', 'B0001', '2024-03-05 10:00', '现金', '李四', 1)", receID, commID);
            // Detail lines go to tbhsprfeesreceiptsdetail whichever header table was used. The two
            // amounts default to 200 and 36, a total of 236.
            TestDb.Exec("insert into tbhsprfeesreceiptsdetail (commid, receid, custid, roomid, roomsign, costid, costname, feesstatedate, feesenddate, dueamount, chargeamount)"
                + " values (@p0, @p1, 31, 41, 'A-101', 1, '物业费', '2024-02-01', '2024-02-29', @p2, @p2), (@p0, @p1, 31, 41, 'A-101', 2, '水费', '2024-02-01', '2024-02-29', @p3, @p3)",
                commID, receID, propertyFee, waterFee);
            return receID;
        }

        private static string Pages(int commID, string user)
        {
            // The count is placed before the joined rows, so "1:" at the start means exactly one
            // stored page, as in "1:<ROW>earlier</ROW>".
            return Convert.ToString(TestDb.Scalar("select count(*) || ':' || string_agg(rowdata, '|') from tbreportreceipt where commid = @p0 and usercode = @p1", commID, user));
        }

        private static void AssertReceiptPage(string pages)
        {
            // Each expected string, including "No.B0001" for the bill number, must appear on that
            // single page.
            Assert.StartsWith("1:", pages);
            foreach (string text in new[] { "张三", "A-101", "No.B0001", "物业费", "200.00", "水费", "36.00" })
            {
                Assert.Contains(text, pages);
            }
        }

        [Fact]
        public void SetRepName_PrintsAnAdvanceReceipt()
        {
            const int CommID = 991101;
            long receID = SeedReceipt(CommID, "tbhspradvancefeesreceipts");

            Soap.Call("ReceiveService.asmx", "SetRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                "LoginUserCode", "j1", "strRepName", "收款收据", "strReceID", receID, "strRepType", "1", "strIsComb", "0", "strReceiptType", "3");

            string pages = Pages(CommID, "j1");
            AssertReceiptPage(pages);
            Assert.Contains("专用收据(垫付)", pages);
        }

        [Fact]
        public void SetRepName_PrintsTheLSWYReceiptWithAmountsByDigit()
        {
            const int CommID = 991105;
            long receID = SeedReceipt(CommID, "tbhsprfeesreceipts");

            Soap.Call("ReceiveService.asmx", "SetRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                "LoginUserCode", "j1", "strRepName", "丽盛物业票据", "strReceID", receID, "strRepType", "1", "strIsComb", "0", "strReceiptType", "1");

            string pages = Pages(CommID, "j1");
            Assert.StartsWith("1:", pages);
            Assert.Contains("<yqr>张三(A-101)</yqr><pjh>B0001</pjh>", pages);
            Assert.Contains("<zy2>水费时间:", pages);
            // The second line's 36 is printed one digit per element, 6 in one and 3 in the next.
            Assert.Contains("<y2>6</y2><s2>3</s2>", pages);
            // The total is the two lines added: 200 + 36 = 236.
            Assert.Contains("<dxss>236.00</dxss>", pages);
        }

        [Fact]
        public void SetRepName_PrintsAThreeLineReceiptTotallingAHundredThousand()
        {
            const int CommID = 991106;
            // With 60000 and 40000 the total reaches 100000.00. Its leading digit, 1, must land in
            // the highest digit element asserted next.
            long receID = SeedReceipt(CommID, "tbhsprfeesreceipts", 60000, 40000);

            Soap.Call("ReceiveService.asmx", "SetRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                "LoginUserCode", "j1", "strRepName", "收款收据3行", "strReceID", receID, "strRepType", "1", "strIsComb", "0", "strReceiptType", "1");

            string pages = Pages(CommID, "j1");
            Assert.StartsWith("1:", pages);
            Assert.Contains("<dxss>100000.00</dxss>", pages);
            Assert.Contains("<xxsw>1</xxsw>", pages);
        }

        [Fact]
        public void SetRepName_PrintsTheInvoiceOfTenThousandAndMore()
        {
            const int CommID = 991108;
            // The lines are 12345.67 and 36, for a total of 12381.67.
            long receID = SeedReceipt(CommID, "tbhsprfeesreceipts", 12345.67m);

            Soap.Call("ReceiveService.asmx", "SetRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                "LoginUserCode", "j1", "strRepName", "发票", "strReceID", receID, "strRepType", "1", "strIsComb", "0", "strReceiptType", "1");

            string pages = Pages(CommID, "j1");
            Assert.StartsWith("1:", pages);
            // The 3 and 2 are the hundreds and thousands digits of 12345.67. The total 12381.67
            // has the same two digits, so the total's elements repeat them.
            Assert.Contains("<b1>3</b1><q1>2</q1>", pages);
            Assert.Contains("<xxb>3</xxb><xxq>2</xxq>", pages);
        }

        [Fact]
        public void SetRepName_PrintsTheWholeTotalOnTheLastPageOfAFiveLineRI2Receipt()
        {
            const int CommID = 991110;
            long receID = SeedReceipt(CommID, "tbhsprfeesreceipts");
            // generate_series(1, 3) adds three 车位费 lines of 10, which makes five lines and a total
            // of 200 + 36 + 30 = 266.
            TestDb.Exec("insert into tbhsprfeesreceiptsdetail (commid, receid, custid, roomid, roomsign, costid, costname, feesstatedate, feesenddate, dueamount, chargeamount)"
                + " select @p0, @p1, 31, 41, 'A-101', 3, '车位费', '2024-02-01', '2024-02-29', 10, 10 from generate_series(1, 3)", CommID, receID);

            Soap.Call("ReceiveService.asmx", "SetRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                "LoginUserCode", "j1", "strRepName", "华电物业发票", "strReceID", receID, "strRepType", "1", "strIsComb", "0", "strReceiptType", "1");

            string pages = Pages(CommID, "j1");
            // Five lines need two pages, and the full 266 must still appear rather than one page's
            // share.
            Assert.StartsWith("2:", pages);
            Assert.Contains("<dxss>266.00</dxss>", pages);
        }

        [Fact]
        public void SetRepName_PrintsTheLZJDReceiptForReceiptTypeAll()
        {
            const int CommID = 991107;
            long receID = SeedReceipt(CommID, "tbhsprfeesreceipts");

            // A receipt type of "0" asks for every receipt type, and both fee lines must still
            // print.
            Soap.Call("ReceiveService.asmx", "SetRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                "LoginUserCode", "j1", "strRepName", "泸州九鼎收款收据", "strReceID", receID, "strRepType", "1", "strIsComb", "0", "strReceiptType", "0");

            string pages = Pages(CommID, "j1");
            Assert.StartsWith("1:", pages);
            Assert.Contains("物业费", pages);
            Assert.Contains("水费", pages);
        }

        [Fact]
        public void SetRepName_PrintsTheCQFXLReceiptForReceiptTypeAll()
        {
            const int CommID = 991162;
            long receID = SeedReceipt(CommID, "tbhsprfeesreceipts");

            Soap.Call("ReceiveService.asmx", "SetRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                "LoginUserCode", "j1", "strRepName", "重庆风向林收款收据", "strReceID", receID, "strRepType", "1", "strIsComb", "0", "strReceiptType", "0");

            string pages = Pages(CommID, "j1");
            Assert.StartsWith("1:", pages);
            Assert.Contains("<fy1>物业费</fy1>", pages);
            Assert.Contains("<je2>36.00</je2>", pages);
        }

        [Fact]
        public void ALLSetRepName_PrintsTheReprintListOfAFeeReceipt()
        {
            const int CommID = 991102;
            long receID = SeedReceipt(CommID, "tbhsprfeesreceipts");
            // The reprint list adds its pages to the user's earlier ones, so each run prints as a new user.
            string user = "j1" + receID;

            Soap.Call("ReceiveService.asmx", "ALLSetRepName", "strRepName", "收据补打列表", "ReceID", receID, "LoginSQLConnStr", TestDb.ConnStr,
                "LoginCommID", CommID, "LoginUserCode", user, "CommName", "绿苑小区", "CorpName", "物业公司", "UserName", "李四");

            AssertReceiptPage(Pages(CommID, user));
        }

        [Fact]
        public void CreReceiptPrintA_WebMethodPrintsAFeeReceipt()
        {
            const int CommID = 991103;
            long receID = SeedReceipt(CommID, "tbhsprfeesreceipts");

            Soap.Call("RepRecInterFaceMethod.asmx", "CreReceiptPrintA", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                "LoginUserCode", "j1", "strReceID", receID, "strRepType", "1", "strIsComb", "0", "strReceiptType", "1");

            AssertReceiptPage(Pages(CommID, "j1"));
        }

        /// <summary>Adds two shared-meter lines of one pool to the receipt, reading 100 to 150 and then 150 to 180.</summary>
        private static void SeedShareLines(int commID, long receID)
        {
            // The second reading starts at 150, where the first ends, so with merging on the two
            // lines join into one. Their usage is 50 + 30 = 80.
            TestDb.Exec("insert into tbhsprfeesreceiptsdetail (commid, receid, custid, roomid, roomsign, costid, costname, metersign, stanmemo, feesstatedate, feesenddate, dueamount, chargeamount) values"
                + " (@p0, @p1, 31, 41, 'A-101', 3, '公摊水费', '', 'StartDegree:100|EndDegree:150|ShareDosage:50|Price:2', '2024-01-01', '2024-01-31', 100, 100),"
                + " (@p0, @p1, 31, 41, 'A-101', 3, '公摊水费', '', 'StartDegree:150|EndDegree:180|ShareDosage:30|Price:2', '2024-02-01', '2024-02-29', 60, 60)", commID, receID);
        }

        [Fact]
        public void MergedSharedMeterLinesShowTheRunsFirstAndLastReadings()
        {
            const int CommID = 991109;
            long receID = SeedReceipt(CommID, "tbhsprfeesreceipts");
            SeedShareLines(CommID, receID);

            Soap.Call("ReceiveService.asmx", "SetRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                "LoginUserCode", "j2", "strRepName", "收款收据2", "strReceID", receID, "strRepType", "1", "strIsComb", "1", "strReceiptType", "1");
            // The merged third line shows the run's first reading 100, its last reading 180 and
            // usage 80. The second print below, under another user, must match it.
            Assert.Contains("<qd3>100</qd3><zd3>180</zd3><yl3>80</yl3>", Pages(CommID, "j2"));

            Soap.Call("RepRecInterFaceMethod.asmx", "CreReceiptPrintA", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                "LoginUserCode", "j3", "strReceID", receID, "strRepType", "1", "strIsComb", "1", "strReceiptType", "1");
            Assert.Contains("<qd3>100</qd3><zd3>180</zd3><yl3>80</yl3>", Pages(CommID, "j3"));
        }

        [Fact]
        public void MergedLineFollowedByAnotherFeeShowsTheRunsWholePeriod()
        {
            const int CommID = 991111;
            long receID = SeedReceipt(CommID, "tbhsprfeesreceipts");
            // A January 物业费 line joins the seeded February one, giving a run of 2024-01-01 to
            // 2024-02-29.
            TestDb.Exec("insert into tbhsprfeesreceiptsdetail (commid, receid, custid, roomid, roomsign, costid, costname, feesstatedate, feesenddate, dueamount, chargeamount)"
                + " values (@p0, @p1, 31, 41, 'A-101', 1, '物业费', '2024-01-01', '2024-01-31', 200, 200)", CommID, receID);
            // These dates are formatted with the test process's culture, so the service must
            // format the period the same way for the match to hold.
            string start = new DateTime(2024, 1, 1).ToShortDateString(), end = new DateTime(2024, 2, 29).ToShortDateString();

            Soap.Call("ReceiveService.asmx", "SetRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                "LoginUserCode", "j1", "strRepName", "文昌百盛物业收款收据", "strReceID", receID, "strRepType", "1", "strIsComb", "1", "strReceiptType", "1");
            // Each report name joins the run's dates in its own format: one uses a hyphen and the
            // other, below, uses parentheses and 至.
            Assert.Contains("物业费" + start + "-" + end, Pages(CommID, "j1"));

            Soap.Call("ReceiveService.asmx", "SetRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                "LoginUserCode", "j2", "strRepName", "金辉地产专用收款收据", "strReceID", receID, "strRepType", "1", "strIsComb", "1", "strReceiptType", "1");
            Assert.Contains("物业费(" + start + "至" + end + ")", Pages(CommID, "j2"));
        }

        [Fact]
        public void MergedReceiptOfOneLineShowsItsLateFee()
        {
            const int CommID = 991112;
            long receID = SeedReceipt(CommID, "tbhsprfeesreceipts");
            // Deleting the 水费 line leaves one line on the receipt, so the merged receipt has a
            // single line, which carries the late fee of 5.
            TestDb.Exec("delete from tbhsprfeesreceiptsdetail where receid = @p0 and costid = 2", receID);
            TestDb.Exec("update tbhsprfeesreceiptsdetail set latefeeamount = 5 where receid = @p0", receID);

            Soap.Call("ReceiveService.asmx", "SetRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                "LoginUserCode", "j1", "strRepName", "金辉地产千元发票", "strReceID", receID, "strRepType", "1", "strIsComb", "1", "strReceiptType", "1");
            Assert.Contains("滞纳金:5.00", Pages(CommID, "j1"));
        }

        [Fact]
        public void WCBSReceiptShowsThePrepaidOffsetInItsRemark()
        {
            const int CommID = 991113;
            long receID = SeedReceipt(CommID, "tbhsprfeesreceipts");
            // An offset row of 50 for the receipt is what the remark reports as the amount offset
            // this time.
            TestDb.Exec("insert into tbhsproffsetpredetail (commid, receid, custid, roomid, offsetamount) values (@p0, @p1, 31, 41, 50)", CommID, receID);

            Soap.Call("ReceiveService.asmx", "SetRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                "LoginUserCode", "j1", "strRepName", "文昌百盛物业收款收据", "strReceID", receID, "strRepType", "1", "strIsComb", "0", "strReceiptType", "1");
            Assert.Contains("<bz>本次冲抵金额:50.00;", Pages(CommID, "j1"));
        }

        [Fact]
        public void JGWYReceiptOfACommunity1660PrintsOnlyTheTwoDigitYear()
        {
            // The community ID begins with 1660. With this report name, the year prints as 24
            // rather than 2024.
            const int CommID = 166011;
            long receID = SeedReceipt(CommID, "tbhsprfeesreceipts");

            Soap.Call("ReceiveService.asmx", "SetRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                "LoginUserCode", "j1", "strRepName", "金港物业收款收据5行套打", "strReceID", receID, "strRepType", "1", "strIsComb", "0", "strReceiptType", "1");
            string pages = Pages(CommID, "j1");
            Assert.Contains("<year>24</year>", pages);
            Assert.DoesNotContain("<year>2024</year>", pages);
        }

        [Fact]
        public void WebMethods_RefuseADatabaseThatWebConfigDoesNotList()
        {
            // This connection string names a database that the service's configuration does not
            // list, so both web methods must refuse it.
            const string OtherDb = "Server=127.0.0.1;Port=5432;Database=postgres;User Id=backend;Password=backend";

            Exception e = Assert.Throws<InvalidOperationException>(() => Soap.Call("ReceiveService.asmx", "SetRepName", "LoginSQLConnStr", OtherDb,
                "LoginCorpRegionCode", "01", "LoginCommID", 991103, "LoginUserCode", "j1", "strRepName", "收款收据", "strReceID", 1, "strRepType", "1",
                "strIsComb", "0", "strReceiptType", "1"));
            Assert.Contains("not a database this service serves", e.Message);
            e = Assert.Throws<InvalidOperationException>(() => Soap.Call("RepRecInterFaceMethod.asmx", "CreReceiptPrintA", "LoginSQLConnStr", OtherDb,
                "LoginCorpRegionCode", "01", "LoginCommID", 991103, "LoginUserCode", "j1", "strReceID", 1, "strRepType", "1", "strIsComb", "0", "strReceiptType", "1"));
            Assert.Contains("not a database this service serves", e.Message);
        }

        [Fact]
        public void SetRepName_WithoutAReceiptStoresNothingAndKeepsEarlierPages()
        {
            const int CommID = 991104;
            TestDb.Exec("delete from tbreportreceipt where commid = @p0", CommID);
            // A page stored beforehand under the same user must survive calls that have no receipt
            // to print.
            TestDb.Exec("insert into tbreportreceipt (commid, usercode, rowdata) values (@p0, 'j1', '<ROW>earlier</ROW>')", CommID);

            // Both an empty receipt ID and "0" must store nothing and leave the earlier page in
            // place.
            foreach (string receID in new[] { "", "0" })
            {
                Soap.Call("ReceiveService.asmx", "SetRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", CommID,
                    "LoginUserCode", "j1", "strRepName", "收款收据", "strReceID", receID, "strRepType", "1", "strIsComb", "0", "strReceiptType", "1");
            }

            Assert.Equal("1:<ROW>earlier</ROW>", Pages(CommID, "j1"));
        }
    }
}
