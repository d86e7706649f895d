/*
 * Drives the payment-notice and arrears-notice jobs end to end over SOAP and checks the report
 * pages they store. Each test seeds fee rows in tbhsprfees under its own community ID and a fresh
 * customer ID, then calls the job through Soap.Call. It then reads the stored rowdata back with
 * TestDb.Scalar and checks for exact XML fragments. The Payment helper first deletes that
 * community's earlier pages, so a later unfiltered rowdata query sees only the page just produced.
 * The expected totals follow from the seeded amounts, such as 120 + 120 + 33 = 273 for the charges
 * in the billing window.
 */
using System;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The payment-notice and arrears-notice jobs (ReceiveService.ALLSetPaymentRepName and ALLSetArrearageRepName)
    /// called over SOAP on the started service, ending in the pages they store in tbreportpayment / tbreportarrearage.
    /// </summary>
    public class PaymentArrearageJobsTests
    {
        /// <summary>
        /// Every job call passes this user code, and the count queries filter on it, so a page
        /// counts only if the job stored it under the calling user.
        /// </summary>
        private const string UserCode = "pa-test";

        /// <summary>
        /// Seeds a customer's room in the community: 物业费 due Feb and Mar 2024 (120 each, periods that join),
        /// 水费 due Mar 2024 (33, a metered charge), 物业费 still owed from Dec 2023 (120), and a 50 prepaid balance.
        /// </summary>
        private static void SeedRoom(int commID, long custID, long roomID, string roomSign)
        {
            // Three of the rows are dated inside the 2024 window that Payment passes, and the
            // 2023-12 row falls before it. The in-window rows give the 273 of current charges, and
            // the December row gives the 120 of prior arrears. The 水费 row carries the meter
            // readings (100 to 111, 11 units at 3) that the notice prints for its line.
            TestDb.Exec("insert into tbhsprfees (commid, custid, roomid, costid, costname, custname, roomsign, address, feesduedate, accountsduedate,"
                + " feesstatedate, feesenddate, dueamount, debtsamount, metersign, stanmemo) values"
                + " (@p0, @p1, @p2, 1, '物业费', '李四', @p3, '东区2栋', '2024-02-01', '2024-02-01', '2024-02-01', '2024-02-29', 120, 120, null, null),"
                + " (@p0, @p1, @p2, 1, '物业费', '李四', @p3, '东区2栋', '2024-03-01', '2024-03-01', '2024-03-01', '2024-03-31', 120, 120, null, null),"
                + " (@p0, @p1, @p2, 2, '水费', '李四', @p3, '东区2栋', '2024-03-05', '2024-03-05', '2024-02-01', '2024-02-29', 33, 33, '1001', 'StartDegree:100|EndDegree:111|Dosage:11|Price:3'),"
                + " (@p0, @p1, @p2, 1, '物业费', '李四', @p3, '东区2栋', '2023-12-01', '2023-12-01', '2023-12-01', '2023-12-31', 120, 120, null, null)",
                commID, custID, roomID, roomSign);
            // This prepaid balance of 50 is what the yjye and yjje elements later show, doubled to
            // 100 when a customer has two seeded rooms.
            TestDb.Exec("insert into tbhsprprecostsaccount (commid, custid, roomid, precamount) values (@p0, @p1, @p2, 50)", commID, custID, roomID);
        }

        /// <summary>
        /// iCreat selects the grouping: 1 stores a page per room and 2 a page per customer,
        /// matching the createmode the tests assert. The job compares the notice total against
        /// amount using compSymbol. isComb "1" merges charges whose periods join, and a null
        /// costIDs passes no cost filter.
        /// </summary>
        private static void Payment(int iCreat, int commID, string corpID, long custID, long roomID, string compSymbol, decimal amount, string isComb = "1",
            string corpName = "测试物业", string costIDs = "1,2")
        {
            // Only this community's pages are cleared, so each test must use its own commID for
            // the later rowdata reads to return its own page.
            TestDb.Exec("delete from tbreportpayment where commid = @p0", commID);
            // The fee window of 2024-01-01 to 2024-12-31 splits the seeded charges into current
            // lines and prior arrears. An earlier charge, such as the one from December 2023,
            // appears only in the arrears figure.
            Soap.Call("ReceiveService.asmx", "ALLSetPaymentRepName", "strRepName", "交费通知单", "iCreat", iCreat, "LoginSQLConnStr", TestDb.ConnStr,
                "strCustID", custID, "strRoomID", roomID, "strCommID", commID, "strCorpID", corpID, "FeesStateDate", "2024-01-01", "FeesEndDate", "2024-12-31",
                "PrintContent", "请按时缴费", "IsProperty", "0", "strCostIDs", costIDs, "CorpName", corpName, "CommName", "测试小区", "UserCode", UserCode,
                "UserName", "张收", "strImage", "", "strInscribeName", "物业中心", "iFeesDueDateType", 1, "iStartNum", 1, "MeterStartDate", "2024-01-01",
                "MeterEndDate", "2024-12-31", "UseRepID", 7, "strIsComb", isComb, "strCompSymbol", compSymbol, "deAmount", amount, "RoomState", "", "OrderDate", "2024-03-10");
        }

        private static long NewID()
        {
            // Taking the ticks modulo 10^12 gives a new ID on each run. Fee rows from earlier runs
            // are never deleted, so reusing a customer ID would add their charges to the totals.
            return DateTime.Now.Ticks % 1000000000000L;
        }

        [Fact]
        public void PaymentNoticeByRoomStoresThePageWithMergedChargesArrearsAndPrepaidBalance()
        {
            long custID = NewID();
            SeedRoom(9311, custID, custID, "B-202");

            // The ">" with 0 lets any positive total pass the comparison, so the page is stored.
            Payment(1, 9311, "1000", custID, custID, ">", 0);

            Assert.Equal(1L, TestDb.Scalar("select count(*) from tbreportpayment where commid = 9311 and usercode = @p0 and custid = @p1 and roomid = @p1 and createmode = 1", UserCode, custID));
            string row = (string)TestDb.Scalar("select rowdata from tbreportpayment where commid = 9311");
            Assert.Contains("<yqr>致：测试小区  李四(B-202)</yqr>", row);
            // The February and March 物业费 rows join, so they print as one line: the period runs
            // 2024-02-01 to 2024-03-31 and the amount is 120 + 120 = 240.
            Assert.Contains("<fymc1>物业费</fymc1><qj1>24年2月-24年3月</qj1><qd1>2024-02-01</qd1><zd1>2024-03-31</zd1><yl1></yl1><dj1></dj1><je1>240.00</je1>", row);
            // A metered line prints the start reading, end reading, usage and price from the row's
            // stanmemo, rather than dates, as its range columns.
            Assert.Contains("<fymc2>水费</fymc2><qj2>24年2月1日-24年2月29日</qj2><qd2>100</qd2><zd2>111</zd2><yl2>11</yl2><dj2>3</dj2><je2>33.00</je2>", row);
            // The current total is the two lines added: 240 + 33 = 273.
            Assert.Contains("<bcyj>273.00</bcyj>", row);
            // The cumulative total adds the 120 owed from December 2023 to the current charges:
            // 273 + 120 = 393.
            Assert.Contains("<qqqf>120.00</qqqf><ljyj>393.00</ljyj><yjye>50.00</yjye>", row);
        }

        [Fact]
        public void PaymentNoticeByCustomerListsEveryRoomOfTheCustomerOnOnePage()
        {
            long custID = NewID();
            SeedRoom(9312, custID, custID, "A-101");
            SeedRoom(9312, custID, custID + 1, "A-102");

            // A room ID of 0 with iCreat 2 gathers every room of the customer into one page.
            Payment(2, 9312, "1000", custID, 0, ">", 0);

            Assert.Equal(1L, TestDb.Scalar("select count(*) from tbreportpayment where commid = 9312 and usercode = @p0 and custid = @p1 and createmode = 2", UserCode, custID));
            string row = (string)TestDb.Scalar("select rowdata from tbreportpayment where commid = 9312");
            Assert.Contains("<yqr>至：测试小区  李四</yqr>", row);
            Assert.Contains("<dybh1>A-101</dybh1><fymc1>物业费</fymc1><qj1>24年2月-24年3月</qj1>", row);
            Assert.Contains("<dybh4>A-102</dybh4><fymc4>水费</fymc4>", row);
            // Each figure is the single-room value doubled: 273 × 2 = 546, 120 × 2 = 240, 546 +
            // 240 = 786, and a prepaid balance of 50 × 2 = 100.
            Assert.Contains("<bcyj>546.00</bcyj><qqqf>240.00</qqqf><ljyj>786.00</ljyj><yjye>100.00</yjye>", row);
        }

        [Fact]
        public void PaymentNoticeKeepsTheLastChargeWhosePeriodEndsWhereTheFirstBegins()
        {
            long custID = NewID();
            // Sorted by due date, the second row's period (February) ends just before the first
            // row's period (March) begins, which is the reverse of a joining run.
            TestDb.Exec("insert into tbhsprfees (commid, custid, roomid, costid, costname, custname, roomsign, address, feesduedate, accountsduedate,"
                + " feesstatedate, feesenddate, dueamount, debtsamount, metersign, stanmemo) values"
                + " (9317, @p0, @p0, 1, '物业费', '李四', 'B-202', '东区2栋', '2024-02-01', '2024-02-01', '2024-03-01', '2024-03-31', 120, 120, null, null),"
                + " (9317, @p0, @p0, 1, '物业费', '李四', 'B-202', '东区2栋', '2024-03-01', '2024-03-01', '2024-02-01', '2024-02-29', 100, 100, null, null)", custID);

            Payment(1, 9317, "9999", custID, custID, ">", 0);

            string row = (string)TestDb.Scalar("select rowdata from tbreportpayment where commid = 9317");
            Assert.Contains("<je2>100.00</je2>", row);
            // The two rows stay as separate lines rather than merging into a single 220 line. The
            // total is still 120 + 100 = 220.
            Assert.Contains("<bcyj>220.00</bcyj>", row);
        }

        [Fact]
        public void PaymentNoticeOfCorporation1382StartsTheRunAfterADateGapAfresh()
        {
            long custID = NewID();
            // 物业费 of January and of March: the same charge with a gap between, so two lines of 100.
            TestDb.Exec("insert into tbhsprfees (commid, custid, roomid, costid, costname, custname, roomsign, address, feesduedate, accountsduedate,"
                + " feesstatedate, feesenddate, dueamount, debtsamount) values"
                + " (9318, @p0, @p0, 1, '物业费', '李四', 'B-202', '东区2栋', '2024-01-01', '2024-01-01', '2024-01-01', '2024-01-31', 100, 100),"
                + " (9318, @p0, @p0, 1, '物业费', '李四', 'B-202', '东区2栋', '2024-03-01', '2024-03-01', '2024-03-01', '2024-03-31', 100, 100)", custID);

            // With corporation 1382 the January-to-March gap breaks the run, so March begins a new
            // line rather than extending January's.
            Payment(2, 9318, "1382", custID, 0, ">", 0);

            string row = (string)TestDb.Scalar("select rowdata from tbreportpayment where commid = 9318");
            // The second line covers March alone, not a range starting in January.
            Assert.Contains("<qj2>24年3月</qj2>", row);
            Assert.Contains("<je2>100.00</je2>", row);
        }

        [Fact]
        public void PaymentNoticeOfCorporation1206AddsPriorArrearsToTheCumulativeTotal()
        {
            long custID = NewID();
            SeedRoom(9319, custID, custID, "B-202");

            Payment(1, 9319, "1206", custID, custID, ">", 0);

            string row = (string)TestDb.Scalar("select rowdata from tbreportpayment where commid = 9319");
            // Corporation 1206 emits its own element set: current charges 273, prepaid 50, and
            // cumulative 273 + 120 arrears = 393.
            Assert.Contains("<qqqf>120.00</qqqf><bqyj>273.00</bqyj><yjje>50.00</yjje><ljyj>393.00</ljyj>", row);
        }

        [Fact]
        public void PaymentNoticeOfCorporation1244AddsPriorArrearsToTheTotals()
        {
            long custID = NewID();
            SeedRoom(9330, custID, custID, "B-202");

            Payment(1, 9330, "1244", custID, custID, ">", 0);

            string row = (string)TestDb.Scalar("select rowdata from tbreportpayment where commid = 9330");
            // For corporation 1244 both amount elements hold the current 273 plus the 120 of
            // arrears.
            Assert.Contains("<dxje>393.00</dxje><xxje>393.00</xxje>", row);
        }

        [Fact]
        public void PaymentNoticeIsNotStoredWhenItsTotalFailsTheAmountComparison()
        {
            long custID = NewID();
            SeedRoom(9313, custID, custID, "B-202");

            // The notice total of 273 is not greater than 273, so the comparison fails and no page
            // is written.
            Payment(1, 9313, "1000", custID, custID, ">", 273);

            Assert.Equal(0L, TestDb.Scalar("select count(*) from tbreportpayment where commid = 9313"));
        }

        [Fact]
        public void PaymentNoticeOfTwoPagesIsStoredWholeWhenItsTotalPassesTheAmountComparison()
        {
            // The series yields eleven ten-day periods a month apart. Their total is 11 × 10 =
            // 110, which passes "> 105".
            long custID = NewID();
            // Eleven monthly 物业费 lines of 10 that do not join, so 10 lines on page one and 1 on page two.
            TestDb.Exec("insert into tbhsprfees (commid, custid, roomid, costid, costname, custname, roomsign, address, feesduedate, accountsduedate,"
                + " feesstatedate, feesenddate, dueamount, debtsamount) select 9316, @p0, @p0, 1, '物业费', '李四', 'B-202', '东区2栋', d, d, d, d + interval '9 days', 10, 10"
                + " from generate_series(timestamp '2024-01-01', timestamp '2024-11-01', interval '1 month') d", custID);

            Payment(1, 9316, "1000", custID, custID, ">", 105);

            // The comparison applies to the notice's whole total rather than to each page, so both
            // pages are stored even though page two alone holds only 10.
            Assert.Equal(2L, TestDb.Scalar("select count(*) from tbreportpayment where commid = 9316"));
        }

        [Fact]
        public void PaymentNoticeOfCorporation1210OfTwoPagesIsStoredWholeWhenItsTotalPassesTheAmountComparison()
        {
            long custID = NewID();
            // Twelve monthly 物业费 lines of 10 that do not join, so 11 lines on page one and 1 on page two.
            TestDb.Exec("insert into tbhsprfees (commid, custid, roomid, costid, costname, custname, roomsign, address, feesduedate, accountsduedate,"
                + " feesstatedate, feesenddate, dueamount, debtsamount) select 9331, @p0, @p0, 1, '物业费', '李四', 'B-202', '东区2栋', d, d, d, d + interval '9 days', 10, 10"
                + " from generate_series(timestamp '2024-01-01', timestamp '2024-12-01', interval '1 month') d", custID);

            // Twelve lines of 10 make 120, which passes "> 115". Corporation 1210 fits eleven
            // lines on its first page.
            Payment(1, 9331, "1210", custID, custID, ">", 115);

            Assert.Equal(2L, TestDb.Scalar("select count(*) from tbreportpayment where commid = 9331"));
        }

        [Fact]
        public void PaymentNoticeOfCorporation1210PrintsAMergedMeterRunFromItsFirstReading()
        {
            long custID = NewID();
            // Two joining 水费 readings of one meter, followed by another charge.
            TestDb.Exec("insert into tbhsprfees (commid, custid, roomid, costid, costname, custname, roomsign, address, feesduedate, accountsduedate,"
                + " feesstatedate, feesenddate, dueamount, debtsamount, metersign, stanmemo) values"
                + " (9336, @p0, @p0, 1, '水费', '李四', 'B-202', '东区2栋', '2024-01-01', '2024-01-01', '2024-01-01', '2024-01-31', 33, 33, '1001', 'StartDegree:100|EndDegree:111|Price:3'),"
                + " (9336, @p0, @p0, 1, '水费', '李四', 'B-202', '东区2栋', '2024-02-01', '2024-02-01', '2024-02-01', '2024-02-29', 57, 57, '1001', 'StartDegree:111|EndDegree:130|Price:3'),"
                + " (9336, @p0, @p0, 2, '物业费', '李四', 'B-202', '东区2栋', '2024-03-01', '2024-03-01', '2024-03-01', '2024-03-31', 120, 120, null, null)", custID);

            // The second 水费 reading starts at 111, where the first ended, so the two rows join
            // into one metered line.
            Payment(1, 9336, "1210", custID, custID, ">", 0);

            string row = (string)TestDb.Scalar("select rowdata from tbreportpayment where commid = 9336");
            // The merged line spans the run's first start reading and last end reading: 100 to
            // 130.
            Assert.Contains("(130度-100度)", row);
        }

        [Fact]
        public void PaymentNoticeOfNuodeWithoutMergingAddsTheLateFeeToTheLineAmountAsMergedLinesDo()
        {
            long custID = NewID();
            TestDb.Exec("insert into tbhsprfees (commid, custid, roomid, costid, costname, custname, roomsign, address, feesduedate, accountsduedate,"
                + " feesstatedate, feesenddate, dueamount, debtsamount, latefeeamount) values"
                + " (9332, @p0, @p0, 1, '物业费', '李四', 'B-202', '东区2栋', '2024-02-01', '2024-02-01', '2024-02-01', '2024-02-29', 120, 120, 5)", custID);

            // Passing isComb "0" keeps lines unmerged, and the corporation name 诺德物业 selects that
            // layout.
            Payment(1, 9332, "9999", custID, custID, ">", 0, "0", "诺德物业");

            string row = (string)TestDb.Scalar("select rowdata from tbreportpayment where commid = 9332");
            // The late fee of 5 goes into the line's amount: 120 + 5 = 125. The current total then
            // carries the same 125.
            Assert.Contains("<znj1>5.00</znj1><je1>125.00</je1>", row);
            Assert.Contains("<bcyj>125.00</bcyj>", row);
        }

        [Fact]
        public void PaymentNoticeOfNuodeWithoutACostIdListListsEveryCharge()
        {
            long custID = NewID();
            SeedRoom(9333, custID, custID, "B-202");

            // A null cost-ID list adds no cost filter, so all in-window charges count and the
            // total stays 273.
            Payment(1, 9333, "9999", custID, custID, ">", 0, "1", "诺德物业", null);

            string row = (string)TestDb.Scalar("select rowdata from tbreportpayment where commid = 9333");
            Assert.Contains("<bcyj>273.00</bcyj>", row);
        }

        [Fact]
        public void PaymentNoticeOfCorporation2155PrintsWhatThePayCodeServiceAnswers()
        {
            long custID = NewID();
            SeedRoom(9314, custID, custID, "B-202");

            Payment(1, 9314, "2155", custID, custID, ">", 0);

            string row = (string)TestDb.Scalar("select rowdata from tbreportpayment where commid = 9314");
            // The n2155 element holds the answer text returned by the pay-code call unchanged, and
            // the fee total is computed as usual.
            Assert.Contains("<n2155>stand-in service: no pay code issued</n2155>", row);
            Assert.Contains("<bcyj>273.00</bcyj>", row);
        }

        [Fact]
        public void PaymentNoticeOfCommunity122706WithoutMergingStoresEveryFeeLine()
        {
            long custID = NewID();
            SeedRoom(122706, custID, custID, "C-303");

            // Community 122706 with merging off uses a layout whose room element and total element
            // carry no line index.
            Payment(1, 122706, "1227", custID, custID, ">", 0, "0");

            string row = (string)TestDb.Scalar("select rowdata from tbreportpayment where commid = 122706 and custid = @p0", custID);
            Assert.Contains("<dybh>C-303</dybh>", row);
            Assert.Contains("<hjje>273.00</hjje>", row);
        }

        [Fact]
        public void ArrearageNoticeByRoomStoresTheArrearsTotalPeriodAndPrepaidBalance()
        {
            long custID = NewID();
            SeedRoom(9315, custID, custID, "B-202");
            // The arrears job has no helper, so this test clears the community's earlier pages
            // itself.
            TestDb.Exec("delete from tbreportarrearage where commid = 9315");

            // FeesStateDate 2024-12-31 is the cut-off, so all four seeded charges count as owed,
            // including the December 2023 one.
            Soap.Call("ReceiveService.asmx", "ALLSetArrearageRepName", "iCreat", 1, "LoginSQLConnStr", TestDb.ConnStr, "strCustID", custID, "strRoomID", custID,
                "strCommID", 9315, "strCorpID", "9999", "FeesStateDate", "2024-12-31", "PrintContent", "请按时缴费", "IsProperty", "0", "strCostIDs", "1,2",
                "CorpName", "测试物业", "CommName", "测试小区", "UserCode", UserCode, "strImage", "", "strInscribeName", "物业中心");

            Assert.Equal(1L, TestDb.Scalar("select count(*) from tbreportarrearage where commid = 9315 and usercode = @p0 and custid = @p1 and roomid = @p1", UserCode, custID));
            string row = (string)TestDb.Scalar("select rowdata from tbreportarrearage where commid = 9315");
            Assert.Contains("<yqr>李四(B-202)</yqr>", row);
            // The period runs from the earliest owed month, December 2023, to the latest, March
            // 2024.
            Assert.Contains("<fyqj>2023年12月至2024年03月</fyqj>", row);
            // The arrears total is 120 + 120 + 33 + 120 = 393, printed after the 50 prepaid
            // balance.
            Assert.Contains("<yjye>(截至预交余额：50.00元)</yjye><hjje>393.00元。</hjje>", row);
        }

        [Fact]
        public void ArrearageNoticeWithoutACostIdListListsEveryCharge()
        {
            long custID = NewID();
            SeedRoom(9334, custID, custID, "B-202");

            Soap.Call("ReceiveService.asmx", "ALLSetArrearageRepName", "iCreat", 1, "LoginSQLConnStr", TestDb.ConnStr, "strCustID", custID, "strRoomID", custID,
                "strCommID", 9334, "strCorpID", "9999", "FeesStateDate", "2024-12-31", "PrintContent", "请按时缴费", "IsProperty", "0", "strCostIDs", null,
                "CorpName", "测试物业", "CommName", "测试小区", "UserCode", UserCode, "strImage", "", "strInscribeName", "物业中心");

            // With no cost-ID list the arrears total still covers both cost kinds, reaching the
            // same 393.
            Assert.Contains("<hjje>393.00元。</hjje>", (string)TestDb.Scalar("select rowdata from tbreportarrearage where commid = 9334"));
        }
    }
}
