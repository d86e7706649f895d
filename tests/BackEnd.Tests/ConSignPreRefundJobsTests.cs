/*
 * Checks the consignment, prepaid and refund receipt jobs of ReceiveService from end to end. Each
 * test seeds source rows through TestDb, then calls one job over SOAP with Soap.Call, passing the
 * connection string, community, user code and report name as name/value pairs. It then reads the
 * rowdata the job stored in tbreportreceipt or tbreportprereceipt and looks for tag fragments in
 * it. Each test uses its own community ID, and report rows are always scoped by UserCode. The
 * report table is cleared after seeding and before the call, so the counts and reads see only the
 * pages from that call.
 */
using System;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The consignment-receipt, prepaid-receipt and refund jobs (ReceiveService.ALLSetFeesConSignRepName, SetPreRepName,
    /// SetRefundRepName and ALLSetRefundRepName) called over SOAP on the started service, ending in the pages they store
    /// in tbreportreceipt / tbreportprereceipt.
    /// </summary>
    public class ConSignPreRefundJobsTests
    {
        /// <summary>
        /// Stamped on every report row the jobs write. Cleanups, counts and reads filter on it, so
        /// each test sees only its own pages.
        /// </summary>
        private const string UserCode = "cpr-test";

        /// <summary>
        /// Builds a receipt ID from the clock: Ticks counts 100 ns units, and the value is kept
        /// below 10^12. That span is about 27.8 hours, after which IDs repeat. Two calls in the
        /// same tick return the same ID.
        /// </summary>
        private static long NewID()
        {
            return DateTime.Now.Ticks % 1000000000000L;
        }

        private static void SeedNames(int commID)
        {
            // The arguments after the SQL fill @p0, @p1, … in order. The insert is skipped if the
            // row is already there, so tests can seed the same names again. These names make up
            // the headings asserted later, such as 测试公司测试小区专用收据.
            TestDb.Exec("insert into tb_hspr_community (commid, commname) values (@p0, '测试小区') on conflict do nothing", commID);
            // Region code '01' is the LoginCorpRegionCode that the prepaid and refund calls pass.
            TestDb.Exec("insert into tb_sys_corpregion (corpregioncode, corpregionname) values ('01', '测试公司') on conflict do nothing");
        }

        /// <summary>A refund of two lines for 孙七 of room E-401, printed once so far.</summary>
        private static long SeedRefund(int commID)
        {
            long receID = NewID();
            SeedNames(commID);
            // Both lines share receid, customer and refund bill. Refundamount 65.5 is the refund's
            // total, while refundallamount splits it per line: 55.5 + 10 = 65.5. Chargeallamount
            // 100 and billssign S0001 belong to the first line. Printtime 1 records one print so
            // far.
            TestDb.Exec("insert into tbhsprrefundfeesreceipts (commid, receid, custid, roomid, custname, roomsign, papercode, refundbillsnum, refunddate,"
                + " refundmode, refundamount, refundallamount, refundmemo, costname, feesstatedate, feesenddate, chargedate, chargeallamount, billssign, username, printtime) values"
                + " (@p0, @p1, 91, 92, '孙七', 'E-401', 'P1', 'R0001', '2024-03-07', '现金', 65.5, 55.5, '退款', '物业费', '2024-01-01', '2024-01-31', '2024-01-05', 100, 'S0001', '王五', 1),"
                + " (@p0, @p1, 91, 92, '孙七', 'E-401', 'P1', 'R0001', '2024-03-07', '现金', 65.5, 10, '退款', '水费', '2024-02-01', '2024-02-28', '2024-02-05', 20, 'S0002', '王五', 1)",
                commID, receID);
            // Clears earlier pages of this community and user so that the one-page counts in the
            // refund tests hold.
            TestDb.Exec("delete from tbreportreceipt where commid = @p0 and usercode = @p1", commID, UserCode);
            return receID;
        }

        /// <summary>A consignment receipt of 李四, room C-201, with a property fee and a water fee line.</summary>
        private static long SeedConsignment(int commID, string billsSign)
        {
            long receID = NewID();
            SeedNames(commID);
            // Printtimes is seeded as 1. The billssign passed in lets each test look up its own
            // page by sign.
            TestDb.Exec("insert into tbhsprfeesconsign (receid, commid, custid, roomid, custname, roomsign, billssign, billsdate, username, printtimes)"
                + " values (@p0, @p1, 71, 81, '李四', 'C-201', @p2, '2024-03-05', '王五', 1)", receID, commID, billsSign);
            // Two detail lines summing to 123.45 + 20 = 143.45, the total the first test expects
            // in dxys.
            TestDb.Exec("insert into tbhsprfeesconsigndetail (commid, receid, custid, roomid, costid, costname, roomsign, feesstatedate, feesenddate, dueamount, chargeamount) values"
                + " (@p0, @p1, 71, 81, 1, '物业费', 'C-201', '2024-01-01', '2024-01-31', 123.45, 123.45),"
                + " (@p0, @p1, 71, 81, 2, '水费', 'C-201', '2024-02-01', '2024-02-28', 20, 20)", commID, receID);
            // Runs after seeding so that only pages from the coming call remain for this community
            // and user.
            TestDb.Exec("delete from tbreportreceipt where commid = @p0 and usercode = @p1", commID, UserCode);
            return receID;
        }

        [Fact]
        public void ConsignmentReceiptPrintsTheConsignmentLines()
        {
            long receID = SeedConsignment(9321, "T0001");

            Soap.Call("ReceiveService.asmx", "ALLSetFeesConSignRepName", "strRepName", "通用收据", "ReceID", receID, "LoginSQLConnStr", TestDb.ConnStr,
                "LoginCommID", "9321", "LoginUserCode", UserCode, "CommName", "测试小区", "CorpName", "测试公司", "UserName", "王五");

            // Both detail lines must land on a single stored page.
            Assert.Equal(1L, TestDb.Scalar("select count(*) from tbreportreceipt where commid = 9321 and usercode = @p0 and billssign = 'T0001'", UserCode));
            string row = (string)TestDb.Scalar("select rowdata from tbreportreceipt where commid = 9321 and usercode = @p0", UserCode);
            // The heading joins CorpName and CommName from the call. The payer line takes the
            // customer name from tbhsprfeesconsign.
            Assert.Contains("<head>测试公司测试小区专用收据</head><yqr>客户名称：李四</yqr>", row);
            // The fee period Jan 1 to Jan 31, 2024 is printed as 2024年1月.
            Assert.Contains("<dybh1>C-201</dybh1><fymc1>物业费</fymc1><fyqj1>2024年1月</fyqj1>", row);
            Assert.Contains("<je1>123.45</je1>", row);
            Assert.Contains("<fymc2>水费</fymc2>", row);
            // dxys carries the sum of both lines' charge amounts.
            Assert.Contains("<dxys>143.45</dxys>", row);
        }

        [Fact]
        public void FiveRowConsignmentReceiptHasFiveLinesAPage()
        {
            // Report names ending in 5行 lay out five fee lines a page.
            long receID = SeedConsignment(9326, "T0002");

            Soap.Call("ReceiveService.asmx", "ALLSetFeesConSignRepName", "strRepName", "成都居安乐收款收据5行", "ReceID", receID, "LoginSQLConnStr", TestDb.ConnStr,
                "LoginCommID", "9326", "LoginUserCode", UserCode, "CommName", "测试小区", "CorpName", "测试公司", "UserName", "王五");

            // string_agg joins every stored page with '|' so the checks cover all pages, however
            // many there are.
            string row = (string)TestDb.Scalar("select string_agg(rowdata, '|') from tbreportreceipt where commid = 9326 and usercode = @p0", UserCode);
            // This layout prints the payer as room sign followed by the customer name in brackets.
            Assert.Contains("<yqr>客户名称:C-201(李四)</yqr>", row);
            Assert.Contains("<fymc1>物业费</fymc1>", row);
            Assert.Contains("<je1>123.45</je1>", row);
            // With two lines, slots 3 to 5 are still written but empty, and no sixth slot exists.
            Assert.Contains("<dybh5></dybh5>", row);
            Assert.DoesNotContain("<dybh6>", row);
        }

        [Fact]
        public void LSWYConsignmentReceiptOfOneLinePrintsThatLine()
        {
            long receID = SeedConsignment(9327, "T0003");
            // Drops the water-fee line so the receipt has exactly one line.
            TestDb.Exec("delete from tbhsprfeesconsigndetail where commid = 9327 and receid = @p0 and costid = 2", receID);

            Soap.Call("ReceiveService.asmx", "ALLSetFeesConSignRepName", "strRepName", "丽盛物业票据", "ReceID", receID, "LoginSQLConnStr", TestDb.ConnStr,
                "LoginCommID", "9327", "LoginUserCode", UserCode, "CommName", "测试小区", "CorpName", "测试公司", "UserName", "王五");

            string row = (string)TestDb.Scalar("select rowdata from tbreportreceipt where commid = 9327 and usercode = @p0", UserCode);
            // The period is printed as year/month to year/month, here 2024/1-2024/1 for January
            // 2024.
            Assert.Contains("<zy1>物业费时间:2024/1-2024/1", row);
        }

        [Fact]
        public void SWFP4hConsignmentReceiptOfOneLineShowsItsLateFee()
        {
            long receID = SeedConsignment(9337, "T0005");
            // Leaves only the property-fee line, which then gets a late fee of 5.
            TestDb.Exec("delete from tbhsprfeesconsigndetail where commid = 9337 and receid = @p0 and costid = 2", receID);
            TestDb.Exec("update tbhsprfeesconsigndetail set latefeeamount = 5 where commid = 9337 and receid = @p0", receID);

            Soap.Call("ReceiveService.asmx", "ALLSetFeesConSignRepName", "strRepName", "成都市地方税务局通用发票4行", "ReceID", receID, "LoginSQLConnStr", TestDb.ConnStr,
                "LoginCommID", "9337", "LoginUserCode", UserCode, "CommName", "测试小区", "CorpName", "测试公司", "UserName", "王五");

            string row = (string)TestDb.Scalar("select rowdata from tbreportreceipt where commid = 9337 and usercode = @p0", UserCode);
            // The late fee is printed with two decimals, 5 becoming 5.00.
            Assert.Contains("滞纳金:5.00", row);
        }

        [Fact]
        public void ConsignmentInvoicesOfAHundredThousandAndMoreStoreTheirPages()
        {
            // Both invoice layouts get the same check. Each pass seeds afresh, so the pages left
            // by the earlier pass are cleared before the next call.
            foreach (string repName in new[] { "时代大厦物业发票", "成都市地方税务局通用发票4行" })
            {
                long receID = SeedConsignment(9329, "T0004");
                // Raises the property-fee line to 123456.78, which makes the total 123476.78.
                TestDb.Exec("update tbhsprfeesconsigndetail set dueamount = 123456.78, chargeamount = 123456.78 where commid = 9329 and receid = @p0 and costid = 1", receID);

                Soap.Call("ReceiveService.asmx", "ALLSetFeesConSignRepName", "strRepName", repName, "ReceID", receID, "LoginSQLConnStr", TestDb.ConnStr,
                    "LoginCommID", "9329", "LoginUserCode", UserCode, "CommName", "测试小区", "CorpName", "测试公司", "UserName", "王五");

                string row = (string)TestDb.Scalar("select rowdata from tbreportreceipt where commid = 9329 and usercode = @p0", UserCode);
                // Each layout must store a page in which w1 holds 2.
                Assert.Contains("<w1>2</w1>", row);
            }
        }

        [Fact]
        public void PrepaidReceiptStoresOnePageWithEachPrepaidLine()
        {
            long receID = NewID();
            SeedNames(9322);
            // Two prepaid lines under one receid and billssign, costing 345.67 + 100 = 445.67 in
            // all.
            TestDb.Exec("insert into tbhsprprecostsdetail (commid, receid, custname, roomname, billssign, precdate, precamount, precmemo, chargemode, accountway, repcostnames, printtimes, username) values"
                + " (9322, @p0, '赵六', 'D栋301', 'Y0001', '2024-03-06', 345.67, '', '现金', 1, '物业费', 1, '王五'),"
                + " (9322, @p0, '赵六', 'D栋301', 'Y0001', '2024-03-06', 100, '', '现金', 1, '水费', 1, '王五')", receID);
            // The prepaid job writes to tbreportprereceipt, so that table is cleared instead of
            // tbreportreceipt.
            TestDb.Exec("delete from tbreportprereceipt where commid = 9322 and usercode = @p0", UserCode);

            // Unlike the consignment calls, this job takes the receipt ID as strReceID plus a
            // region code and a report type.
            Soap.Call("ReceiveService.asmx", "SetPreRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", "9322",
                "LoginUserName", "王五", "LoginUserCode", UserCode, "strRepName", "预交收据", "strReceID", receID, "strRepType", "1");

            Assert.Equal(1L, TestDb.Scalar("select count(*) from tbreportprereceipt where commid = 9322 and usercode = @p0 and billssign = 'Y0001'", UserCode));
            string row = (string)TestDb.Scalar("select rowdata from tbreportprereceipt where commid = 9322 and usercode = @p0", UserCode);
            // The payer is printed as customer name followed by room name in brackets.
            Assert.Contains("<head>测试公司测试小区项目专用收据</head><yqr>赵六(D栋301)</yqr>", row);
            Assert.Contains("<dybh1>D栋301</dybh1><fymc1>物业费</fymc1>", row);
            Assert.Contains("<je1>345.67</je1>", row);
            Assert.Contains("<fymc2>水费</fymc2>", row);
            // dxys holds the total of both prepaid lines.
            Assert.Contains("<dxys>445.67</dxys>", row);
        }

        [Fact]
        public void PrepaidReceiptOfARefundTotalsTheAmountItPrints()
        {
            long receID = NewID();
            SeedNames(9335);
            // A prepaid row with a negative amount of -100 and accountway 8.
            TestDb.Exec("insert into tbhsprprecostsdetail (commid, receid, custname, roomname, billssign, precdate, precamount, precmemo, chargemode, accountway, repcostnames, printtimes, username)"
                + " values (9335, @p0, '赵六', 'D栋301', 'Y0004', '2024-03-06', -100, '', '现金', 8, '物业费', 1, '王五')", receID);
            TestDb.Exec("delete from tbreportprereceipt where commid = 9335 and usercode = @p0", UserCode);

            Soap.Call("ReceiveService.asmx", "SetPreRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", "9335",
                "LoginUserName", "王五", "LoginUserCode", UserCode, "strRepName", "预交收据", "strReceID", receID, "strRepType", "1");

            string row = (string)TestDb.Scalar("select rowdata from tbreportprereceipt where commid = 9335 and usercode = @p0", UserCode);
            // The negative amount is printed as its magnitude, 100.00, in the line, in dxys and in
            // xxss.
            Assert.Contains("<je1>100.00</je1>", row);
            Assert.Contains("<dxys>100.00</dxys>", row);
            Assert.Contains("<xxss>100.00</xxss>", row);
        }

        [Fact]
        public void PrepaidReceiptOfReceiptIDZeroStoresNothing()
        {
            SeedNames(9325);
            // Removes every prepaid row of community 9325 so the receid-0 row is the only source
            // row.
            TestDb.Exec("delete from tbhsprprecostsdetail where commid = 9325");
            TestDb.Exec("insert into tbhsprprecostsdetail (commid, receid, custname, billssign, precdate, precamount, username) values (9325, 0, '赵六', 'Y0002', '2024-03-06', 50, '王五')");
            TestDb.Exec("delete from tbreportprereceipt where commid = 9325 and usercode = @p0", UserCode);

            Soap.Call("ReceiveService.asmx", "SetPreRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", "9325",
                "LoginUserName", "王五", "LoginUserCode", UserCode, "strRepName", "预交收据", "strReceID", "0", "strRepType", "1");

            // The count is not filtered by user, so no job may store any page for this community
            // when the ID is "0".
            Assert.Equal(0L, TestDb.Scalar("select count(*) from tbreportprereceipt where commid = 9325"));
        }

        [Fact]
        public void LSWYPrepaidRefundOfAMillionStoresThePage()
        {
            long receID = NewID();
            SeedNames(9328);
            // This row fills roomsign rather than roomname. The amount of -1000000 tests a
            // seven-digit total.
            TestDb.Exec("insert into tbhsprprecostsdetail (commid, receid, custname, roomsign, billssign, precdate, precamount, precmemo, accountway, repcostnames, printtimes, username)"
                + " values (9328, @p0, '赵六', 'D栋301', 'Y0003', '2024-03-06', -1000000, '', 8, '物业费', 1, '王五')", receID);
            TestDb.Exec("delete from tbreportprereceipt where commid = 9328 and usercode = @p0", UserCode);

            // Report type "3" goes with this prepaid refund layout.
            Soap.Call("ReceiveService.asmx", "SetPreRepName", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01", "LoginCommID", "9328",
                "LoginUserName", "王五", "LoginUserCode", UserCode, "strRepName", "丽盛物业预交退款凭据", "strReceID", receID, "strRepType", "3");

            string row = (string)TestDb.Scalar("select rowdata from tbreportprereceipt where commid = 9328 and usercode = @p0", UserCode);
            // The million is printed as its magnitude with two decimals.
            Assert.Contains("<dxss>1000000.00</dxss>", row);
        }

        [Fact]
        public void RefundReceiptStoresThePageWithEachRefundedLine()
        {
            long receID = SeedRefund(9323);

            // The first refund job takes strReceID, a report type and a receipt type, and receives
            // no CommName or CorpName. Yet the page below still shows the names seeded by
            // SeedNames.
            Soap.Call("ReceiveService.asmx", "SetRefundRepName", "strRepName", "退款凭据", "LoginSQLConnStr", TestDb.ConnStr, "LoginCorpRegionCode", "01",
                "LoginCommID", "9323", "LoginUserCode", UserCode, "LoginUserName", "王五", "strReceID", receID, "strRepType", "1", "strReceiptType", "1");

            // One page is stored for the refund, carrying the seeded customer 91 and room 92.
            Assert.Equal(1L, TestDb.Scalar("select count(*) from tbreportreceipt where commid = 9323 and usercode = @p0 and custid = 91 and roomid = 92", UserCode));
            string row = (string)TestDb.Scalar("select rowdata from tbreportreceipt where commid = 9323 and usercode = @p0", UserCode);
            Assert.Contains("<gsmc>测试公司</gsmc><xqmc>测试小区</xqmc><yqr>孙七</yqr>", row);
            Assert.Contains("<dybh1>E-401</dybh1><fymc1>物业费</fymc1>", row);
            // skje1 is the line's charged amount (100), skph1 its bill sign and tkje1 its refunded
            // share (55.5), each with two decimals apart from the sign.
            Assert.Contains("<skje1>100.00</skje1><skph1>S0001</skph1><tkje1>55.50</tkje1>", row);
            Assert.Contains("<fymc2>水费</fymc2>", row);
            // ytxx holds the refund total of 65.5 taken from refundamount, not a sum computed by
            // the test.
            Assert.Contains("<ytxx>65.50</ytxx>", row);
        }

        [Fact]
        public void RefundReprintCountsThePrintAndStoresThePage()
        {
            long receID = SeedRefund(9324);

            // The reprint job takes the receipt as ReceID and the names as CommName and CorpName,
            // the way the consignment job does.
            Soap.Call("ReceiveService.asmx", "ALLSetRefundRepName", "strRepName", "退款凭据补打列表", "ReceID", receID, "LoginSQLConnStr", TestDb.ConnStr,
                "LoginCommID", "9324", "LoginUserCode", UserCode, "CommName", "测试小区", "CorpName", "测试公司", "UserName", "王五");

            Assert.Equal(1L, TestDb.Scalar("select count(*) from tbreportreceipt where commid = 9324 and usercode = @p0", UserCode));
            string row = (string)TestDb.Scalar("select rowdata from tbreportreceipt where commid = 9324 and usercode = @p0", UserCode);
            Assert.Contains("<gsmc>测试公司</gsmc><xqmc>测试小区</xqmc><yqr>孙七</yqr>", row);
            Assert.Contains("<dybh1>E-401</dybh1><fymc1>物业费</fymc1>", row);
            Assert.Contains("<tkje1>55.50</tkje1>", row);
            // The second line's refunded share of 10 appears as 10.00 in slot 2 of the same page.
            Assert.Contains("<tkje2>10.00</tkje2>", row);
            // The seed records one print already, so the reprinted page must say it is the second
            // print.
            Assert.Contains("第2次打印", row);
        }
    }
}
