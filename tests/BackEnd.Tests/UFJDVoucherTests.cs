/*
 * Exercises TWBusinRule's voucher mapping calls against the test database. Each test inserts rows,
 * reads them back through the matching _Filter call with a SQL fragment, checks them, then deletes
 * what it added. Rows are scoped by a per-run organ code, so leftovers from earlier runs don't
 * change the counts.
 */
using System;
using System.Data;
using System.Linq;
using BusinessRule;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// The voucher mapping job: TWBusinRule's UFJDVoucher_*_Insert / _Filter / _Delete on the stand-in database.
    /// </summary>
    public class UFJDVoucherTests
    {
        /// <summary>
        /// Built once per class load from the clock ticks, so both tests share it and the filters
        /// see only this run's rows.
        /// </summary>
        private static readonly string Organ = "T" + DateTime.Now.Ticks;

        [Fact]
        public void InsertedMappingsFilterBackAndDeleteRemovesOne()
        {
            // The second row uses iid + 1, so the two IIDs differ.
            long iid = DateTime.Now.Ticks;
            new TWBusinRule(TestDb.ConnStr).UFJDVoucher_Fitemss_Insert(iid, Organ, 7, "F01", "Item one", "I01");
            new TWBusinRule(TestDb.ConnStr).UFJDVoucher_Fitemss_Insert(iid + 1, Organ, 7, "F02", "Item two", "I02");
            string sqlEx = " and OrganCode='" + Organ + "' and CommID=7";

            DataTable dt = new TWBusinRule(TestDb.ConnStr).UFJDVoucher_Fitemss_Filter(sqlEx);
            // Both sides are sorted before comparing, because the filter's row order is not relied
            // on.
            Assert.Equal(new[] { "F01", "F02" }, dt.Rows.Cast<DataRow>().Select(r => (string)r["FitemssCode"]).OrderBy(c => c));

            new TWBusinRule(TestDb.ConnStr).UFJDVoucher_Fitemss_Delete(iid);
            dt = new TWBusinRule(TestDb.ConnStr).UFJDVoucher_Fitemss_Filter(sqlEx);
            // Only the first row should be gone; the next line then removes the second.
            Assert.Equal(iid + 1, (long)Assert.Single(dt.Rows.Cast<DataRow>())["IID"]);
            new TWBusinRule(TestDb.ConnStr).UFJDVoucher_Fitemss_Delete(iid + 1);
        }

        [Fact]
        public void ConfigAccSubjInsertStoresSupplierOnlyWithTheLongerOverload()
        {
            new TWBusinRule(TestDb.ConnStr).UFJDVoucher_ConfigAccSubj_Insert(Organ, 7, 1, 11L, "6001", 0.06m, "2221",
                "C1", "C2", "F1", "U1", "D1", "P1", "CI", "FP", "PI", "RP");
            new TWBusinRule(TestDb.ConnStr).UFJDVoucher_ConfigAccSubj_Insert(Organ, 7, 2, 12L, "6002", 0.09m, "2221",
                "C1", "C2", "F1", "U1", "D1", "P1", "CI", "FP", "PI", "RP", "S01");

            // Ordering by AccSubjCode puts 6001, from the shorter overload, first, so rows[0] has
            // a null SupplierCode and rows[1] holds S01.
            DataRow[] rows = new TWBusinRule(TestDb.ConnStr).UFJDVoucher_ConfigAccSubj_Filter(" and OrganCode='" + Organ + "' order by AccSubjCode")
                .Rows.Cast<DataRow>().ToArray();
            Assert.Equal(2, rows.Length);
            Assert.Equal(DBNull.Value, rows[0]["SupplierCode"]);
            Assert.Equal("S01", rows[1]["SupplierCode"]);
            Assert.Equal(0.09m, rows[1]["TaxRate"]);
            foreach (DataRow r in rows)
            {
                // Each row is deleted by the ConfigID read back from it.
                new TWBusinRule(TestDb.ConnStr).UFJDVoucher_ConfigAccSubj_Delete((long)r["ConfigID"]);
            }
        }
    }
}
