/*
 * Turns one fee receipt, found by ReceID, into printable receipt pages written as tagged row text.
 * CreFeesConSignReceiptPrintAll_LSWY reads the receipt master row and its detail rows, merges runs
 * of matching detail rows into single lines, splits the lines into pages of four, spreads each
 * amount digit by digit over cell tags, and inserts one receipt record per page.
 * CreFeesConSignReceiptPrintAAll_Three reads the same master and detail data, hands line building
 * to CombRows and page building to GetPageRow, uses pages of five lines with $Name$ placeholder
 * templates, and stores each page through HSPR_FeesConSign_UpdateReport. In both methods a
 * non-empty result from LoadChargeMode replaces the charge mode read from the master row.
 */
using System;
using DBComTables.Charges;
using System.Data;
using BusinessRule;
using System.Data.SqlClient;
using System.Text;
using Dapper;
using ReportWebService;

namespace ReportWebService
{
  public partial class RepRecInterFaceMethod : RepRecInterFace 
	{
    /// <summary>
    /// Builds the four-lines-per-page receipt for ReceID and inserts one TbReportReceipt row per
    /// page through Report_Receipt_Base_Insert. It runs in three passes: read the master row, fold
    /// the detail rows into the two-column dtTemp (zy text, je amount), then write each page's tags
    /// from dtTemp.
    /// </summary>
    public void CreFeesConSignReceiptPrintAll_LSWY(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
    {
      string HashKey1 = "";
      string ReceMemo = "";
      string BillsSign = "";
      string CustID = "";
      string RoomID = "";
      string ChargeMode = "";
      string UserCode = "";
      string UserName1 = "";
      string BillsDate = "";
      string PrintTimes = "";
      string CustName = "";
      string RoomSign = "";
      decimal sumamount = 0;
      decimal sumlatefee = 0;
      decimal PrecAmount = 0;
      decimal OffsetPrecAmount = 0;
      decimal SurplusAmount = 0;
      decimal PerSurplus = 0;
      decimal preamount = 0;
      // Tag prefixes for the eight amount cells of a line. Index 0 gets the rightmost digit of the
      // amount and each later index the next digit to the left; xNumberArr has the same order for
      // the receipt total's cells.
      string[] NumberArr = new string[8] { "f", "j", "y", "s", "b", "q", "w", "sw" };
      string[] xNumberArr = new string[8] { "xxf", "xxj", "xxy", "xxs", "xxb", "xxq", "xxw", "xxsw" };
      string reportdata1 = "";
      long ReceID1 = ReceID;
      int CommID = AppGlobal.StrToInt(LoginCommID);
      long UseRepID = 0;
      int IsDelete = 0;
      string haveflag = "1";
      string costname = "";
      string feesduedate = "";
      string feesstatedate = "";
      string feesenddate = "";
      long lastcostid = 0;
      long lastcustid = 0;
      long lastroomid = 0;
      string lastmetersign = "";
      long lasthandid = 0;
      long lastincidentid = 0;
      long lastleaselongcontid = 0;
      long lastprecontid = 0;
      string yuefen = "";
      decimal ChargeAmount = 0;
      decimal LateFeeAmount = 0;
      decimal TotalAmount = 0;
      decimal stanamount = 0;
      string stanmemo = "";
      string costmemo = "";
      string nextstatedate = "";
      string nextenddate = "";
      long nextcostid = 0;
      long nextcustid = 0;
      long nextroomid = 0;
      long nexthandid = 0;
      long nextincidentid = 0;
      long nextleaselongcontid = 0;
      long nextprecontid = 0;
      decimal nextstanamount = 0;
      string nextmetersign = "";
      string patchstatedate = "";
      string patchenddate = "";
      decimal runamount = 0;
      decimal runlatefee = 0;
      int wRow = 0;
      TbHSPRFeesConSign Data = new TbHSPRFeesConSign();
      Data.ReceID = ReceID1;

      // If the filter returns no master row, every master field keeps its empty or zero default
      // and the detail query below still runs.
      DataTable dtMst = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref Data);
      if (dtMst.Rows.Count > 0)
      {
        DataRow mrow = dtMst.Rows[0];
        ReceMemo = mrow["ReceMemo"].ToString();
        BillsSign = mrow["BillsSign"].ToString();
        CustID = mrow["CustID"].ToString();
        RoomID = mrow["RoomID"].ToString();
        ChargeMode = mrow["ChargeMode"].ToString();
        UserCode = mrow["UserCode"].ToString();
        UserName1 = mrow["UserName"].ToString(); ;
        BillsDate = AppGlobal.StrDateToDate(mrow["BillsDate"].ToString());
        PrintTimes = mrow["PrintTimes"].ToString();
        CustName = mrow["CustName"].ToString();
        RoomSign = mrow["RoomSign"].ToString();
        PerSurplus = AppGlobal.StrToDec(mrow["PerSurplus"].ToString());
        string custname2 = "";
        if (custname2 == "") { custname2 = CustName; } //如果输入未空，则默认交款人为客户名称
        SurplusAmount = AppGlobal.StrToDec(mrow["SurplusAmount"].ToString());
        UseRepID = AppGlobal.StrToLong(mrow["UseRepID"].ToString());
        PrecAmount = AppGlobal.StrToDec(mrow["PrecAmount"].ToString());
        IsDelete = AppGlobal.StrToInt(mrow["IsDelete"].ToString());
        // HashKey1 is reused further down as the scratch variable that holds each tag name while
        // the page text is built.
        HashKey1 = AppGlobal.StrToDate(mrow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");

        wRow = AppGlobal.StrToInt(mrow["PrintTimes"].ToString());
      }
      // Falls back to the logged-in user's code when the master row has none or no master row was
      // found.
      if (UserCode == "") { UserCode = LoginUserCode; }

      dtMst.Dispose();
      DataTable dtTemp = new DataTable();
      dtTemp.Columns.Add("zy", typeof(string));
      dtTemp.Columns.Add("je", typeof(string));
      // The detail filter takes a SQL fragment that starts with " and "; CommID and ReceID1 are
      // numbers, so they go straight into the text.
      string SQLEx = " and CommID = " + CommID + " and ReceID = " + ReceID1 + "   ";
      TbHSPRFeesConSignDetail Data1 = new TbHSPRFeesConSignDetail();
      Data1.SQLEx = SQLEx;
      DataTable dt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSignDetail_Base_Filter(ref Data1);
      int rowcount = dt.Rows.Count;
      int i = 0;
      // i follows the index of the current row so the merge step can look at row i + 1.
      foreach (DataRow mdata in dt.Rows)
      {
        lastcostid = AppGlobal.StrToLong(mdata["CostID"].ToString());
        lastcustid = AppGlobal.StrToLong(mdata["CustID"].ToString());
        lastroomid = AppGlobal.StrToLong(mdata["RoomID"].ToString());
        lasthandid = AppGlobal.StrToLong(mdata["HandID"].ToString());
        lastincidentid = AppGlobal.StrToLong(mdata["IncidentID"].ToString());
        lastleaselongcontid = AppGlobal.StrToLong(mdata["LeaseContID"].ToString());
        lastprecontid = AppGlobal.StrToLong(mdata["ContID"].ToString());
        stanamount = AppGlobal.StrToDec(mdata["PerStanAmount"].ToString());
        lastmetersign = mdata["MeterSign"].ToString();
        stanmemo = mdata["StanMemo"].ToString();
        costmemo = mdata["FeesMemo"].ToString();
        costname = mdata["CostName"].ToString();
        feesduedate = mdata["FeesDueDate"].ToString();
        feesstatedate = AppGlobal.StrDateToDate(mdata["FeesStateDate"].ToString());
        feesenddate = AppGlobal.StrDateToDate(mdata["FeesEndDate"].ToString());
        RoomSign = mdata["RoomSign"].ToString();
        if (feesduedate != "")
        {
          yuefen = AppGlobal.StrToDate(feesduedate).ToString("yyyy年MM月");
        }
        ChargeAmount = AppGlobal.StrToDec(mdata["ChargeAmount"].ToString());
        LateFeeAmount = AppGlobal.StrToDec(mdata["LateFeeAmount"].ToString());
        // These running totals cover every detail row no matter how rows are merged, and they feed
        // the receipt total on the last page.
        sumamount = sumamount + ChargeAmount;                 //本次合计金额
        sumlatefee = sumlatefee + LateFeeAmount;              //本次合计滞纳金
        // TotalAmount includes the late fee, so each line's je amount is the charge plus the late
        // fee.
        TotalAmount = ChargeAmount + LateFeeAmount;           //本次总额 
        if (haveflag == "1")
        {
          //合并开始
          int nextI = i + 1;
          // On the last row the look-ahead wraps to row 0 only to read a row; the last row always
          // closes the open run.
          if (!(nextI < rowcount)) { nextI = 0; }
          DataRow ndata = dt.Rows[nextI];
          nextcostid = AppGlobal.StrToLong(ndata["CostID"].ToString());
          nextcustid = AppGlobal.StrToLong(ndata["CustID"].ToString());
          nextroomid = AppGlobal.StrToLong(ndata["RoomID"].ToString());
          nexthandid = AppGlobal.StrToLong(ndata["HandID"].ToString());
          nextincidentid = AppGlobal.StrToLong(ndata["IncidentID"].ToString());
          nextleaselongcontid = AppGlobal.StrToLong(ndata["LeaseContID"].ToString());
          nextprecontid = AppGlobal.StrToLong(ndata["ContID"].ToString());
          nextstanamount = AppGlobal.StrToDec(ndata["PerStanAmount"].ToString());
          nextmetersign = ndata["MeterSign"].ToString();
          nextstatedate = AppGlobal.StrDateToDate(ndata["FeesStateDate"].ToString());
          nextenddate = AppGlobal.StrDateToDate(ndata["FeesEndDate"].ToString());
          // A row joins the open run only when a next row exists and it matches this row on cost,
          // customer, room, hand, meter sign, incident, both contract ids and standard amount.
          // Otherwise the else branch adds this row to the run and closes it as one line.
          if (i + 1 < rowcount && nextcostid == lastcostid && nextcustid == lastcustid && nextroomid == lastroomid && nexthandid == lasthandid && nextmetersign == lastmetersign && nextincidentid == lastincidentid && nextleaselongcontid == lastleaselongcontid && nextprecontid == lastprecontid && nextstanamount == stanamount)
          {
            // Whether or not the next period starts the day after this one ends, the row is added
            // to the open run; the run's start date stays at its first row's start and its end
            // date moves to this row's end.
            if (AppGlobal.StrToDate(feesenddate).AddDays(1) == AppGlobal.StrToDate(nextstatedate))//这里可能会有循环计费周期
            {
              if (patchstatedate == "") { patchstatedate = feesstatedate; }
              patchenddate = feesenddate;
              runlatefee = runlatefee + LateFeeAmount;
              runamount = runamount + TotalAmount;
            }
            else
            {
              if (patchstatedate == "") { patchstatedate = feesstatedate; }
              patchenddate = feesenddate;
              if (runlatefee != 0) { runlatefee = runlatefee + LateFeeAmount; } else { runlatefee = LateFeeAmount; }
              if (runamount != 0) { runamount = runamount + TotalAmount; } else { runamount = TotalAmount; }
            }

          }
          else
          {
            // Closing a run: this row's amounts join the run, and one dtTemp line is written for
            // the whole run. For example, two matching rows for months 1 and 2 of year Y, charge
            // 100 each, late fee 5 on the second, give the text "…时间:Y/1-Y/2滞纳金:5" and je 205.
            if (patchstatedate == "") { patchstatedate = feesstatedate; }
            patchenddate = feesenddate;
            runlatefee = runlatefee + LateFeeAmount;
            runamount = runamount + TotalAmount;
            DataRow mrow = dtTemp.NewRow();
            string zymemo = "";
            zymemo = costname;
            // Rows with a meter sign show readings pulled from stanmemo instead of a date range;
            // the range text shows only year and month, so day parts of the period drop out.
            if (lastmetersign != "")
            {
              zymemo = zymemo + "起数:" + AppGlobal.GetStanMemoValue(stanmemo, "StartDegree");
              zymemo = zymemo + ";止数:" + AppGlobal.GetStanMemoValue(stanmemo, "EndDegree");
              zymemo = zymemo + ";用量:" + AppGlobal.GetStanMemoValue(stanmemo, "Dosage");
              zymemo = zymemo + ";单价:" + AppGlobal.GetStanMemoValue(stanmemo, "Price");
            }
            else
            {
              zymemo = zymemo + "时间:" + AppGlobal.StrToDate(patchstatedate).Year.ToString() + "/" + AppGlobal.StrToDate(patchstatedate).Month.ToString() + "-" + AppGlobal.StrToDate(patchenddate).Year.ToString() + "/" + AppGlobal.StrToDate(patchenddate).Month.ToString();
            }
            // The late-fee suffix is added only when the run's late fee does not print as "0".
            if (runlatefee.ToString() != "0") zymemo = zymemo + "滞纳金:" + runlatefee.ToString();

            mrow["zy"] = zymemo;
            mrow["je"] = runamount.ToString();
            dtTemp.Rows.Add(mrow);
            dtTemp.AcceptChanges();
            // Resetting the run here is what keeps the next line from carrying this run's dates
            // and amounts.
            patchstatedate = "";
            patchenddate = "";
            runlatefee = 0;
            runamount = 0;
          }
          //合并结束
          nextcostid = 0;
          nextcustid = 0;
          nextroomid = 0;
          nextstatedate = "";
          nextenddate = "";
        }
        else
        {
          // This branch writes one line per detail row with no merging, using only that row's
          // dates and amounts.
          patchstatedate = feesstatedate;
          patchenddate = feesenddate;
          runamount = TotalAmount;
          runlatefee = LateFeeAmount;
          DataRow mrow = dtTemp.NewRow();
          string zymemo = "";
          zymemo = costname;
          if (lastmetersign != "")
          {
            zymemo = zymemo + "起数:" + AppGlobal.GetStanMemoValue(stanmemo, "StartDegree");
            zymemo = zymemo + ";止数:" + AppGlobal.GetStanMemoValue(stanmemo, "EndDegree");
            zymemo = zymemo + ";用量:" + AppGlobal.GetStanMemoValue(stanmemo, "Dosage");
            zymemo = zymemo + ";单价:" + AppGlobal.GetStanMemoValue(stanmemo, "Price");
          }
          else
          {
            zymemo = zymemo + "时间:" + AppGlobal.StrToDate(patchstatedate).Year.ToString() + "/" + AppGlobal.StrToDate(patchstatedate).Month.ToString() + "-" + AppGlobal.StrToDate(patchenddate).Year.ToString() + "/" + AppGlobal.StrToDate(patchenddate).Month.ToString();
          }
          if (runlatefee.ToString() != "0") zymemo = zymemo + "滞纳金:" + runlatefee.ToString();

          mrow["zy"] = zymemo;
          mrow["je"] = runamount.ToString();
          dtTemp.Rows.Add(mrow);
          dtTemp.AcceptChanges();

        }
        i++;
      }
      dt.Dispose();

      //总收据页数
      int totalpages;
      // Ceiling division by four lines per page: 9 lines give 2 + 1 = 3 pages, the last holding
      // one line. With no lines totalpages is 0, so the page loop writes no receipt at all.
      if (dtTemp.Rows.Count % 4 == 0)
      {
        totalpages = dtTemp.Rows.Count / 4;
      }
      else
      {
        totalpages = dtTemp.Rows.Count / 4 + 1;
      }

      TotalAmount = 0;
      preamount = 0;
      // Each pass of this loop builds and inserts one receipt page; the master fields are repeated
      // on every page.
      for (int p = 0; p < totalpages; p++)
      {
        StringBuilder rowdata = new StringBuilder("");
        StringBuilder commanddata = new StringBuilder("");
        // k is the exclusive end index of this page's lines, clipped to the line count; page p
        // covers lines p*4 up to k.
        int k = (p + 1) * 4;
        if (k > dtTemp.Rows.Count) { k = dtTemp.Rows.Count; }

        rowdata.Append("<ROW>");
        rowdata.Append("<year>" + AppGlobal.StrToDate(BillsDate).Year + "</year>");
        rowdata.Append("<month>" + AppGlobal.StrToDate(BillsDate).Month + "</month>");
        rowdata.Append("<day>" + AppGlobal.StrToDate(BillsDate).Day + "</day>");
        rowdata.Append("<yqr>" + System.Security.SecurityElement.Escape(CustName) + "(" + System.Security.SecurityElement.Escape(RoomSign) + ")" + "</yqr>");
        if (totalpages == 1)
        {
          rowdata.Append("<pjh>" + BillsSign + "</pjh>");
        }
        else
        {
          // With more than one page, the bill number carries the page position, for example
          // "(2/3)".
          rowdata.Append("<pjh>" + BillsSign + "(" + (p + 1) + "/" + totalpages + ")" + "</pjh>");
        }

        // wIndex numbers the lines within the page from 1 to 4, and it becomes the suffix on every
        // tag of that line.
        int wIndex = 0;
        for (int j = p * 4; j < k; j++)
        {
          wIndex = wIndex + 1;
          HashKey1 = "zy" + wIndex.ToString();
          // Line text is escaped with SecurityElement.Escape because it is placed between tags;
          // the amount digits below are not escaped.
          rowdata.Append("<" + HashKey1 + ">" + System.Security.SecurityElement.Escape(dtTemp.Rows[j]["zy"].ToString()) + "</" + HashKey1 + ">");
          HashKey1 = "sw" + wIndex.ToString();
          // All eight cells of the line are first written as empty tags, so each cell has a tag
          // even when the amount has fewer digits; the digit tags are appended after them.
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
          HashKey1 = "w" + wIndex.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
          HashKey1 = "q" + wIndex.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
          HashKey1 = "b" + wIndex.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
          HashKey1 = "s" + wIndex.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
          HashKey1 = "y" + wIndex.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
          HashKey1 = "j" + wIndex.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
          HashKey1 = "f" + wIndex.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");

          // The amount string loses its decimal point and its digits go right to left into f, j,
          // y, s, b, q, w, sw. For example, "123.45" becomes "12345", giving f=5, j=4, y=3, s=2,
          // b=1. This relies on the amount text having exactly two decimals. Only as many digits
          // as NumberArr has cells are laid out.
          char[] carr = dtTemp.Rows[j]["je"] .ToString ().Replace (".","").ToCharArray();
          for (int q = carr.Length - 1; q >= 0 && carr.Length - 1 - q < NumberArr.Length; q--)
          {
            HashKey1 = NumberArr[carr.Length - 1 - q] + wIndex.ToString();
            rowdata.Append("<" + HashKey1 + ">" + carr[q].ToString() + "</" + HashKey1 + ">");
          }

      }
        // On a page that is not full, the unused line slots up to 4 still get empty text and digit
        // tags, so each page has the same set of tags for four lines.
        for (int q = wIndex + 1; q <= 4; q++)
        {
          HashKey1 = "zy" + q.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
          HashKey1 = "sw" + q.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
          HashKey1 = "w" + q.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
          HashKey1 = "q" + q.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
          HashKey1 = "b" + q.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
          HashKey1 = "s" + q.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
          HashKey1 = "y" + q.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
          HashKey1 = "j" + q.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
          HashKey1 = "f" + q.ToString();
          rowdata.Append("<" + HashKey1 + "></" + HashKey1 + ">");
        }

        //增加预收
        string HashKey = "";
        // The offset prepayment sum is queried inside the page loop, so the query runs once per
        // page. It adds up OffsetAmount over the rows for this ReceID with IsDelete = 0.
        HashKey = " and ReceID = " + ReceID1 + " and IsDelete = 0 ";
        TbHSPROffsetPreDetail Data11 = new TbHSPROffsetPreDetail();
        Data11.SQLEx = HashKey;
        DataTable dt11 = new TWBusinRule(LoginSQLConnStr).HSPR_OffsetPreDetail_Base_Filter(ref Data11);
        OffsetPrecAmount = 0;
        if (dt11.Rows.Count > 0)
        {
          for (int ii = 0; ii < dt11.Rows.Count; ii++)
          {
            OffsetPrecAmount = OffsetPrecAmount + AppGlobal.StrToDec(dt11.Rows[ii]["OffsetAmount"].ToString());
          }
        }
        dt11.Dispose();
        // Receipt total: charges plus late fees plus PerSurplus. For example, charges 200, late
        // fees 5 and PerSurplus 10 give 215.
        TotalAmount = sumamount + sumlatefee + PerSurplus;
        preamount = sumamount + sumlatefee;
       
        string chargemode = LoadChargeMode(ReceID1, LoginSQLConnStr);
        if (chargemode != "") { ChargeMode = chargemode; }
        //处理大写数字
        string strTotalAmount = TotalAmount.ToString().Replace(".", "");
        char[] tarr = strTotalAmount.ToCharArray();
        // The total and its digit cells appear only on a single page or on the last page of
        // several; earlier pages get empty total tags.
        if (totalpages == 1)
        {
          rowdata.Append("<dxss>" + TotalAmount.ToString() + "</dxss>");
          rowdata.Append("<xxf></xxf>");
          rowdata.Append("<xxj></xxj>");
          rowdata.Append("<xxy></xxy>");
          rowdata.Append("<xxs></xxs>");
          rowdata.Append("<xxb></xxb>");
          rowdata.Append("<xxq></xxq>");
          rowdata.Append("<xxw></xxw>");
          rowdata.Append("<xxsw></xxsw>");
          for (int q = tarr.Length - 1; q >= 0 && tarr.Length - 1 - q < xNumberArr.Length; q--)
          {
            rowdata.Append("<" + xNumberArr[tarr.Length - 1 - q] + ">" + tarr[q].ToString() + "</" + xNumberArr[tarr.Length - 1 - q] + ">");
          }
        }
        else
        {
          if (p + 1 == totalpages)
          {
            rowdata.Append("<dxss>" + TotalAmount.ToString() + "</dxss>");
            rowdata.Append("<xxf></xxf>");
            rowdata.Append("<xxj></xxj>");
            rowdata.Append("<xxy></xxy>");
            rowdata.Append("<xxs></xxs>");
            rowdata.Append("<xxb></xxb>");
            rowdata.Append("<xxq></xxq>");
            rowdata.Append("<xxw></xxw>");
            rowdata.Append("<xxsw></xxsw>");
            for (int q = tarr.Length - 1; q >= 0 && tarr.Length - 1 - q < xNumberArr.Length; q--)
            {
              rowdata.Append("<" + xNumberArr[tarr.Length - 1 - q] + ">" + tarr[q].ToString() + "</" + xNumberArr[tarr.Length - 1 - q] + ">");
            }
          }
          else
          {
            rowdata.Append("<dxss></dxss>");
            rowdata.Append("<xxf></xxf>");
            rowdata.Append("<xxj></xxj>");
            rowdata.Append("<xxy></xxy>");
            rowdata.Append("<xxs></xxs>");
            rowdata.Append("<xxb></xxb>");
            rowdata.Append("<xxq></xxq>");
            rowdata.Append("<xxw></xxw>");
            rowdata.Append("<xxsw></xxsw>");
          }
        }
        // The memo shows the offset prepayment, PerSurplus, SurplusAmount and the charge mode, and
        // "(作废)" is added when the master row has IsDelete = 1.
        reportdata1 = "本次冲抵金额:" + OffsetPrecAmount.ToString();
        reportdata1 = reportdata1 + ";本次结转:" + PerSurplus.ToString();
        reportdata1 = reportdata1 + ";本次结转余额:" + SurplusAmount.ToString();
        reportdata1 = reportdata1 + ";收款方式:" + ChargeMode;
        if (IsDelete == 1)
        {
          reportdata1 = reportdata1 + "(作废)";
        }
        rowdata.Append("<bz>" + reportdata1 + "</bz>");
        rowdata.Append("<skr>" + UserName1 + "</skr>");
        //写入收据
        rowdata.Append("</ROW>");

        // The image's row position is an expression over $RowNum$ rather than a fixed number, so
        // the same command text is stored with every page.
        commanddata.Append("<COMMAND>InsertCellImage ( 2 + $RowNum$ * 12),2,\"../images/Syrevel_LOGO2.jpg\",402</COMMAND>");

        // Each page becomes its own receipt record with RepID 0 and PrintTimes 1. The record's
        // UserCode is the logged-in user, not the UserCode read from the master row.
        TbReportReceipt Data12 = new TbReportReceipt();
        Data12.CommID = CommID;
        Data12.RepID = 0;
        Data12.PrintDate = BillsDate;
        Data12.CustID = AppGlobal.StrToLong(CustID);
        Data12.RoomID = AppGlobal.StrToLong(RoomID);
        Data12.PrintTimes = 1;
        Data12.UserCode = LoginUserCode;
        Data12.BillsSign = BillsSign;
        Data12.IsEmpty = -2;
        Data12.Rowdata = rowdata.ToString();
        Data12.CommandData = commanddata.ToString();
        new TWBusinRule(LoginSQLConnStr).Report_Receipt_Base_Insert(ref Data12);
      }
    }
    //增加通用专用收据2018-08-31
    public void CreFeesConSignReceiptPrintAAll_Three(long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
    {
      // Builds the five-lines-per-page receipt for ReceID. Master fields and totals are gathered
      // here, CombRows turns the detail rows into dtTemp lines, and GetPageRow writes each page's
      // row and command text, which is then stored with HSPR_FeesConSign_UpdateReport. The header,
      // totals and footer are passed to GetPageRow as template strings with $Name$ placeholders.
      string HashKey1 = "";
      string ReceMemo = "";
      string BillsSign = "";
      string CustID = "";
      string RoomID = "";
      string ChargeMode = "";
      string UserCode = "";
      string UserName1 = "";
      string BillsDate = "";
      string PrintTimes = "";
      string CustName = "";
      string RoomSign = "";

      string RepHead = "";
      string bankname = "";
      string bankaccount = "";
      string RenderCustName = "";
      decimal sumamount = 0;
      decimal lastamount = 0;
      decimal sumlatefee = 0;
      decimal totalamount = 0;
      decimal PrecAmount = 0;
      decimal SurplusAmount = 0;
      decimal PerSurplus = 0;
      decimal preamount = 0;
      decimal lastprecamount = 0;
      decimal receiptamount = 0;
      decimal paidamount = 0;
      decimal thisprecamount = 0;

      // commname comes from the community lookup, not from the CommName parameter, and it goes
      // into the report name below.
      string commname = AppGlobal.GetCommName(AppGlobal.StrToInt(LoginCommID), LoginSQLConnStr);
      string corpname = CorpName;
      string reportdata1 = "";
      long ReceID1 = ReceID;
      int CommID = AppGlobal.StrToInt(LoginCommID);
      long UseRepID = 0;
      int IsDelete = 0;

      TbHSPRFeesConSign Data = new TbHSPRFeesConSign();
      Data.ReceID = ReceID1;
      DataTable dtMst = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_Base_Filter(ref Data);
      if (dtMst.Rows.Count > 0)
      {
        DataRow mrow = dtMst.Rows[0];
        ReceMemo = mrow["ReceMemo"].ToString();
        BillsSign = mrow["BillsSign"].ToString();
        CustID = mrow["CustID"].ToString();
        RoomID = mrow["RoomID"].ToString();
        ChargeMode = mrow["ChargeMode"].ToString();
        UserCode = mrow["UserCode"].ToString();
        UserName1 = mrow["UserName"].ToString(); ;
        BillsDate = mrow["BillsDate"].ToString();
        PrintTimes = mrow["PrintTimes"].ToString();
        CustName = mrow["CustName"].ToString();
        RoomSign = mrow["RoomSign"].ToString();
        HashKey1 = "";
        PerSurplus = AppGlobal.StrToDec(mrow["PerSurplus"].ToString());
        RenderCustName = "";
        // The payer name on the receipt defaults to the customer name.
        if (RenderCustName == "") { RenderCustName = CustName; } //如果输入未空，则默认交款人为客户名称
        SurplusAmount = AppGlobal.StrToDec(mrow["SurplusAmount"].ToString());
        UseRepID = AppGlobal.StrToLong(mrow["UseRepID"].ToString());
        PrecAmount = AppGlobal.StrToDec(mrow["PrecAmount"].ToString());
        IsDelete = AppGlobal.StrToInt(mrow["IsDelete"].ToString());
        bankname = "";
        bankaccount = "";
        RepHead = "";
        reportdata1 = AppGlobal.StrToDate(mrow["BillsDate"].ToString()).ToString("yyyy-MM-dd hh:mm:ss");
      }
      if (UserCode == "") { UserCode = LoginUserCode; }

      dtMst.Dispose();
      // dtTemp gets its columns from CreDataTableTemp and is then filled through CombRows.
      DataTable dtTemp = CreDataTableTemp();

      string SQLEx = " and CommID = " + CommID + " and ReceID = " + ReceID1 + "   ";
      TbHSPRFeesConSignDetail Data1 = new TbHSPRFeesConSignDetail();
      Data1.SQLEx = SQLEx;
      DataTable dt = new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSignDetail_Base_Filter(ref Data1);
      StringBuilder HashKey3 = new StringBuilder("");
      StringBuilder HashKey4 = new StringBuilder("");
      // dtTemp and the four totals are passed by ref, so the values they hold after this call are
      // the ones the page loop uses; the two key strings passed here are empty.
      CombRows(dt, "1", LoginCommID, HashKey3.ToString(), HashKey4.ToString(), ref dtTemp, ref sumamount, ref sumlatefee, ref totalamount, ref preamount, LoginSQLConnStr);
   dt.Dispose();

      string reportname = "";
      reportname = corpname + commname + "专用收据";

      //开始加载
      lastprecamount = LoadPreAmount(CommID, ReceID1, LoginSQLConnStr);
      string chargemode = LoadChargeMode(ReceID1, LoginSQLConnStr);
      if (chargemode != "") { ChargeMode = chargemode; }
      //打印次数大于1需要判断打印作废
      int iPrintTimes = AppGlobal.StrToInt(PrintTimes);

      string PrintHisStr = "";
      int renderindex = 1;
      // The print history string is fetched only for receipts printed more than once; on a first
      // print it stays empty.
      if (iPrintTimes > 1)
      {
         PrintHisStr = GetPrintHis(ReceID1, CommID, BillsSign, iPrintTimes, renderindex, LoginSQLConnStr);
      }
      int totalpages;
      int pagerows = 5;
      // Ceiling division by pagerows: 11 lines give 2 + 1 = 3 pages, and no lines give 0 pages, so
      // nothing is stored.
      if (dtTemp.Rows.Count % pagerows == 0)
      {
        totalpages = dtTemp.Rows.Count / pagerows;
      }
      else
      {
        totalpages = dtTemp.Rows.Count / pagerows + 1;
      }
      //控件
      StringBuilder setMHX = new StringBuilder("");
      // Header template. The $Name$ tokens are plain text here and are passed to GetPageRow as one
      // string; the bill number carries $Page$/$Multiples$ only when there is more than one page.
      setMHX.Append("<head>$RepHead$</head>");
      setMHX.Append("<yqr>$CustName$</yqr>");
      setMHX.Append("<skrq>$F_BillsDate$</skrq>");
      if (totalpages == 1)
      {
        setMHX.Append("<pjh>No.$BillsSign$</pjh>");
      }
      else
      {
        setMHX.Append("<pjh>No.$BillsSign$($Page$/$Multiples$)</pjh>");
      }
      // The two arrays are parallel: element n of setDataPopup pairs with element n of
      // setDataFrame, and both hold ten entries, so an edit to one must be made at the same index
      // in the other.
      string[] setDataPopup = new string[] { "dybh", "fymc", "fyqj", "qd", "zd", "yl", "dj", "znj", "je", "bz" };
      string[] setDataFrame = new string[] { "RoomSign", "CostName", "YearMonth", "BeginNum", "EndNum", "Amount", "Stand", "LateFeeAmount", "TotalAmount", "Memo" };
      StringBuilder setMHY = new StringBuilder("");
      //应缴费用
      setMHY.Append("<dxys>$SumDueAmount$</dxys>");
      setMHY.Append("<xxys>$SumDueAmount$</xxys>");
      //实收费用
      setMHY.Append("<dxss>$PaidAmount$</dxss>");
      setMHY.Append("<xxss>$PaidAmount$</xxss>");

      setMHY.Append("<scyjye>$LastSumPrecAmount$</scyjye>");
      setMHY.Append("<bccd>$OffsetPrecAmount$</bccd>");
      setMHY.Append("<bcyjye>$ThisSumPrecAmount$</bcyjye>");
      setMHY.Append("<scjzye>$LastPerSurplus$</scjzye>");
      setMHY.Append("<bcjz>$ThisPerSurplus$</bcjz>");
      setMHY.Append("<bcjzye>$SurplusAmount$</bcjzye>");
      setMHY.Append("<skfs>$ChargeMode$</skfs>");
      setMHY.Append("<fkyh>$BankName$</fkyh>");
      setMHY.Append("<zh>$BankAccount$</zh>");
      
      StringBuilder setMHZ = new StringBuilder("");
      // Footer template with the receipt memo, the collector, the collection time and the payer
      // name.
      setMHZ.Append("<zbz>$ReceMemo$</zbz>");
      setMHZ.Append("<skr>$UserName$</skr>");
      setMHZ.Append("<sksj>收款时间:$BillsDate$</sksj>");
      setMHZ.Append("<jkr2>$RenderCustName$</jkr2>");

      for (int rep = 0; rep < totalpages; rep++)
      {
        StringBuilder Rowdata = new StringBuilder("");
        StringBuilder CommandData = new StringBuilder("");
        // These sums come from totals that do not change inside the loop, so every page gets the
        // same figures. For example, SurplusAmount 30 and PerSurplus 10 give lastamount 20;
        // PrecAmount 500 and lastprecamount 300 give thisprecamount 200.
        receiptamount = sumamount + totalamount + PerSurplus;
        paidamount = sumamount + totalamount;
        thisprecamount = PrecAmount - lastprecamount;
        lastamount = SurplusAmount - PerSurplus;

        // Rowdata and CommandData are passed by ref and hold this page's text after the call, so
        // the commands below are appended after whatever GetPageRow wrote.
        GetPageRow(dtTemp, totalpages, rep, pagerows, ref Rowdata, ref CommandData, reportname, commname, CustName, RoomSign, BillsDate, BillsSign, paidamount, receiptamount, preamount, PrecAmount, lastprecamount, thisprecamount, lastamount, PerSurplus, SurplusAmount, ChargeMode, bankname, bankaccount, ReceMemo, UserName1, RenderCustName, RepHead, HashKey1, PrintHisStr, iPrintTimes, IsDelete, CommID, setMHX.ToString(), setMHY.ToString(), setMHZ.ToString(), setDataPopup, setDataFrame, true);
       if (iPrintTimes==1)
        {
          // On a first print, one row per 23-row page block has its height set to 0: row 22 for
          // page 0 and row 45 for page 1.
          int fyh = 22 + rep * 23;
          CommandData.Append("<COMMAND> SetRowHeight " + fyh + ",0</COMMAND>");
        }
       if (totalpages > 1)
        {
          // Every page except the last hides rows 15 and 16 of its block.
          if (rep + 1 < totalpages)
          {
            CommandData.Append("<COMMAND>SetRowHeight (15+(23* $RowNum$)),0</COMMAND>");
            CommandData.Append("<COMMAND>SetRowHeight (16+(23* $RowNum$)),0</COMMAND>");
          }
        }
        // Called once per page, each time with the same ReceID1 and that page's row and command
        // text.
        new TWBusinRule(LoginSQLConnStr).HSPR_FeesConSign_UpdateReport(ReceID1, Rowdata.ToString(), CommandData.ToString());
    
      }
    }
	}
}
