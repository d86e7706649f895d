/*
 * xUnit checks of AppGlobal: the lenient conversions and their fallbacks, memo lookup by exact
 * key, both Chinese-capital amount forms, the month and day differences, and the name lookups
 * against rows seeded through TestDb.
 */
using System;
using ReportWebService;
using Xunit;

namespace BackEnd.Tests
{
    public class AppGlobalTests
    {
        [Fact]
        public void Conversions_TurnBadOrEmptyTextIntoZeroOrTheEmptyDate()
        {
            Assert.Equal(0, AppGlobal.StrToInt("abc"));
            Assert.Equal(0L, AppGlobal.StrToLong(""));
            // Leading spaces are accepted by the default integer parse.
            Assert.Equal(12L, AppGlobal.StrToLong(" 12"));
            Assert.Equal(0m, AppGlobal.StrToDec(null));
            Assert.Equal(20m, AppGlobal.StrToDec("12") + AppGlobal.StrToDec("8"));
            // Layouts print Year.ToString().Substring(2, 2) even for an empty date.
            Assert.Equal("00", AppGlobal.StrToDate("").Year.ToString().Substring(2, 2));
            // ToString formats in the current culture, the same culture StrDateToDate parses with,
            // so the round trip holds on any machine.
            Assert.Equal("2024-03-31", AppGlobal.StrDateToDate(new DateTime(2024, 3, 31, 15, 4, 5).ToString()));
            Assert.Equal("", AppGlobal.StrDateToDate(""));
        }

        [Fact]
        public void GetStanMemoValue_ReadsTheValueOfExactlyThatKey()
        {
            string memo = "StartDegree:100|EndDegree:180|Dosage:80|Price:0.6";
            Assert.Equal("180", AppGlobal.GetStanMemoValue(memo, "EndDegree"));
            Assert.Equal("", AppGlobal.GetStanMemoValue(memo, "Num"));
            // Only the exact key matches, so keys that merely end in Dosage are not taken.
            Assert.Equal("", AppGlobal.GetStanMemoValue("ShareStartDegree:1|ShareDosage:5", "Dosage"));
            // The memo has no colon after its label, so Replace inserts one to make it a key:value
            // item before the lookup.
            Assert.Equal("2024-01至2024-06", AppGlobal.GetStanMemoValue("预交期间2024-01至2024-06".Replace("预交期间", "预交期间:"), "预交期间"));
        }

        [Fact]
        public void Amounts_AreWrittenInChineseCapitals()
        {
            // One capital per digit cell, lined up with the digits once the point is dropped.
            Assert.Equal("壹贰叁肆伍", AppGlobal.GetNumCHN("123.45"));
            Assert.Equal("壹佰贰拾叁元肆角伍分", AppGlobal.convertsum("123.45"));
            Assert.Equal("壹万零壹拾元整", AppGlobal.convertsum("10010.00"));
            Assert.Equal("壹拾元零伍分", AppGlobal.convertsum("10.05"));
        }

        [Fact]
        public void CompDate_CountsFromTheFirstDateToTheSecond()
        {
            // (2024 − 2023) × 12 + 2 − 11 = 3; the day of month plays no part, as the 0 within
            // February on the next line shows.
            Assert.Equal(3, AppGlobal.CompDateMonth("2023-11-01", "2024-02-29"));
            Assert.Equal(0, AppGlobal.CompDateMonth("2024-02-01", "2024-02-29"));
            Assert.Equal(30, AppGlobal.CompDateDay(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31)));
        }

        [Fact]
        public void Names_AreLookedUpInTheDatabase()
        {
            // Deleting first lets a rerun insert the same fixed keys even if an earlier run left
            // them behind.
            TestDb.Exec("delete from tb_hspr_community where commid = 990501");
            TestDb.Exec("insert into tb_hspr_community (commid, commname) values (990501, @p0)", "绿苑小区");
            TestDb.Exec("delete from tb_sys_corpregion where corpregioncode = 'test-corp'");
            TestDb.Exec("insert into tb_sys_corpregion (corpregioncode, corpregionname) values ('test-corp', @p0)", "物业公司");

            Assert.Equal("绿苑小区", AppGlobal.GetCommName(990501, TestDb.ConnStr));
            // Depends on the line above running first on this thread, since that call stored the
            // connection this overload reuses.
            Assert.Equal("绿苑小区", AppGlobal.GetCommName(990501));
            Assert.Equal("", AppGlobal.GetCommName(990502, TestDb.ConnStr));
            Assert.Equal("物业公司", AppGlobal.GetCorpRegionCode("test-corp", TestDb.ConnStr));
            Assert.Equal("", AppGlobal.GetCorpRegionCode("test-none", TestDb.ConnStr));
        }
    }
}
