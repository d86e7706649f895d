/*
 * Shared helpers for the report service. Text is converted to numbers and dates leniently, falling
 * back to 0 or 1900-01-01 instead of throwing. Other helpers read values from '|'-separated
 * key:value memos, count months and days between dates, and write amounts in Chinese capitals in
 * two forms. Community and company names are read through TWBusinRule. The two-argument
 * GetCommName records its connection string per thread so the one-argument overload can reuse it
 * later on that thread, which makes their call order matter. ToDataSet reads a multi-result reader
 * into one DataTable per result set.
 */
using System;
using System.Data;
using System.Text;
using BusinessRule;

namespace ReportWebService
{
    /// <summary>
    /// 报表公用函数：类型转换、标准说明取值、日期比较、金额大写、小区和公司名称
    /// </summary>
    public static class AppGlobal
    {
        /// <summary>
        /// 每页打印的行数
        /// </summary>
        public const int LimitCount = 8;

        /// <summary>
        /// 本线程上次查询小区名称所用的数据库连接
        /// </summary>
        [ThreadStatic]
        private static string CommConnStr;

        /// <summary>
        /// 字符串转长整数，不能转换时为0
        /// </summary>
        public static long StrToLong(string str)
        {
            long value;
            // TryParse leaves value at 0 when it fails, so null, empty or out-of-range text gives
            // 0; the default integer style allows surrounding spaces, so " 12" gives 12.
            long.TryParse(str, out value);
            return value;
        }

        /// <summary>
        /// 字符串转整数，不能转换时为0
        /// </summary>
        public static int StrToInt(string str)
        {
            int value;
            int.TryParse(str, out value);
            return value;
        }

        /// <summary>
        /// 字符串转金额，不能转换时为0
        /// </summary>
        public static decimal StrToDec(string str)
        {
            decimal value;
            // Parsing follows the current culture's decimal separator, as the other conversions
            // here follow its formats.
            decimal.TryParse(str, out value);
            return value;
        }

        /// <summary>
        /// 字符串转日期，不能转换时为1900-01-01（与数据库空日期相同）
        /// </summary>
        public static DateTime StrToDate(string str)
        {
            DateTime value;
            // The fallback equals the empty date, so callers compare against 1900-01-01 instead of
            // handling a failed parse.
            return DateTime.TryParse(str, out value) ? value : new DateTime(1900, 1, 1);
        }

        /// <summary>
        /// 日期时间字符串只取日期部分（yyyy-MM-dd），不能转换时为空
        /// </summary>
        public static string StrDateToDate(string str)
        {
            DateTime value;
            // The time is dropped: 2024-03-31 15:04:05 gives "2024-03-31".
            return DateTime.TryParse(str, out value) ? value.ToString("yyyy-MM-dd") : "";
        }

        /// <summary>
        /// 对象转字符串，null 和 DBNull 为空
        /// </summary>
        public static string ObjToStr(object obj)
        {
            return Convert.ToString(obj);
        }

        /// <summary>
        /// 四舍五入到指定小数位数
        /// </summary>
        public static decimal Round(decimal value, int decimals)
        {
            // AwayFromZero rounds halves up in magnitude: 2.345 to 2 places gives 2.35, where the
            // default banker's rounding would give 2.34.
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 从标准说明（如 "StartDegree:100|EndDegree:180|Price:0.6"）中取出键对应的值，没有该键时为空
        /// </summary>
        public static string GetStanMemoValue(string StanMemo, string Key)
        {
            // A null memo counts as empty; each item is split at its first colon only, so a value
            // may itself contain ':'.
            foreach (string item in (StanMemo ?? "").Split('|'))
            {
                int i = item.IndexOf(':');
                // i > 0 skips items with no colon or an empty key; the comparison is exact and
                // case-sensitive, so "ShareDosage" never matches "Dosage", and the first matching
                // item wins.
                if (i > 0 && item.Substring(0, i) == Key)
                {
                    return item.Substring(i + 1);
                }
            }
            return "";
        }

        /// <summary>
        /// 结束日期比开始日期晚几个月（只比较年月），同月为0
        /// </summary>
        public static int CompDateMonth(string StartDate, string EndDate)
        {
            DateTime start = StrToDate(StartDate), end = StrToDate(EndDate);
            // Days are ignored: 2023-11-01 to 2024-02-29 gives (2024 − 2023) × 12 + 2 − 11 = 3; an
            // earlier end gives a negative count, and unparsable text counts as 1900-01.
            return (end.Year - start.Year) * 12 + end.Month - start.Month;
        }

        /// <summary>
        /// 结束日期比开始日期晚几天，同一天为0
        /// </summary>
        public static int CompDateDay(DateTime StartDate, DateTime EndDate)
        {
            // Both values are cut to midnight first, so the time of day never adds a day; an
            // earlier end gives a negative result.
            return (EndDate.Date - StartDate.Date).Days;
        }

        /// <summary>
        /// 金额逐位转大写数字，去掉小数点，与去掉小数点后的数字一一对应（123.45 为 壹贰叁肆伍）
        /// </summary>
        public static string GetNumCHN(string Num)
        {
            StringBuilder sb = new StringBuilder();
            // Num must not be null; only ASCII digits are mapped, and any other character, such as
            // a minus sign, is copied unchanged.
            foreach (char c in Num.Replace(".", ""))
            {
                sb.Append(c >= '0' && c <= '9' ? "零壹贰叁肆伍陆柒捌玖"[c - '0'] : c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 金额转人民币大写（123.45 为 壹佰贰拾叁元肆角伍分，100 为 壹佰元整）
        /// </summary>
        public static string convertsum(string str)
        {
            // Rounded to fen first, then the work is done on the absolute value; a negative amount
            // gets 负 in front at the end.
            decimal num = Math.Round(StrToDec(str), 2, MidpointRounding.AwayFromZero);
            decimal abs = Math.Abs(num);
            string digit = "零壹贰叁肆伍陆柒捌玖", unit = " 拾佰仟", group = "元万亿";
            // yuan holds the integer digits; p below is each digit's power of ten, p % 4 picks
            // 拾/佰/仟 inside a four-digit group and p / 4 picks 元/万/亿 for the group.
            string yuan = decimal.Truncate(abs).ToString(), text = "";
            bool zero = false, any = false;
            for (int i = 0; i < yuan.Length; i++)
            {
                int n = yuan[i] - '0', p = yuan.Length - 1 - i;
                // A zero is not written at once: the flag makes one 零 go before the next nonzero
                // digit, and trailing zeros of a group write nothing.
                if (n == 0)
                {
                    zero = true;
                }
                else
                {
                    text += (zero ? "零" : "") + digit[n] + unit[p % 4].ToString().Trim();
                    zero = false;
                    any = true;
                }
                // A group name is written only if that group had a nonzero digit, except 元, which
                // is also written when higher groups produced text: 100000 gives 壹拾万元整, and 10010
                // gives 壹万, then 零壹拾, then 元.
                if (p % 4 == 0 && (any || p == 0 && text != ""))
                {
                    text += group[p / 4];
                    any = false;
                }
            }
            // Taken from the rounded absolute value: 10.05 gives jiao 0 and fen 5, so the branch
            // below adds 零 and the result is 壹拾元零伍分.
            int jiao = (int)(abs * 10 % 10), fen = (int)(abs * 100 % 10);
            if (jiao > 0)
            {
                text += digit[jiao] + "角";
            }
            else if (fen > 0 && text != "")
            {
                text += "零";
            }
            // Without fen the text ends in 整; with no yuan, jiao or fen at all it is 零元整.
            text += fen > 0 ? digit[fen] + "分" : (text == "" ? "零元整" : "整");
            return (num < 0 ? "负" : "") + text;
        }

        /// <summary>
        /// 小区名称，没有该小区时为空
        /// </summary>
        public static string GetCommName(int CommID, string ConnStr)
        {
            // Stored for this thread only, so the one-argument overload called later on the same
            // thread reuses it.
            CommConnStr = ConnStr;
            DataTable dt = new TWBusinRule(ConnStr).HSPR_Community_Filter(CommID);
            return dt.Rows.Count > 0 ? dt.Rows[0]["CommName"].ToString() : "";
        }

        /// <summary>
        /// 小区名称，使用本线程上次查询小区名称时的数据库连接
        /// </summary>
        public static string GetCommName(int CommID)
        {
            // Before any two-argument call on this thread the field is still null, so this
            // overload has to follow one.
            return GetCommName(CommID, CommConnStr);
        }

        /// <summary>
        /// 公司（单位）名称，没有该公司时为空
        /// </summary>
        public static string GetCorpRegionCode(string CorpRegionCode, string ConnStr)
        {
            DataTable dt = new TWBusinRule(ConnStr).Sys_CorpRegion_Filter(CorpRegionCode);
            // Returns the region's name, not its code.
            return dt.Rows.Count > 0 ? dt.Rows[0]["CorpRegionName"].ToString() : "";
        }

        /// <summary>
        /// 读出全部结果集，每个结果集一个表
        /// </summary>
        public static DataSet ToDataSet(this IDataReader reader)
        {
            DataSet ds = new DataSet();
            // DataTable.Load moves the reader to the next result set after each one and closes it
            // after the last, which ends the loop; an already closed reader gives an empty
            // DataSet.
            while (!reader.IsClosed)
            {
                ds.Tables.Add().Load(reader);
            }
            return ds;
        }
    }
}
