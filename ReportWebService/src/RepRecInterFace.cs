/*
 * Declares the contract a report class must implement: a flat set of void methods, grouped into
 * regions, each receiving a connection string and some identifiers plus either a receipt ID or a
 * set of customer, room, date and fee filters. None of them returns a value, so whatever a call
 * produces has to leave through something other than its return value. The regions differ mainly
 * in parameter layout: string receipt IDs with login codes, long receipt IDs with display names,
 * long filter lists for cashier printing, and a shorter filter list for arrears. Methods with
 * identical layouts are told apart only by name, so choosing a report means choosing a method.
 */
using System.Web;

namespace ReportWebService
{
    /// <summary>
    /// Every member is declared without a body, so each implementing class must supply all of them.
    /// Adding a member, or changing any parameter's type, count or order, breaks every implementer
    /// and every caller at once. Because almost every parameter is a string, reordering two string
    /// parameters still compiles everywhere and quietly routes values into the wrong slots, which
    /// makes the declared order the real contract.
    /// </summary>
    public interface RepRecInterFace
    {
        #region 全体收据打印
        /// <summary>
        /// Opens the receipt-print group. Its members all take the same eight strings in this
        /// order: connection string, region code, login community ID, login user code, receipt ID,
        /// strRepType, strIsComb and strReceiptType. No parameter has any other type, so the
        /// compiler cannot flag swapped arguments. For example, passing strRepType in the strReceID
        /// slot compiles and only misbehaves at run time.
        /// </summary>
        void CreReceiptPrintA(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType,string strIsComb,string strReceiptType);
        /// <summary>
        /// Has exactly CreReceiptPrintA's signature, as do its neighbours down to the end of the
        /// region. Nothing in the argument list tells them apart, so the method name alone selects
        /// which member runs. A caller switching to another of these layouts changes only the name
        /// it calls.
        /// </summary>
        void CreReceiptPrintA4h(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintA5h(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// A4h through A7h, and later B5h, B8h, CDWX6h and CDWX10h, differ from a neighbour only in
        /// the digit before h in the name. That digit cannot be passed as data, so supporting
        /// another value means declaring another member and implementing it in every implementing
        /// class.
        /// </summary>
        void CreReceiptPrintA6h(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintA7h(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintA1(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintA2(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// Throughout this group the receipt ID travels as a string. The long-ReceID regions
        /// further down take it as a long in first position instead. Code bridging the two must
        /// convert, for example "1024" to 1024L. long.Parse throws FormatException for an empty or
        /// non-numeric string, so that conversion is where a bad ID surfaces, not this declaration.
        /// </summary>
        void CreReceiptPrint_RI(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_RI2(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintA3(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintA3_CNMzfp(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintA3_yjsc(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// A member named CreFeesConSignReceiptPrint_FHY also exists. Its layout is a long ReceID
        /// plus six strings, including CommName, CorpName and UserName. Each of the two takes
        /// arguments the other does not, so one cannot forward to the other without converting the
        /// receipt ID and obtaining the display names.
        /// </summary>
        void CreReceiptPrintA3_FHY(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// This B series (B1, B2, B3, then B4hTD, B5h, B5hTD and B8h below) keeps the eight-string
        /// layout. The pre-print region's B series takes six strings instead, with LoginUserName
        /// and without strRepType, strIsComb or strReceiptType. A B1 print call and a B1 pre-print
        /// call therefore cannot share an argument list.
        /// </summary>
        void CreReceiptPrintB1(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType,string strIsComb,string strReceiptType);
        void CreReceiptPrintB2(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintB3(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// CreReceiptPrintC through C5 stay in the eight-string layout. The same letter appears as
        /// CreReceiptPrintCAll and CreFeesConSignReceiptPrintCAll, both taking a long ReceID first,
        /// and as CreReceiptPrePrintC in six strings. That makes three distinct layouts for one
        /// letter.
        /// </summary>
        void CreReceiptPrintC(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintC1(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintC2(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintC3(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintC4(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID,string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintC5(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// The letter D also appears as CreReceiptPrePrintD (six strings), CreReceiptPrintDAll and
        /// CreFeesConSignReceiptPrintDAll (long ReceID first). Of those two long-ReceID members,
        /// only CreReceiptPrintDAll adds strReceiptType at the end. A caller moving between them
        /// must add or drop that trailing argument.
        /// </summary>
        void CreReceiptPrintD(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// Receipt, ProsecutionBill and Invoice form a trio that recurs in three more forms. The
        /// first is CreReceiptPre...ALL in six strings. The second is CreReceiptPrint...ALL, with a
        /// long ReceID and strReceiptType. The third is the FeesConSign set, with a long ReceID and
        /// no strReceiptType; its invoice member is spelled CreFeesConSigntPrintInvoiceALL. Of the
        /// four forms, only this one takes strRepType and strIsComb.
        /// </summary>
        void CreReceiptPrintReceipt(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintProsecutionBill(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintInvoice(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// LSWY recurs in four layouts: this eight-string print, six-string
        /// CreReceiptPrePrint_LSWY, six-string CreReceiptRefundPrePrint_LSWY, and
        /// CreFeesConSignReceiptPrintAll_LSWY with a long ReceID. The two six-string members have
        /// identical signatures, so wiring one where the other was meant compiles without
        /// complaint.
        /// </summary>
        void CreReceiptPrint_LSWY(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// JWL, JWL2 and JWL3 share this layout. The only pre-print member with the JWL suffix,
        /// CreReceiptPrePrint_JWL, is declared in the Refund region and uses the six-string
        /// pre-print layout.
        /// </summary>
        void CreReceiptPrintJWL(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintJWL2(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintJWL3(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// XC recurs as CreReceiptPrePrint_XC and CreReceiptRefundPrePrint_XC. Those two have
        /// identical six-string signatures, so a Refund call and a plain pre-print call differ only
        /// in the method name used.
        /// </summary>
        void CreReceiptPrint_XC(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_CXFP(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_CXSJ(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// The only other LHTC member, CreFeesConSignReceiptPrint_LHTC, takes a long ReceID
        /// together with CommName, CorpName and UserName. It has no region code, strRepType,
        /// strIsComb or strReceiptType, so its callers supply a different set of values from
        /// callers of this member.
        /// </summary>
        void CreReceiptPrint_LHTC(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_RXSJ(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// RXFP appears in three layouts: eight strings here, six strings in
        /// CreReceiptPrePrint_RXFP, and a long ReceID with display names in
        /// CreFeesConSignReceiptPrint_RXFP. RXZXFP below is a separate name with this same
        /// eight-string layout.
        /// </summary>
        void CreReceiptPrint_RXFP(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_RXZXFP(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_HNYH(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// Wes appears in this layout, as six-string CreReceiptPrePrint_Wes, and as the cashier
        /// member CrePaymentRepName_Room_Wes. That cashier member takes customer, room and fee
        /// filters and no receipt ID at all. None of the three can stand in for another.
        /// </summary>
        void CreReceiptPrint_Wes(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_F(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_LZJD(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_CDJYJWY(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_ZTRC(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_ZTBD(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_HLWY(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// CDHJ and CDTH each appear here in eight strings, and twice more in six strings, as
        /// CreReceiptPrePrint_ and CreReceiptRefundPrePrint_ members. Each such pair has identical
        /// signatures, so only the chosen name separates the Refund variant from the plain one.
        /// </summary>
        void CreReceiptPrint_CDHJ(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_CDTH(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_HAWY(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// SWFP3h and SWFP4h keep this layout. The pre-print region has a plain
        /// CreReceiptPrePrint_SWFP in six strings. It also holds two more eight-string members,
        /// CreReceiptPrint_SWFP4h1329CD and its qy variant.
        /// </summary>
        void CreReceiptPrint_SWFP3h(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_SWFP4h(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// CQFXL and LBYX each have a six-string pre-print counterpart, CreReceiptPrePrint_CQFXL
        /// and CreReceiptPrePrint_LBYX. Neither appears in the FeesConSign region.
        /// </summary>
        void CreReceiptPrint_CQFXL(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_LBYX(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// CDWX10h and CDWX6h also exist in pre-print with the same suffixes. The FeesConSign
        /// region has a single CreFeesConSignReceiptPrint_CDWX with no suffix and a long ReceID, so
        /// one member there sits beside two here.
        /// </summary>
        void CreReceiptPrint_CDWX10h(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_CDWX6h(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// CreFeesConSignReceiptPrint_SHJY is the only other member with this suffix and uses the
        /// long-ReceID layout. There is no pre-print SHJY member.
        /// </summary>
        void CreReceiptPrint_SHJY(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_WCBS(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_JHWY(string LoginSQLConnStr, string LoginCorpRegionCode,
       string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_CDDSWY(string LoginSQLConnStr, string LoginCorpRegionCode,
      string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        /// <summary>
        /// Print has CDSSJX, CDSSJXFP and CDSSJXYJ. Pre-print declares only
        /// CreReceiptPrePrint_CDSSJX and CreReceiptPrePrint_CDSSJXFP, so there is no
        /// CreReceiptPrePrint_CDSSJXYJ for a caller to pair with the YJ print member.
        /// </summary>
        void CreReceiptPrint_CDSSJX(string LoginSQLConnStr, string LoginCorpRegionCode,
     string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintB4hTD(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintB5h(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintB5hTD(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrintB8h(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_CDSSJXFP(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_SDJK(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_CDSSJXYJ(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);

        #endregion

        #region 全体收据提前打印 

        /// <summary>
        /// Pre-print members take six strings: connection string, region code, community ID, then
        /// LoginUserName before LoginUserCode, then strReceID. They have no strRepType, strIsComb
        /// or strReceiptType. The name-then-code order is the reverse of CreRefundReceiptPrintA and
        /// B. Both are strings, so code adapted from one group to the other must reorder these two
        /// arguments, or the swap compiles unnoticed.
        /// </summary>
        void CreReceiptPrePrintA(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        /// <summary>
        /// The _Indep suffix leaves the layout unchanged; this takes exactly CreReceiptPrePrintA's
        /// six strings.
        /// </summary>
        void CreReceiptPrePrintA_Indep(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrintB(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        /// <summary>
        /// These two sit inside the pre-print region but take the print group's eight-string
        /// layout, with LoginUserCode and no LoginUserName. A caller looping over pre-print members
        /// with one six-string argument list cannot include them.
        /// </summary>
        void CreReceiptPrint_SWFP4h1329CD(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrint_SWFP4h1329CDqy(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserCode, string strReceID, string strRepType, string strIsComb, string strReceiptType);
        void CreReceiptPrePrintB1(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrintB2(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrintB3(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrintB4(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrintB5(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrintC(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        /// <summary>
        /// CreReceiptPreReceiptALL and the next two keep the six-string pre-print layout. Here the
        /// ALL suffix does not bring the long-ReceID layout used by the ...ALL members in the later
        /// regions.
        /// </summary>
        void CreReceiptPreReceiptALL(string LoginSQLConnStr, string LoginCorpRegionCode, string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPreProsecutionBillALL(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPreInvoiceALL(string LoginSQLConnStr, string LoginCorpRegionCode,
         string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrint_LSWY(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrint_XC(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        /// <summary>
        /// RXFP's pre-print form is six strings. As with the other pre-print members, the receipt
        /// ID stays a string and no receipt type is passed.
        /// </summary>
        void CreReceiptPrePrint_RXFP(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrintD(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrint_CDHJ(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrint_CDTH(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrint_Wes(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrint_SWFP(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrint_CQFXL(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrint_LBYX(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrint_CDWX10h(string LoginSQLConnStr, string LoginCorpRegionCode,
       string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrint_CDWX6h(string LoginSQLConnStr, string LoginCorpRegionCode,
     string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrint_TD4h(string LoginSQLConnStr, string LoginCorpRegionCode,
   string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrint_TD5h(string LoginSQLConnStr, string LoginCorpRegionCode,
       string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrint_CDSSJX(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptPrePrint_CDSSJXFP(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        /// <summary>
        /// Last pre-print member. Like every member from CreReceiptPrePrintA onward except the two
        /// SWFP4h1329 members, it takes six strings ending in strReceiptID order: name, code,
        /// receipt ID.
        /// </summary>
        void CreReceiptPrePrint_NpwySj(string LoginSQLConnStr, string LoginCorpRegionCode,
        string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        #endregion 

        #region 全体押金打印
        /// <summary>
        /// The first two Refund members take eight strings, but in their own layout. LoginUserCode
        /// and LoginUserName sit in positions four and five, and strRepType and strReceiptType
        /// follow strReceID with no strIsComb. Position five holds strReceID in CreReceiptPrintA
        /// but LoginUserName here, so an argument list copied from the print group shifts every
        /// value from that point on.
        /// </summary>
        void CreRefundReceiptPrintA(string LoginSQLConnStr, string LoginCorpRegionCode,
      string LoginCommID, string LoginUserCode, string LoginUserName,string strReceID,string strRepType,string strReceiptType);
        /// <summary>
        /// Same layout as CreRefundReceiptPrintA; only the method name differs.
        /// </summary>
        void CreRefundReceiptPrintB(string LoginSQLConnStr, string LoginCorpRegionCode,
     string LoginCommID, string LoginUserCode, string LoginUserName, string strReceID, string strRepType,string strReceiptType);

        /// <summary>
        /// The layout switches to the pre-print six strings, so LoginUserName now comes before
        /// LoginUserCode, the reverse of the two members just above. Every remaining member of this
        /// region uses the six-string layout.
        /// </summary>
        void CreReceiptRefundPrePrintA(string LoginSQLConnStr, string LoginCorpRegionCode,
     string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptRefundPrePrintB(string LoginSQLConnStr, string LoginCorpRegionCode,
     string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptRefundPrePrintB1(string LoginSQLConnStr, string LoginCorpRegionCode,
    string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptRefundPrePrintB2(string LoginSQLConnStr, string LoginCorpRegionCode,
   string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptRefundPrePrintC(string LoginSQLConnStr, string LoginCorpRegionCode,
     string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptRefundPrePrint_LSWY(string LoginSQLConnStr, string LoginCorpRegionCode,
     string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptRefundPrePrint_XC(string LoginSQLConnStr, string LoginCorpRegionCode,
   string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        /// <summary>
        /// Declared among the Refund members but named without Refund. Its signature matches its
        /// neighbours, so only the name separates it from them.
        /// </summary>
        void CreReceiptPrePrint_JWL(string LoginSQLConnStr, string LoginCorpRegionCode,
   string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptRefundPrePrint_CDHJ(string LoginSQLConnStr, string LoginCorpRegionCode,
   string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);
        void CreReceiptRefundPrePrint_CDTH(string LoginSQLConnStr, string LoginCorpRegionCode,
     string LoginCommID, string LoginUserName, string LoginUserCode, string strReceID);

        #endregion

        #region 按全体押金收据样式打印（所有收据打印）
        /// <summary>
        /// Takes the receipt ID as a long in first position, followed by connection string,
        /// community ID and user code. There is no region code. Display names (CommName, CorpName,
        /// UserName) are passed in directly instead of a user name looked up from login values.
        /// </summary>
        void CreRefundReceiptPrintAAll(long ReceID, string LoginSQLConnStr,
            string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        /// <summary>
        /// Same seven parameters as CreRefundReceiptPrintAAll.
        /// </summary>
        void CreRefundReceiptPrintBAll(long ReceID, string LoginSQLConnStr,
         string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        #endregion

        #region 按全体收据样式打印（所有收据打印）
        /// <summary>
        /// Has the same leading seven parameters as the Refund pair above, plus strReceiptType at
        /// the end, so the two regions cannot share one delegate type. For example, Action&lt;long,
        /// string, string, string, string, string, string&gt; fits CreRefundReceiptPrintAAll but
        /// not this member, which needs an eighth string type argument.
        /// </summary>
        void CreReceiptPrintAAll(long ReceID, string LoginSQLConnStr,
          string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName, string strReceiptType);
        void CreReceiptPrintBAll(long ReceID, string LoginSQLConnStr,
           string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName, string strReceiptType);
        void CreReceiptPrintCAll(long ReceID, string LoginSQLConnStr,
        string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName, string strReceiptType);
        void CreReceiptPrintDAll(long ReceID, string LoginSQLConnStr,
        string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName, string strReceiptType);
        /// <summary>
        /// Every member of this region, including this Receipt, ProsecutionBill and Invoice trio,
        /// ends with strReceiptType after the three display names.
        /// </summary>
        void CreReceiptPrintReceiptALL(long ReceID, string LoginSQLConnStr,
        string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName, string strReceiptType);
        void CreReceiptPrintProsecutionBillALL(long ReceID, string LoginSQLConnStr,
        string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName, string strReceiptType);
        void CreReceiptPrintInvoiceALL(long ReceID, string LoginSQLConnStr,
         string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName, string strReceiptType);
        #endregion

        #region 按合同全体收据样式提前打印@
        /// <summary>
        /// Every member of this region takes a long ReceID and six strings, with no strReceiptType.
        /// That matches CreRefundReceiptPrintAAll exactly, not CreReceiptPrintAAll. A delegate type
        /// built for the Refund pair therefore also fits each member here.
        /// </summary>
        void CreFeesConSignReceiptPrintAAll(long ReceID, string LoginSQLConnStr,
            string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrintHJ(long ReceID, string LoginSQLConnStr,
            string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrintAAll4h(long ReceID, string LoginSQLConnStr,
            string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrintBAll(long ReceID, string LoginSQLConnStr,
      string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrintB2All(long ReceID, string LoginSQLConnStr,
     string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrintCAll(long ReceID, string LoginSQLConnStr,
         string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrintDAll(long ReceID, string LoginSQLConnStr,
        string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);

        /// <summary>
        /// This FeesConSign trio mirrors CreReceiptPrintReceiptALL, ProsecutionBillALL and
        /// InvoiceALL but has no trailing strReceiptType. A caller moving between the two sets must
        /// drop or add that argument.
        /// </summary>
        void CreFeesConSignPrintReceiptALL(long ReceID, string LoginSQLConnStr,
       string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignPrintProsecutionBillALL(long ReceID, string LoginSQLConnStr,
        string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        /// <summary>
        /// The name is spelled CreFeesConSigntPrintInvoiceALL. An implementing class must declare
        /// exactly that spelling, and a call written as CreFeesConSignPrintInvoiceALL will not
        /// compile against this interface.
        /// </summary>
        void CreFeesConSigntPrintInvoiceALL(long ReceID, string LoginSQLConnStr,
          string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        /// <summary>
        /// The LSWY member of this region puts All before the suffix, while the trio above ends in
        /// upper-case ALL. C# names are case-sensitive, so each must be written exactly as
        /// declared.
        /// </summary>
        void CreFeesConSignReceiptPrintAll_LSWY(long ReceID, string LoginSQLConnStr,
          string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);

        /// <summary>
        /// _Two and _Three take CreFeesConSignReceiptPrintAAll's layout unchanged. As elsewhere in
        /// the region, picking among them is purely a choice of method name.
        /// </summary>
        void CreFeesConSignReceiptPrintAAll_Two(long ReceID, string LoginSQLConnStr,
        string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrintAAll_Three(long ReceID, string LoginSQLConnStr,
        string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrintA_SDDSZN(long ReceID, string LoginSQLConnStr,
        string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrintA_SDDSWY(long ReceID, string LoginSQLConnStr,
      string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);




        void CreFeesConSignReceiptPrint_LHTC(long ReceID, string LoginSQLConnStr,
         string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrint_RXFP(long ReceID, string LoginSQLConnStr,
         string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrint_LZJD(long ReceID, string LoginSQLConnStr,
         string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        /// <summary>
        /// JAL5H and JAL6H end in an upper-case H, while CreFeesConSignReceiptPrintAAll4h and
        /// CreFeesConSignReceiptPrint5h use a lower-case h. Identifiers are case-sensitive, so
        /// callers and implementers must match each spelling exactly.
        /// </summary>
        void CreFeesConSignReceiptPrint_JAL5H(long ReceID, string LoginSQLConnStr,
         string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrint_JAL6H(long ReceID, string LoginSQLConnStr,
        string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        /// <summary>
        /// SWFP4h here uses the long-ReceID layout. The CreReceiptPrint_SWFP4h members take eight
        /// strings, so moving between them means converting the receipt ID and supplying display
        /// names in place of region code, strRepType, strIsComb and strReceiptType.
        /// </summary>
        void CreFeesConSignReceiptPrint_SWFP4h(long ReceID, string LoginSQLConnStr,
        string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrint_SHJY(long ReceID, string LoginSQLConnStr,
       string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrint_CDDSWY(long ReceID, string LoginSQLConnStr,
     string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrint_CDWX(long ReceID, string LoginSQLConnStr,
     string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrint_CNMZ(long ReceID, string LoginSQLConnStr,
     string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrint_FHY(long ReceID, string LoginSQLConnStr,
     string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);
        void CreFeesConSignReceiptPrint5h(long ReceID, string LoginSQLConnStr,
        string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName);

       
        #endregion

        #region 收银系统打印--------------------------------

        /// <summary>
        /// Cashier members take no receipt ID. Instead they receive customer and room IDs,
        /// community and corp IDs, two dates as strings, PrintContent, IsProperty, one strCostIDs
        /// string, display names, UserCode, strInscribeName, two ints, a long UseRepID, strIsComb,
        /// strCompSymbol and a decimal amount; this one also takes RoomState. Dates arrive as plain
        /// text, so their format rests on agreement between caller and implementer. deAmount is a
        /// decimal, so 0.10 plus 0.20 totals exactly 0.30.
        /// </summary>
        void CrePaymentRepName_Room(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID, 
            string FeesStateDate, string FeesEndDate, string PrintContent,
            string IsProperty, string strCostIDs, string CorpName,
            string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount,string RoomState);
        /// <summary>
        /// This customer-named member drops strRoomID and inserts strImage after UserCode, so it
        /// has 21 parameters, the same count as the room member above, and every type lines up.
        /// Passed positionally, the room member's arguments would compile here with each value
        /// shifted: strRoomID lands in strCommID, strCommID in strCorpID, and UserCode in strImage.
        /// From strInscribeName on, positions coincide again.
        /// </summary>
        void CrePaymentRepName_CustName(string LoginSQLConnStr, string strCustID,
            string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate,
            string PrintContent, string IsProperty, string strCostIDs,
            string CorpName, string CommName, string UserCode, string strImage, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount,string RoomState);


        /// <summary>
        /// RoomXH, RoomXHCK and RoomYH repeat CrePaymentRepName_Room's 21-parameter layout,
        /// trailing RoomState included. Apart from Room and CustName, they are the only cashier
        /// members that end with RoomState.
        /// </summary>
        void CrePaymentRepName_RoomXH(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID,
            string FeesStateDate, string FeesEndDate, string PrintContent,
            string IsProperty, string strCostIDs, string CorpName,
            string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount, string RoomState);
        void CrePaymentRepName_RoomXHCK(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID,
            string FeesStateDate, string FeesEndDate, string PrintContent,
            string IsProperty, string strCostIDs, string CorpName,
            string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount, string RoomState);
        void CrePaymentRepName_RoomYH(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID,
            string FeesStateDate, string FeesEndDate, string PrintContent,
            string IsProperty, string strCostIDs, string CorpName,
            string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount, string RoomState);
        /// <summary>
        /// Despite Room in its name, this takes no strRoomID. Its parameter list is identical to
        /// CrePaymentRepName_CustName_133617 below: the strImage layout with 20 parameters and no
        /// RoomState.
        /// </summary>
        void CrePaymentRepName_Room_133617(string LoginSQLConnStr, string strCustID,
            string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate,
            string PrintContent, string IsProperty, string strCostIDs,
            string CorpName, string CommName, string UserCode, string strImage, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID,string strIsComb, string strCompSymbol, decimal deAmount);
        void CrePaymentRepName_CustName_133617(string LoginSQLConnStr, string strCustID,
            string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate,
            string PrintContent, string IsProperty, string strCostIDs,
            string CorpName, string CommName, string UserCode, string strImage, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID,string strIsComb, string strCompSymbol, decimal deAmount);
        /// <summary>
        /// Many later room- and customer-named members use this 20-parameter form, which is the
        /// Room layout without the trailing RoomState. A 21-argument list built for
        /// CrePaymentRepName_Room will not compile against it.
        /// </summary>
        void CrePaymentRepName_Room1206(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID,
            string FeesStateDate, string FeesEndDate, string PrintContent,
            string IsProperty, string strCostIDs, string CorpName,
            string CommName, string UserCode, string strInscribeName, int iFeesDueDateType,int iStartNum, long UseRepID,string strIsComb, string strCompSymbol, decimal deAmount);

        //根据房间打印
        void CrePaymentRepName_Room_SDDS(string LoginSQLConnStr, string strCustID,
           string strRoomID, string strCommID, string strCorpID,
           string FeesStateDate, string FeesEndDate, string PrintContent,
           string IsProperty, string strCostIDs, string CorpName,
           string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID,string strIsComb, string strCompSymbol, decimal deAmount);
        //根据业主打印
        void CrePaymentRepName_CustName_SDDS(string LoginSQLConnStr, string strCustID,
          string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate,
          string PrintContent, string IsProperty, string strCostIDs,
          string CorpName, string CommName, string UserCode, string strImage, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        /// <summary>
        /// Although customer-named, this carries both strRoomID and strImage, plus an int iCreat
        /// between iStartNum and UseRepID, for 22 parameters in all. Neither the room argument list
        /// nor the customer one fits it unchanged.
        /// </summary>
        void CrePaymentRepName_CustName_BFWY(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID,
            string FeesStateDate, string FeesEndDate, string PrintContent,
            string IsProperty, string strCostIDs, string CorpName,
            string CommName, string UserCode, string strImage, string strInscribeName, int iFeesDueDateType, int iStartNum,int iCreat, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        /// <summary>
        /// Extends the BFWY layout with two strings, MeterStartDate and MeterEndDate, after iCreat,
        /// giving 24 parameters. Like the fee dates, they are passed as text with no format fixed
        /// by the signature.
        /// </summary>
        void CrePaymentRepName_CustName_KJWY(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID,
            string FeesStateDate, string FeesEndDate, string PrintContent,
            string IsProperty, string strCostIDs, string CorpName,
            string CommName, string UserCode, string strImage, string strInscribeName, int iFeesDueDateType, int iStartNum, int iCreat, string MeterStartDate, string MeterEndDate, long UseRepID,string strIsComb, string strCompSymbol, decimal deAmount);

        /// <summary>
        /// Customer-named but built on the room layout: strRoomID is present and strImage is not.
        /// It therefore accepts exactly the arguments of CrePaymentRepName_Room1206 and its
        /// 20-parameter siblings.
        /// </summary>
        void CrePaymentRepName_CustName_SDHT(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID,
            string FeesStateDate, string FeesEndDate, string PrintContent,
            string IsProperty, string strCostIDs, string CorpName,
            string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID,string strIsComb, string strCompSymbol, decimal deAmount);
        void CrePaymentRepName_Room_WsD(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID,
            string FeesStateDate, string FeesEndDate, string PrintContent,
            string IsProperty, string strCostIDs, string CorpName,
            string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        void CrePaymentRepName_Room_FCH(string LoginSQLConnStr, string strCustID,
           string strRoomID, string strCommID, string strCorpID,
           string FeesStateDate, string FeesEndDate, string PrintContent,
           string IsProperty, string strCostIDs, string CorpName,
           string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID,string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Room_1272(string LoginSQLConnStr, string strCustID,
           string strRoomID, string strCommID, string strCorpID,
           string FeesStateDate, string FeesEndDate, string PrintContent,
           string IsProperty, string strCostIDs, string CorpName,
           string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID,string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Room_1249(string LoginSQLConnStr, string strCustID,
           string strRoomID, string strCommID, string strCorpID,
           string FeesStateDate, string FeesEndDate, string PrintContent,
           string IsProperty, string strCostIDs, string CorpName,
           string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Room_Wes(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID,
            string FeesStateDate, string FeesEndDate, string PrintContent,
            string IsProperty, string strCostIDs, string CorpName,
            string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        void CrePaymentRepName_Room1289(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID,string FeesStateDate, 
            string FeesEndDate, string PrintContent,string IsProperty, string strCostIDs,
            string CorpName,string CommName, string UserCode, string strInscribeName, 
            int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        void CrePaymentRepName_Room1277(string LoginSQLConnStr, string strCustID,
           string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
           string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
           string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        void CrePaymentRepName_Room1215(string LoginSQLConnStr, string strCustID,
           string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
           string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
           string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID,string strIsComb, string strCompSymbol, decimal deAmount);
        /// <summary>
        /// Cust1215, and later Cust1296, Cust1382, Cust1451, Cust1469, Cust1267, Cust1240 and
        /// Cust1853, take strRoomID and no strImage, matching their Room counterparts exactly.
        /// Among members named CrePaymentRepName_Cust followed by digits, only Cust1329 uses the
        /// strImage layout.
        /// </summary>
        void CrePaymentRepName_Cust1215(string LoginSQLConnStr, string strCustID,
           string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
           string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
           string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Room1204(string LoginSQLConnStr, string strCustID,
          string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
          string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
          string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID,string strIsComb, string strCompSymbol, decimal deAmount);
        
        void CrePaymentRepName_Room1276(string LoginSQLConnStr, string strCustID,
          string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
          string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
          string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        void CrePaymentRepName_Room1218(string LoginSQLConnStr, string strCustID,
          string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
          string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
          string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        //按业主
        void CrePaymentRepName_CustName_JKMY(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID,string FeesStateDate,
            string FeesEndDate,string PrintContent, string IsProperty, string strCostIDs,
            string CorpName,string CommName,string UserCode,string strInscribeName,
            int iFeesDueDateType,int iStartNum,long UseRepID,string strIsComb,string strCompSymbol,decimal deAmount);

        void CrePaymentRepName_Room1295(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
            string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
            string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Room1296(string LoginSQLConnStr, string strCustID,
         string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
         string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
         string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Cust1296(string LoginSQLConnStr, string strCustID,
         string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
         string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
         string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Room1293(string LoginSQLConnStr, string strCustID,
        string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
        string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
        string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Room1241(string LoginSQLConnStr, string strCustID,
          string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
          string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
          string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        void CrePaymentRepName_Room1292(string LoginSQLConnStr, string strCustID,
          string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
          string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
          string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Room1382(string LoginSQLConnStr, string strCustID,
         string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
         string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
         string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        
        void CrePaymentRepName_Cust1382(string LoginSQLConnStr, string strCustID,
         string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
         string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
         string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Room1253(string LoginSQLConnStr, string strCustID,
          string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
          string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
          string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        
        void CrePaymentRepName_Room1329(string LoginSQLConnStr, string strCustID,
          string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
          string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
          string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        /// <summary>
        /// Unlike Room1329 just above, this omits strRoomID and adds strImage. Both have 20
        /// parameters, and every type lines up position by position. An argument list copied from
        /// Room1329 would compile and shift values: strRoomID into strCommID, strCorpID into
        /// FeesStateDate, UserCode into strImage. From strInscribeName onward, the two lists agree
        /// again.
        /// </summary>
        void CrePaymentRepName_Cust1329(string LoginSQLConnStr, string strCustID,
          string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate,
          string PrintContent, string IsProperty, string strCostIDs, string CorpName,
          string CommName, string UserCode, string strImage, string strInscribeName,  int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Room1415(string LoginSQLConnStr, string strCustID,
          string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
          string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
          string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Room1409(string LoginSQLConnStr, string strCustID,
          string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
          string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
          string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        
        void CrePaymentRepName_Room1331(string LoginSQLConnStr, string strCustID,
         string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
         string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
         string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        
        void CrePaymentRepName_Room1451(string LoginSQLConnStr, string strCustID,
        string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
        string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
        string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        void CrePaymentRepName_Cust1451(string LoginSQLConnStr, string strCustID,
        string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
        string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
        string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        /// <summary>
        /// RoomQJE uses the 20-parameter room layout. The next member, CustNameQJE, uses the
        /// strImage layout, the same split as Room versus CustName but without RoomState.
        /// </summary>
        void CrePaymentRepName_RoomQJE(string LoginSQLConnStr, string strCustID,
           string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
           string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
           string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        void CrePaymentRepName_CustNameQJE(string LoginSQLConnStr, string strCustID,
            string strCommID, string strCorpID, string FeesStateDate, string FeesEndDate,
            string PrintContent, string IsProperty, string strCostIDs, string CorpName,
            string CommName, string UserCode, string strImage, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        void CrePaymentRepName_Room1304(string LoginSQLConnStr, string strCustID,
          string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
          string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
          string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID,string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Room1469(string LoginSQLConnStr, string strCustID,
        string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
        string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
        string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        void CrePaymentRepName_Cust1469(string LoginSQLConnStr, string strCustID,
       string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
       string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
       string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Room1267(string LoginSQLConnStr, string strCustID,
    string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
    string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
    string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        void CrePaymentRepName_Cust1267(string LoginSQLConnStr, string strCustID,
       string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
       string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
       string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Room1240(string LoginSQLConnStr, string strCustID,
       string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
       string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
       string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        void CrePaymentRepName_Cust1240(string LoginSQLConnStr, string strCustID,
       string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
       string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
       string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        void CrePaymentRepName_Room1853(string LoginSQLConnStr, string strCustID,
          string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
          string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
          string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);

        /// <summary>
        /// The CX variants of Room1853 and Cust1853 append a string UserName as a 21st parameter.
        /// The base members end at deAmount, so callers need one extra trailing argument for these
        /// two.
        /// </summary>
        void CrePaymentRepNameCX_Room1853(string LoginSQLConnStr, string strCustID,
          string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
          string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
          string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount, string UserName);

        void CrePaymentRepName_Cust1853(string LoginSQLConnStr, string strCustID,
        string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
        string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
        string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount);
        void CrePaymentRepNameCX_Cust1853(string LoginSQLConnStr, string strCustID,
       string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
       string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
       string CorpName, string CommName, string UserCode, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount, string UserName);


        /// <summary>
        /// The ND members also take UserName, but place it right after UserCode rather than at the
        /// end, and append a string OrderDate, for 22 parameters. For example, a CX-style list with
        /// UserName last would put that name into strInscribeName here and would still be one
        /// argument short.
        /// </summary>
        void CrePaymentRepNameND_Room6008(string LoginSQLConnStr, string strCustID,
        string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
        string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
        string CorpName, string CommName, string UserCode, string UserName, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount,string OrderDate);

        void CrePaymentRepNameND_Cust6008(string LoginSQLConnStr, string strCustID,
        string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
        string FeesEndDate, string PrintContent, string IsProperty, string strCostIDs,
        string CorpName, string CommName, string UserCode, string UserName, string strInscribeName, int iFeesDueDateType, int iStartNum, long UseRepID, string strIsComb, string strCompSymbol, decimal deAmount, string OrderDate);

        #endregion

        #region 欠费的打印报表
        /// <summary>
        /// Arrears members take a single FeesStateDate with no end date. They carry strImage
        /// alongside strRoomID and stop after strInscribeName, with no due-date type, start number,
        /// UseRepID, strIsComb, strCompSymbol or amount. Every member of this region has exactly
        /// this 14-parameter list, so one argument list fits them all.
        /// </summary>
        void CreArrearageRepName_Room_ALL(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
            string PrintContent, string IsProperty, string strCostIDs,
            string CorpName, string CommName, string UserCode, string strImage, string strInscribeName);
        /// <summary>
        /// The customer-named arrears member keeps strRoomID too. Here, unlike the cashier region,
        /// customer and room variants are interchangeable at the call site, and which of strCustID
        /// or strRoomID an implementation reads cannot be told from the signature.
        /// </summary>
        void CreArrearageRepName_CustName_ALL(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
            string PrintContent, string IsProperty, string strCostIDs,
            string CorpName, string CommName, string UserCode, string strImage, string strInscribeName);


        void CreArrearageRepName_Room_XH(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
            string PrintContent, string IsProperty, string strCostIDs,
            string CorpName, string CommName, string UserCode, string strImage, string strInscribeName);
        void CreArrearageRepName_CustName_XH(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
            string PrintContent, string IsProperty, string strCostIDs,
            string CorpName, string CommName, string UserCode, string strImage, string strInscribeName);//按住户名打印
        void CreArrearageRepName_Room_1753(string LoginSQLConnStr, string strCustID,
            string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
            string PrintContent, string IsProperty, string strCostIDs,
            string CorpName, string CommName, string UserCode, string strImage, string strInscribeName);
        void CreArrearageRepName_CustName_1753(string LoginSQLConnStr, string strCustID,
        string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
        string PrintContent, string IsProperty, string strCostIDs,
        string CorpName, string CommName, string UserCode, string strImage, string strInscribeName);
        void CreArrearageRepName_CXWY(string LoginSQLConnStr, string strCustID,
           string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
           string PrintContent, string IsProperty, string strCostIDs,
           string CorpName, string CommName, string UserCode, string strImage, string strInscribeName);

        void CreArrearageRepName_YXWY(string LoginSQLConnStr, string strCustID,
           string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
           string PrintContent, string IsProperty, string strCostIDs,
           string CorpName, string CommName, string UserCode, string strImage, string strInscribeName);
        void CreArrearageRepName_FCH(string LoginSQLConnStr, string strCustID,
         string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
         string PrintContent, string IsProperty, string strCostIDs,
         string CorpName, string CommName, string UserCode, string strImage, string strInscribeName);

        void CreArrearageRepName_JKMY(string LoginSQLConnStr, string strCustID,
        string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
        string PrintContent, string IsProperty, string strCostIDs,
        string CorpName, string CommName, string UserCode, string strImage, string strInscribeName);

        void CreArrearageRepName_SDHT(string LoginSQLConnStr, string strCustID,
        string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
        string PrintContent, string IsProperty, string strCostIDs,
        string CorpName, string CommName, string UserCode, string strImage, string strInscribeName);
        /// <summary>
        /// Named with Create rather than Cre, yet it has the same 14-parameter arrears layout as
        /// its neighbours, so callers must spell the prefix exactly as declared.
        /// </summary>
        void CreateArrearageReport(string LoginSQLConnStr, string strCustID,
        string strRoomID, string strCommID, string strCorpID, string FeesStateDate,
        string PrintContent, string IsProperty, string strCostIDs,
        string CorpName, string CommName, string UserCode, string strImage, string strInscribeName);
        #endregion

    }
}
