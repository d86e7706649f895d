/*
 * Dispatches web requests for receipts, invoices, refund vouchers, collection (托收) receipts,
 * advance-payment receipts, payment notices and arrearage notices to generator methods on one
 * RepRecInterFaceMethod instance, which is the only state the class keeps. Each dispatching method
 * first hands the caller's connection string to CheckLoginSQLConnStr and then picks a generator
 * through nested string or integer switches. The keys are a report name, a type code, a creation
 * mode (iCreat), a community ID or a corporation ID, and the other arguments are forwarded as
 * received. No method returns a value, and a key that matches nothing falls into an empty default,
 * so nothing is generated and no error is raised here. The payment-notice and arrearage methods
 * test a few literal community IDs before switching on the corporation ID, so those communities
 * are routed by community whatever strCorpID says.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Data.SqlClient;
using Newtonsoft.Json;
namespace ReportWebService
{
    /// <summary>
    /// ReceiveService 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    public class ReceiveService : System.Web.Services.WebService
    {
        #region Data

        /// <summary>
        /// The one generator object that every web method calls into. It is built when the service
        /// object is constructed and is never reassigned in this class, so all dispatches made
        /// through one service instance share it and any state it keeps between calls. Changing its
        /// type or how it is constructed affects every report route at once.
        /// </summary>
        private RepRecInterFaceMethod RepImpl = new RepRecInterFaceMethod();


        #endregion

        #region Constructors

        /// <summary>
        /// Field initializers run before this constructor body, so RepImpl already exists when
        /// InitializeComponent runs. Work added to the designer hook can therefore rely on the
        /// generator object.
        /// </summary>
        public ReceiveService()
        {

            //CODEGEN: 该调用是 ASP.NET Web 服务设计器所必需的
            InitializeComponent();
        }


        #endregion
        #region Component Designer generated code

        //Required by the Web Services Designer 
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Follows the standard dispose pattern. The container is released only on the explicit
            // Dispose path (disposing true), because on the finalizer path other managed objects
            // may already have been finalized. The null check covers the case where no container
            // was ever created.
            if (disposing && components != null)
            {
                // Releases every component the designer container holds. Anything added to that
                // container is disposed together with the service.
                components.Dispose();
            }
            // Runs unconditionally and after the local cleanup, so the WebService base releases
            // its own resources even when components is null or disposing is false.
            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        /// <summary>
        /// 收款收据、收款票据
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strRepName"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strIsComb"></param>
        /// <param name="strReceiptType"></param>
        [WebMethod]
        public void SetRepName(
            string LoginSQLConnStr,
            string LoginCorpRegionCode,
            string LoginCommID,
            string LoginUserCode,
            string strRepName,
            string strReceID,
            string strRepType,
            string strIsComb,
            string strReceiptType
            )
        {
            // Runs before the report name is looked at, so it applies to every request, including
            // names that match no case. If it throws, the exception leaves the web method and no
            // generator runs.
            RepImpl.CheckLoginSQLConnStr(LoginSQLConnStr);

            // A C# string switch compares ordinally and case-sensitively, so strRepName must match
            // a label character for character, including full-width versus ASCII punctuation and
            // any trailing space. A null strRepName matches no label and goes to default.
            // strRepName itself is not forwarded, so a generator reached from several labels
            // cannot tell which label chose it; only strRepType, strIsComb and strReceiptType can
            // differ between such calls.
            switch (strRepName)
            {
                #region 收款收据
                // The plain receipt label "收款收据" and the advance-payment label "垫付收款收据" further
                // down both call CreReceiptPrintA with identical arguments. Editing
                // CreReceiptPrintA therefore changes both printouts; to give one of them its own
                // layout, point that case at a new method instead.
                case "收款收据":
                    // Every case in this switch passes the same eight arguments in the same order:
                    // connection string, region code, community ID, user code, receipt ID, report
                    // type, combine flag and receipt type. A generator added to this switch has to
                    // accept exactly this positional list.
                    RepImpl.CreReceiptPrintA(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The 4-, 5-, 6- and 7-row labels each have their own CreReceiptPrintA…h
                // generator. The 3-row label further down does not join this family and is routed
                // to CreReceiptPrint_SWFP3h instead.
                case "收款收据4行":
                    RepImpl.CreReceiptPrintA4h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // This label and the next one select two separate generators whose names differ
                // only by the qy suffix. Nothing is shared between them at this level, so a change
                // for one must be made in its own method.
                case "金辉地产专用收款收据":
                    RepImpl.CreReceiptPrint_SWFP4h1329CD(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Distinct from the case above even though both generator names begin with
                // CreReceiptPrint_SWFP4h1329CD. The tax-bureau 4-row label further down uses a
                // third method, CreReceiptPrint_SWFP4h, which neither of these two touches.
                case "金辉地产千元发票":
                    RepImpl.CreReceiptPrint_SWFP4h1329CDqy(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The 5-row generator; the collection method has no label that reaches
                // CreReceiptPrintA5h, so this layout is available only through SetRepName.
                case "收款收据5行":
                    RepImpl.CreReceiptPrintA5h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The 6-row generator, reached only from this label in this switch.
                case "收款收据6行":
                    RepImpl.CreReceiptPrintA6h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The 7-row generator, the widest of the A…h family reached from this switch.
                case "收款收据7行":
                    RepImpl.CreReceiptPrintA7h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // "收款收据2" is routed to CreReceiptPrintA1 here. ALLSetFeesConSignRepName accepts
                // the same label text but sends it to CreFeesConSignReceiptPrintAAll_Two, so a
                // layout change for this label has to be made in both generators.
                case "收款收据2":
                    RepImpl.CreReceiptPrintA1(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrintA2 is reached from this label and from the matching 垫付 label
                // below, with identical arguments. The collection method accepts the same label
                // text but routes it to CreFeesConSignReceiptPrintAAll_Three.
                case "时代大厦收据":
                    RepImpl.CreReceiptPrintA2(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Routed to CreReceiptPrint_RI here, while the collection method sends the same
                // label text to CreFeesConSignReceiptPrintA_SDDSZN. The two generators are
                // separate, so both have to change for the layout to stay consistent.
                case "时代大厦租赁发票":
                    RepImpl.CreReceiptPrint_RI(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // This label and the next one both call CreReceiptPrint_RI2 with identical
                // arguments, so the two produce the same output for the same receipt. Only the
                // text the client sends differs.
                case "时代大厦物业发票":
                    RepImpl.CreReceiptPrint_RI2(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Kept as a separate case rather than a stacked label, but it behaves exactly like
                // the case above. Giving it its own layout only requires changing the generator
                // called here.
                case "华电物业发票":
                    RepImpl.CreReceiptPrint_RI2(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Four labels use the A3 family: plain CreReceiptPrintA3 here, and the suffixed
                // _yjsc, _CNMzfp and _FHY variants in the next three cases. No two of these labels
                // share a generator.
                case "诚悦时代收据":
                    RepImpl.CreReceiptPrintA3(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The _yjsc variant of the A3 family. It is reached only from this label, so it
                // can be changed without affecting the other A3 routes.
                case "御景上城收据":
                    RepImpl.CreReceiptPrintA3_yjsc(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The _CNMzfp variant of the A3 family, used only by this label in this switch.
                // The collection method has its own generator, CreFeesConSignReceiptPrint_CNMZ,
                // for a related label.
                case "诚悦时代发票":
                    RepImpl.CreReceiptPrintA3_CNMzfp(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The _FHY variant of the A3 family. Collection receipts for the same prefix go
                // through CreFeesConSignReceiptPrint_FHY, a separate method.
                case "孵化园专用收据":
                    RepImpl.CreReceiptPrintA3_FHY(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrintB1 serves this label and the matching 垫付 label below. The
                // collection method sends the same label text to CreFeesConSignReceiptPrintBAll.
                case "和盟通用收款收据":
                    RepImpl.CreReceiptPrintB1(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrintB2 is reached only from this label. No other method in this
                // service accepts this label text.
                case "和盟税费收款收据":
                    RepImpl.CreReceiptPrintB2(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The invoice label for this prefix calls CreReceiptPrintB3 here, but the
                // collection method sends the same label text to CreFeesConSignReceiptPrintB2All.
                // Matching names do not imply matching generators across methods.
                case "和盟通用收款发票":
                    RepImpl.CreReceiptPrintB3(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The generic overprint label calls CreReceiptPrintC. The 垫付 label for the C4
                // prefix further down is also routed here rather than to C4, so CreReceiptPrintC
                // prints two different kinds of request. SetPreRepName accepts this same label
                // text but routes it to CreReceiptPrePrintB.
                case "通用套打收款收据":
                    RepImpl.CreReceiptPrintC(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrintC1 is shared with the 垫付 label for the same prefix below.
                case "汇融物业收款收据":
                    RepImpl.CreReceiptPrintC1(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrintC2 is reached only from this label.
                case "第一太平戴维斯收款收据":
                    RepImpl.CreReceiptPrintC2(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrintC3 is reached only from this label; advance-payment receipts for
                // the same prefix go through CreReceiptPrePrintB3 in SetPreRepName.
                case "泸州宇宏物业收款收据":
                    RepImpl.CreReceiptPrintC3(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Normal receipts for this prefix use CreReceiptPrintC4, but its 垫付 label below
                // calls CreReceiptPrintC. The normal and advance-payment printouts of this prefix
                // therefore come from different generators.
                case "汉龙收款收据":
                    RepImpl.CreReceiptPrintC4(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrintC5 is used only by this label; its advance-payment counterpart is
                // CreReceiptPrePrintB5.
                case "青山物业收款收据":
                    RepImpl.CreReceiptPrintC5(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrintD is shared with the 垫付 label for the same prefix below, with
                // identical arguments.
                case "清华坊收款收据":
                    RepImpl.CreReceiptPrintD(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The generic labels "收据", "非经营性票据" and "发票" are also accepted by ALLSetRepName,
                // ALLSetFeesConSignRepName and SetPreRepName, and each of those methods routes
                // them to its own …ALL generator. Here they go to the per-receipt
                // CreReceiptPrintReceipt, CreReceiptPrintProsecutionBill and
                // CreReceiptPrintInvoice.
                case "收据":
                    RepImpl.CreReceiptPrintReceipt(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The generic non-operating bill label. It is distinct from the provincial
                // non-operating label further down, which has its own generator,
                // CreReceiptPrint_F.
                case "非经营性票据":
                    RepImpl.CreReceiptPrintProsecutionBill(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The generic invoice label; the reprint, collection and advance-payment methods
                // each map "发票" to a different …ALL generator.
                case "发票":
                    RepImpl.CreReceiptPrintInvoice(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_LSWY serves this label and the 垫付 票据 label below. The same
                // non-垫付 label text is also accepted by ALLSetFeesConSignRepName and by
                // SetPreRepName, each with its own LSWY generator.
                case "丽盛物业票据":
                    RepImpl.CreReceiptPrint_LSWY(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Three labels with a common stem select JWL, JWL2 and JWL3 in this and the next
                // two cases. SetPreRepName accepts only the unsuffixed label, which it routes to
                // CreReceiptPrePrint_JWL.
                case "北京金网络收据":
                    RepImpl.CreReceiptPrintJWL(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The JWL2 variant, selected by a label that extends the stem of the case above.
                // The match is exact, so the stem alone never reaches this case.
                case "北京金网络收据万元":
                    RepImpl.CreReceiptPrintJWL2(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The JWL3 variant; as with JWL2, only the full suffixed label selects it.
                case "北京金网络收据拾万":
                    RepImpl.CreReceiptPrintJWL3(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_XC is shared with the 垫付 label for the same prefix below.
                // Advance-payment and refund routes for this prefix are in SetPreRepName.
                case "西昌九鼎收款收据":
                    RepImpl.CreReceiptPrint_XC(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_CXFP, the invoice route for this prefix; the receipt route in
                // the next case uses a separate generator.
                case "诚信收款发票":
                    RepImpl.CreReceiptPrint_CXFP(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_CXSJ is reached from this label and from the matching 垫付 label
                // below.
                case "诚信收款收据":
                    RepImpl.CreReceiptPrint_CXSJ(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_LHTC; the collection method accepts the same label text and
                // calls CreFeesConSignReceiptPrint_LHTC.
                case "蓝华同诚收款收据":
                    RepImpl.CreReceiptPrint_LHTC(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_RXZXFP is separate from CreReceiptPrint_RXFP, which a different
                // label further down selects.
                case "瑞信最新物业发票":
                    RepImpl.CreReceiptPrint_RXZXFP(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_Wes handles normal receipts; advance-payment receipts for the
                // same prefix use CreReceiptPrePrint_Wes. For corporation 1264, community 126402,
                // payment notices use CrePaymentRepName_Room_Wes.
                case "威尔斯物业收据":
                    RepImpl.CreReceiptPrint_Wes(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_F is reached only from this label. The provincial
                // advance-payment label in SetPreRepName goes to CreReceiptPrePrintD instead.
                case "四川省非经营收款票据":
                    //四川省非经营收款票据
                    RepImpl.CreReceiptPrint_F(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_LZJD; the collection method accepts the same label text and
                // routes it to CreFeesConSignReceiptPrint_LZJD.
                case "泸州九鼎收款收据":
                    RepImpl.CreReceiptPrint_LZJD(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Reached only from this label, with the same eight arguments as every other case.
                case "成都军区司令部机关营房维修服务队":
                    RepImpl.CreReceiptPrint_CDJYJWY(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_ZTRC is reached only from this label.
                case "成都中铁瑞城物业收款收据":
                    RepImpl.CreReceiptPrint_ZTRC(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_ZTBD is reached only from this label.
                case "成都中铁巴登巴登温泉投资财务收据":
                    RepImpl.CreReceiptPrint_ZTBD(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_HLWY is reached only from this label.
                case "华力物业收款收据":
                    RepImpl.CreReceiptPrint_HLWY(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_CDHJ handles normal receipts; the advance-payment and
                // advance-refund routes for the same prefix are in SetPreRepName (_CDHJ in both
                // blocks).
                case "成都浩佳收款收据":
                    RepImpl.CreReceiptPrint_CDHJ(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_CDTH, with matching advance-payment and refund routes in
                // SetPreRepName.
                case "成都泰和收款收据":
                    RepImpl.CreReceiptPrint_CDTH(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_HAWY is reached only from this label.
                case "成都互爱物业收款收据":
                    RepImpl.CreReceiptPrint_HAWY(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // From here down, most 垫付 labels reuse the generator of their normal counterpart
                // with the same arguments. Whatever marks a printout as an advance payment
                // therefore has to come from strRepType or strReceiptType sent by the client, not
                // from the label. The 垫付 label for the C4 prefix is the exception, routed to
                // CreReceiptPrintC.
                case "垫付收款收据":
                    //垫付
                    RepImpl.CreReceiptPrintA(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Same call as the normal label that selects CreReceiptPrintA2 above.
                case "时代大厦垫付收款收据":
                    //垫付
                    RepImpl.CreReceiptPrintA2(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Same call as the normal label that selects CreReceiptPrintB1 above.
                case "和盟垫付收款收据":
                    //垫付
                    RepImpl.CreReceiptPrintB1(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Calls the generic overprint generator CreReceiptPrintC, not CreReceiptPrintC4
                // like the normal label of this prefix.
                case "汉龙垫付收款收据":
                    //垫付
                    RepImpl.CreReceiptPrintC(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Same call as the normal label that selects CreReceiptPrintC1 above.
                case "汇融物业垫付收据":
                    //垫付
                    RepImpl.CreReceiptPrintC1(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Same call as the normal label that selects CreReceiptPrintD above.
                case "清华坊垫付收款收据":
                    //垫付
                    RepImpl.CreReceiptPrintD(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Same call as the normal LSWY label above; only the label text differs.
                case "丽盛物业垫付票据":
                    RepImpl.CreReceiptPrint_LSWY(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Same call as the normal XC label above.
                case "西昌九鼎垫付收款收据":
                    RepImpl.CreReceiptPrint_XC(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Same call as the normal CXSJ label above.
                case "诚信垫付收款收据":
                    //垫付
                    RepImpl.CreReceiptPrint_CXSJ(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Only this label reaches CreReceiptPrint_RXSJ in this service. The label text has
                // no 垫付 prefix, so normal requests of this name are the ones that arrive here.
                case "瑞信物业收据":
                    //垫付
                    RepImpl.CreReceiptPrint_RXSJ(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_RXFP here. The same label text is also accepted by
                // ALLSetFeesConSignRepName and by SetPreRepName with type "1", each routed to its
                // own RXFP generator.
                case "瑞信物业发票":
                    //垫付
                    RepImpl.CreReceiptPrint_RXFP(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_HNYH is reached only from this label.
                case "湖南亚华收据":
                    RepImpl.CreReceiptPrint_HNYH(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The tax-bureau 3-row invoice shares CreReceiptPrint_SWFP3h with the generic
                // 3-row receipt label below, so editing that method changes both printouts.
                case "成都市地方税务局通用发票3行":
                    RepImpl.CreReceiptPrint_SWFP3h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The tax-bureau 4-row invoice shares CreReceiptPrint_SWFP4h with a receipt label
                // below. The collection method routes the same 4-row label text to
                // CreFeesConSignReceiptPrint_SWFP4h.
                case "成都市地方税务局通用发票4行":
                    RepImpl.CreReceiptPrint_SWFP4h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The generic 3-row receipt prints through the tax-bureau 3-row generator rather
                // than the CreReceiptPrintA…h family.
                case "收款收据3行":
                    RepImpl.CreReceiptPrint_SWFP3h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // This receipt label prints through CreReceiptPrint_SWFP4h, the same generator as
                // the 4-row tax-bureau invoice above.
                case "广西冠裕物业收款收据":
                    RepImpl.CreReceiptPrint_SWFP4h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_JGWYTD5h; advance-payment receipts for the same prefix go
                // through CreReceiptPrePrint_JGWYTD in SetPreRepName.
                case "金港物业收款收据5行套打":
                    RepImpl.CreReceiptPrint_JGWYTD5h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_CQFXL. SetPreRepName reaches CreReceiptPrePrint_CQFXL through a
                // shorter label, so the two methods do not accept the same text for this prefix.
                case "重庆风向林收款收据":
                    RepImpl.CreReceiptPrint_CQFXL(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_LBYX, with a matching advance-payment route
                // (CreReceiptPrePrint_LBYX) in SetPreRepName.
                case "宜宾雅信物业收款收据":
                    RepImpl.CreReceiptPrint_LBYX(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // 10-row and 6-row labels for this prefix select separate generators. The
                // collection method has a single label without a row count, which calls
                // CreFeesConSignReceiptPrint_CDWX.
                case "成都五兴收款收据10行":
                    RepImpl.CreReceiptPrint_CDWX10h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // The 6-row companion of the case above; SetPreRepName has the same 10/6 split
                // with its own CDWX generators.
                case "成都五兴收款收据6行":
                    RepImpl.CreReceiptPrint_CDWX6h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_SHJY. The collection method reaches
                // CreFeesConSignReceiptPrint_SHJY through a different label text.
                case "西南地产专用收据":
                    RepImpl.CreReceiptPrint_SHJY(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_WCBS is reached only from this label.
                case "文昌百盛物业收款收据":
                    RepImpl.CreReceiptPrint_WCBS(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_JHWY is distinct from the two SWFP4h1329CD generators selected
                // near the top.
                case "金辉物业专用收款收据":
                    RepImpl.CreReceiptPrint_JHWY(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_CDDSWY; the collection method accepts the same label text and
                // calls CreFeesConSignReceiptPrint_CDDSWY.
                case "成都德商物业收款收据":
                    RepImpl.CreReceiptPrint_CDDSWY(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Three labels for this prefix use separate generators: _CDSSJX here, and
                // _CDSSJXFP and _CDSSJXYJ further down. SetPreRepName also accepts this label and
                // the FP label.
                case "成都上实锦绣物业收款发票":
                    RepImpl.CreReceiptPrint_CDSSJX(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrintB4hTD, the 4-row overprint variant; the 5-row overprint and its
                // test variant follow further down.
                case "收款票据4行套打":
                    RepImpl.CreReceiptPrintB4hTD(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrintB5h serves this label and the next one with identical arguments.
                // The collection method routes this same label text to
                // CreFeesConSignReceiptPrint5h.
                case "收款票据5行":
                    RepImpl.CreReceiptPrintB5h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Shares CreReceiptPrintB5h with the case above. Advance-payment receipts for this
                // prefix go through CreReceiptPrePrint_NpwySj2 in SetPreRepName.
                case "领悦收款收据":
                    RepImpl.CreReceiptPrintB5h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrintB5hNpwy is reached only from this label.
                case "代收代缴及押金收据":
                    RepImpl.CreReceiptPrintB5hNpwy(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrintB5hTD. The next case selects CreReceiptPrintB5hTDTest through a
                // label that extends this one, and the exact match keeps the two apart.
                case "收款票据5行套打":
                    RepImpl.CreReceiptPrintB5hTD(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // Reached only when the label carries the extra trailing character; the shorter
                // label goes to CreReceiptPrintB5hTD.
                case "收款票据5行套打测":
                    RepImpl.CreReceiptPrintB5hTDTest(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrintB8h, the 8-row variant and the widest in the B…h family reached
                // here.
                case "收款票据8行":
                    RepImpl.CreReceiptPrintB8h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_CDSSJXFP, separate from the _CDSSJX generator used by the
                // shorter label above.
                case "成都上实锦绣物业最新收款发票":
                    RepImpl.CreReceiptPrint_CDSSJXFP(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_SDJK is reached only from this label.
                case "时代晶科收款收据":
                    RepImpl.CreReceiptPrint_SDJK(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // CreReceiptPrint_CDSSJXYJ, the third generator for this prefix; SetPreRepName has
                // no route to it.
                case "成都上实锦绣物业押金收款收据":
                    RepImpl.CreReceiptPrint_CDSSJXYJ(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                // This label contains ASCII parentheses. A client sending full-width parentheses
                // would not match it and would fall through to default.
                case "收款收据3行(众成)":
                    RepImpl.CreReceiptPrintZCA(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, strReceID, strRepType, strIsComb, strReceiptType);
                    break;
                #endregion
                // Any other report name ends here with no generator call and no exception, so a
                // misspelt name gives the caller the same void return as a successful call.
                default:
                    break;
            }
        }
        /// <summary>
        /// 小票补打
        /// </summary>
        /// <param name="strRepName"></param>
        /// <param name="ReceID"></param>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="CommName"></param>
        /// <param name="CorpName"></param>
        /// <param name="UserName"></param>
        [WebMethod]
        public void ALLSetRepName(string strRepName, long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            // Runs before the report name is checked, as in SetRepName; ReceID arrives here as a
            // long rather than the string receipt ID SetRepName takes.
            RepImpl.CheckLoginSQLConnStr(LoginSQLConnStr);
            // Each reprint-list label selects one of seven generators. The last argument is "1"
            // for the normal lists and the generic labels, and "3" for the four 垫付 lists.
            switch (strRepName)
            {
                // Worked example: "收据补打列表" with ReceID 1005 calls CreReceiptPrintAAll(1005, …,
                // "1"), while "垫付收据补打列表" with the same ID calls the same method with "3". The
                // final argument is the only difference between the two calls.
                case "收据补打列表":
                    RepImpl.CreReceiptPrintAAll(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName, "1");
                    break;
                // CreReceiptPrintBAll with "1"; the matching 垫付 list below passes "3" to the same
                // method.
                case "和盟收据补打列表":
                    RepImpl.CreReceiptPrintBAll(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName, "1");
                    break;
                // CreReceiptPrintCAll with "1". The collection method routes this same label text
                // to CreFeesConSignReceiptPrintCAll.
                case "汉龙收据补打列表":
                    RepImpl.CreReceiptPrintCAll(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName, "1");
                    break;
                // CreReceiptPrintDAll with "1". The collection method sends this label to
                // CreFeesConSignReceiptPrintCAll, not to a D generator.
                case "清华坊收据补打列表":
                    RepImpl.CreReceiptPrintDAll(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName, "1");
                    break;
                // The generic labels have no 垫付 counterpart in this method, so their …ALL
                // generators are only ever called with "1".
                case "收据":
                    RepImpl.CreReceiptPrintReceiptALL(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName, "1");
                    break;
                // CreReceiptPrintProsecutionBillALL, always with "1" from this method.
                case "非经营性票据":
                    RepImpl.CreReceiptPrintProsecutionBillALL(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName, "1");
                    break;
                // CreReceiptPrintInvoiceALL, always with "1" from this method.
                case "发票":
                    RepImpl.CreReceiptPrintInvoiceALL(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName, "1");
                    break;
                // The 垫付 lists reuse the four AAll–DAll generators and differ from the normal
                // lists only by the literal "3".
                case "垫付收据补打列表":
                    RepImpl.CreReceiptPrintAAll(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName, "3");
                    break;
                // CreReceiptPrintBAll with "3".
                case "和盟垫付收据补打列表":
                    RepImpl.CreReceiptPrintBAll(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName, "3");
                    break;
                // CreReceiptPrintCAll with "3".
                case "汉龙垫付收据补打列表":
                    RepImpl.CreReceiptPrintCAll(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName, "3");
                    break;
                // CreReceiptPrintDAll with "3".
                case "清华坊垫付收据补打列表":
                    RepImpl.CreReceiptPrintDAll(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName, "3");
                    break;
                // Unknown list names do nothing and raise no error.
                default:
                    break;
            }
        }

        /// <summary>
        /// 托收收据、托收收款票据
        /// </summary>
        /// <param name="strRepName"></param>
        /// <param name="ReceID"></param>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="CommName"></param>
        /// <param name="CorpName"></param>
        /// <param name="UserName"></param>
        [WebMethod]
        public void ALLSetFeesConSignRepName(string strRepName, long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            // The same pre-dispatch call as the other methods. This method's generators take seven
            // arguments: the receipt ID first, followed by connection string, community ID, user
            // code and the three display names.
            RepImpl.CheckLoginSQLConnStr(LoginSQLConnStr);
            // Many labels here repeat text used in SetRepName but map to CreFeesConSign…
            // generators. Which method the client calls decides whether a label prints as a normal
            // or a collection receipt.
            switch (strRepName)
            {
                // "通用收据" is accepted only by this method.
                case "通用收据":
                    RepImpl.CreFeesConSignReceiptPrintAAll(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignReceiptPrintHJ is reached only from this label.
                case "合景托收收据":
                    RepImpl.CreFeesConSignReceiptPrintHJ(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // The 4-row label maps to CreFeesConSignReceiptPrintAAll4h here and to
                // CreReceiptPrintA4h in SetRepName.
                case "收款收据4行":
                    RepImpl.CreFeesConSignReceiptPrintAAll4h(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // "收款收据2" maps to the _Two generator here; SetRepName sends the same text to
                // CreReceiptPrintA1.
                case "收款收据2":
                    RepImpl.CreFeesConSignReceiptPrintAAll_Two(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignReceiptPrintBAll, the collection counterpart of CreReceiptPrintB1.
                case "和盟通用收款收据":
                    RepImpl.CreFeesConSignReceiptPrintBAll(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // The invoice label for the B prefix calls the B2All generator here, while
                // SetRepName routes the same text to CreReceiptPrintB3.
                case "和盟通用收款发票":
                    RepImpl.CreFeesConSignReceiptPrintB2All(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // Two stacked labels share CreFeesConSignReceiptPrintCAll. ALLSetRepName sends
                // these same two labels to different generators (CAll and DAll), but here they
                // converge on one.
                case "汉龙收据补打列表":
                case "清华坊收据补打列表":
                    RepImpl.CreFeesConSignReceiptPrintCAll(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignPrintReceiptALL; the generic labels in this method take no type
                // flag, unlike their ALLSetRepName counterparts.
                case "收据":
                    RepImpl.CreFeesConSignPrintReceiptALL(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignPrintProsecutionBillALL for the generic non-operating bill label.
                case "非经营性票据":
                    RepImpl.CreFeesConSignPrintProsecutionBillALL(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // The generic invoice label; this generator's name is spelled differently from the
                // other two generic ones, so search for it by its exact spelling.
                case "发票":
                    RepImpl.CreFeesConSigntPrintInvoiceALL(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignReceiptPrintAll_LSWY, the collection counterpart of
                // CreReceiptPrint_LSWY.
                case "丽盛物业票据":
                    RepImpl.CreFeesConSignReceiptPrintAll_LSWY(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // This label maps to the _Three generator here and to CreReceiptPrintA2 in
                // SetRepName.
                case "时代大厦收据":
                    RepImpl.CreFeesConSignReceiptPrintAAll_Three(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignReceiptPrintA_SDDSZN; its SetRepName counterpart is
                // CreReceiptPrint_RI.
                case "时代大厦租赁发票":
                    RepImpl.CreFeesConSignReceiptPrintA_SDDSZN(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignReceiptPrintA_SDDSWY; in SetRepName this label shares
                // CreReceiptPrint_RI2 with another label, but here it has its own generator.
                case "时代大厦物业发票":
                    RepImpl.CreFeesConSignReceiptPrintA_SDDSWY(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignReceiptPrint_LHTC for the same label text that SetRepName sends to
                // CreReceiptPrint_LHTC.
                case "蓝华同诚收款收据":
                    RepImpl.CreFeesConSignReceiptPrint_LHTC(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignReceiptPrint_RXFP; SetRepName and SetPreRepName each have their
                // own RXFP generator for this label.
                case "瑞信物业发票":
                    RepImpl.CreFeesConSignReceiptPrint_RXFP(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignReceiptPrint_LZJD for the same label text that SetRepName accepts.
                case "泸州九鼎收款收据":
                    RepImpl.CreFeesConSignReceiptPrint_LZJD(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // 5-row and 6-row labels for this prefix select JAL5H and JAL6H. These labels are
                // not accepted by any other method.
                case "成都居安乐收款收据5行":
                    RepImpl.CreFeesConSignReceiptPrint_JAL5H(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignReceiptPrint_JAL6H, also reached from the 6-row label in the next
                // case, so the two share one layout.
                case "成都居安乐收款收据6行":
                    RepImpl.CreFeesConSignReceiptPrint_JAL6H(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // A different prefix's 6-row collection receipt reuses JAL6H with identical
                // arguments.
                case "绿水华达托收收据6行":
                    RepImpl.CreFeesConSignReceiptPrint_JAL6H(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignReceiptPrint_SWFP4h for the tax-bureau 4-row label that SetRepName
                // sends to CreReceiptPrint_SWFP4h.
                case "成都市地方税务局通用发票4行":
                    RepImpl.CreFeesConSignReceiptPrint_SWFP4h(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignReceiptPrint_SHJY, reached through a label text different from the
                // one that selects CreReceiptPrint_SHJY in SetRepName.
                case "石化物业地产收据":
                    RepImpl.CreFeesConSignReceiptPrint_SHJY(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignReceiptPrint_CDDSWY for the same label text SetRepName accepts.
                case "成都德商物业收款收据":
                    RepImpl.CreFeesConSignReceiptPrint_CDDSWY(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // A single label without a row count; SetRepName splits this prefix into 10-row
                // and 6-row generators.
                case "成都五兴收款收据":
                    RepImpl.CreFeesConSignReceiptPrint_CDWX(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignReceiptPrint_CNMZ is reached only from this label.
                case "诚悦时代城南名著收款收据":
                    RepImpl.CreFeesConSignReceiptPrint_CNMZ(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignReceiptPrint_FHY is reached only from this label.
                case "诚悦时代孵化园收款收据":
                    RepImpl.CreFeesConSignReceiptPrint_FHY(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreFeesConSignReceiptPrint5h; SetRepName routes the same label to
                // CreReceiptPrintB5h.
                case "收款票据5行":
                    RepImpl.CreFeesConSignReceiptPrint5h(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // Unknown labels do nothing and raise no error.
                default:
                    break;
            }
        }


        /// <summary>
        /// 预交收据、预收票据
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserName"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="strRepName"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        [WebMethod]
        public void SetPreRepName(
           string LoginSQLConnStr,
           string LoginCorpRegionCode,
           string LoginCommID,
           string LoginUserName,
           string LoginUserCode,
           string strRepName,
           string strReceID,
           string strRepType
           )
        {
            // Runs before strRepType is inspected, so it applies even when the type is neither "1"
            // nor "3".
            RepImpl.CheckLoginSQLConnStr(LoginSQLConnStr);
            // The two type blocks are independent if statements keyed on "1" and "3". Since a
            // string cannot equal both, at most one block runs, and any other type, including
            // null, runs neither and produces nothing. For example, strRepType "2" with a valid
            // name generates nothing.
            if (strRepType == "1")
            {
                // Generators here take six arguments with LoginUserName before LoginUserCode.
                // strRepType is not forwarded because it has already been used to choose this
                // block.
                switch (strRepName)
                {
                    #region 预交收据
                    // "预交收据" calls CreReceiptPrePrintA_Indep; the refund block below uses
                    // different labels, so this name sent with type "3" does nothing.
                    case "预交收据":
                        RepImpl.CreReceiptPrePrintA_Indep(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // The overprint label also accepted by SetRepName is routed to
                    // CreReceiptPrePrintB here, so the same text selects CreReceiptPrintC or
                    // CreReceiptPrePrintB depending on the web method called.
                    case "通用套打收款收据":
                        RepImpl.CreReceiptPrePrintB(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrintB1; the refund block has a matching B1 generator for this
                    // prefix.
                    case "汇融物业预交收据":
                        RepImpl.CreReceiptPrePrintB1(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrintB2, paired with CreReceiptRefundPrePrintB2 in the refund
                    // block.
                    case "和盟预交收据":
                        RepImpl.CreReceiptPrePrintB2(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrintB3 is reached only from this label; there is no matching
                    // refund route for this prefix.
                    case "泸州宇宏物业预交收据":
                        RepImpl.CreReceiptPrePrintB3(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrintB4. This prefix's refund voucher goes through
                    // CreReceiptRefundPrePrintB rather than a B4 refund generator.
                    case "汉龙预交收据":
                        RepImpl.CreReceiptPrePrintB4(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrintB5 is reached only from this label.
                    case "青山物业预交收据":
                        RepImpl.CreReceiptPrePrintB5(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrintC, paired with CreReceiptRefundPrePrintC in the refund
                    // block.
                    case "清华坊预交收据":
                        RepImpl.CreReceiptPrePrintC(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // Generic label mapped to CreReceiptPreReceiptALL; the refund block has no
                    // generic labels.
                    case "收据":
                        RepImpl.CreReceiptPreReceiptALL(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPreProsecutionBillALL for the generic non-operating bill label.
                    case "非经营性票据":
                        RepImpl.CreReceiptPreProsecutionBillALL(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPreInvoiceALL for the generic invoice label.
                    case "发票":
                        RepImpl.CreReceiptPreInvoiceALL(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrint_LSWY, paired with CreReceiptRefundPrePrint_LSWY in the
                    // refund block.
                    case "丽盛物业票据":
                        RepImpl.CreReceiptPrePrint_LSWY(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrint_XC, paired with CreReceiptRefundPrePrint_XC.
                    case "西昌九鼎预交收据":
                        RepImpl.CreReceiptPrePrint_XC(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrint_RXFP; the same label text reaches other RXFP generators
                    // from SetRepName and ALLSetFeesConSignRepName.
                    case "瑞信物业发票":
                        RepImpl.CreReceiptPrePrint_RXFP(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrint_CDHJ, paired with CreReceiptRefundPrePrint_CDHJ.
                    case "成都浩佳预交收据":
                        RepImpl.CreReceiptPrePrint_CDHJ(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrint_CDTH, paired with CreReceiptRefundPrePrint_CDTH.
                    case "成都泰和预交收据":
                        RepImpl.CreReceiptPrePrint_CDTH(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // Only the unsuffixed label is accepted here; the larger-amount variants
                    // selected in SetRepName have no advance-payment route.
                    case "北京金网络收据":
                        RepImpl.CreReceiptPrePrint_JWL(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrintD; normal receipts for the same provincial label family go
                    // through CreReceiptPrint_F in SetRepName.
                    case "四川省非经营预交票据":
                        //四川省非经营预交票据
                        RepImpl.CreReceiptPrePrintD(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrint_Wes is reached only from this label.
                    case "威尔斯预交收据":
                        RepImpl.CreReceiptPrePrint_Wes(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrint_SWFP is reached through a handwritten-invoice label that
                    // no other method accepts.
                    case "成都市地方税务局通用手工发票":
                        RepImpl.CreReceiptPrePrint_SWFP(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrint_JGWYTD; SetRepName uses a 5-row overprint generator for
                    // this prefix.
                    case "金港物业预交收据套打":
                        RepImpl.CreReceiptPrePrint_JGWYTD(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // Reached through a shorter label than the one SetRepName uses for
                    // CreReceiptPrint_CQFXL.
                    case "重庆风向林收据":
                        RepImpl.CreReceiptPrePrint_CQFXL(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptPrePrint_LBYX is reached only from this label.
                    case "宜宾雅信物业预交收据":
                        RepImpl.CreReceiptPrePrint_LBYX(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // Same 10/6 row split as SetRepName, with separate advance-payment generators.
                    case "成都五兴预交收据10行":
                        RepImpl.CreReceiptPrePrint_CDWX10h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // The 6-row companion of the case above.
                    case "成都五兴预交收据6行":
                        RepImpl.CreReceiptPrePrint_CDWX6h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // Generic 4-row and 5-row overprint labels that only this method accepts.
                    case "通用套打预交收据4行":
                        RepImpl.CreReceiptPrePrint_TD4h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // The 5-row companion of the 4-row overprint case above.
                    case "通用套打预交收据5行":
                        RepImpl.CreReceiptPrePrint_TD5h(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // The same label text SetRepName sends to CreReceiptPrint_CDSSJX is sent here
                    // to CreReceiptPrePrint_CDSSJX.
                    case "成都上实锦绣物业收款发票":
                        RepImpl.CreReceiptPrePrint_CDSSJX(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break; 
                    // CreReceiptPrePrint_CDSSJXFP; SetRepName's matching label reaches
                    // CreReceiptPrint_CDSSJXFP.
                    case "成都上实锦绣物业最新收款发票":
                        RepImpl.CreReceiptPrePrint_CDSSJXFP(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        
                        break;
                    // Two stacked labels share CreReceiptPrePrint_NpwySj2. The second label's
                    // prefix is routed to CreReceiptPrintB5h in SetRepName for normal receipts.
                    case "北京纳帕溪谷物业预交收据":
                    case "领悦预交收据":
                        RepImpl.CreReceiptPrePrint_NpwySj2(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // A type-"1" request with an unknown name does nothing.
                    default:
                        break;
                        #endregion
                }
            }
            // Refund vouchers for advance payments, with the same six-argument list as the
            // type-"1" block.
            if (strRepType == "3")
            {
                switch (strRepName)
                {
                    #region 预交退款凭据
                    // The generic advance-refund label; every other label in this block carries a
                    // prefix.
                    case "预交退款凭据":
                        RepImpl.CreReceiptRefundPrePrintA(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // This prefix's refund uses CreReceiptRefundPrePrintB, while its
                    // advance-payment receipt above uses CreReceiptPrePrintB4.
                    case "汉龙预交退款凭据":
                        RepImpl.CreReceiptRefundPrePrintB(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptRefundPrePrintB1, paired with CreReceiptPrePrintB1 above.
                    case "汇融物业预交退款凭据":
                        RepImpl.CreReceiptRefundPrePrintB1(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptRefundPrePrintB2, paired with CreReceiptPrePrintB2 above.
                    case "和盟预交退款凭据":
                        RepImpl.CreReceiptRefundPrePrintB2(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptRefundPrePrintC, paired with CreReceiptPrePrintC above.
                    case "清华坊预交退款凭据":
                        RepImpl.CreReceiptRefundPrePrintC(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptRefundPrePrint_LSWY, paired with CreReceiptPrePrint_LSWY above.
                    case "丽盛物业预交退款凭据":
                        RepImpl.CreReceiptRefundPrePrint_LSWY(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptRefundPrePrint_XC, paired with CreReceiptPrePrint_XC above.
                    case "西昌九鼎预交退款凭据":
                        RepImpl.CreReceiptRefundPrePrint_XC(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptRefundPrePrint_CDHJ, paired with CreReceiptPrePrint_CDHJ above.
                    case "成都浩佳预交退款凭据":
                        RepImpl.CreReceiptRefundPrePrint_CDHJ(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // CreReceiptRefundPrePrint_CDTH, paired with CreReceiptPrePrint_CDTH above.
                    case "成都泰和预交退款凭据":
                        RepImpl.CreReceiptRefundPrePrint_CDTH(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserName, LoginUserCode, strReceID);
                        break;
                    // A type-"3" request with an unknown name does nothing.
                    default:
                        break;
                        #endregion
                }
            }
        }

        /// <summary>
        /// 退款凭据
        /// </summary>
        /// <param name="strRepName"></param>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCorpRegionCode"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="LoginUserName"></param>
        /// <param name="strReceID"></param>
        /// <param name="strRepType"></param>
        /// <param name="strReceiptType"></param>
        [WebMethod]
        public void SetRefundRepName(
            string strRepName,
            string LoginSQLConnStr,
            string LoginCorpRegionCode,
            string LoginCommID,
            string LoginUserCode,
            string LoginUserName,
            string strReceID,
            string strRepType,
            string strReceiptType
            )
        {
            // Runs before the report name is matched, as in every other dispatching method.
            RepImpl.CheckLoginSQLConnStr(LoginSQLConnStr);
            // Only two refund labels exist. Their generators take LoginUserCode before
            // LoginUserName, the reverse of the order SetPreRepName passes, so argument order must
            // be checked when copying a call between the two methods.
            switch (strRepName)
            {
                #region 退款凭据
                // The generic refund voucher; its reprint counterpart is CreRefundReceiptPrintAAll
                // in ALLSetRefundRepName.
                case "退款凭据":
                    RepImpl.CreRefundReceiptPrintA(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, LoginUserName, strReceID, strRepType, strReceiptType);
                    break;
                // CreRefundReceiptPrintB; its reprint counterpart is CreRefundReceiptPrintBAll.
                case "和盟退款凭据":
                    RepImpl.CreRefundReceiptPrintB(LoginSQLConnStr, LoginCorpRegionCode, LoginCommID, LoginUserCode, LoginUserName, strReceID, strRepType, strReceiptType);

                    break;
                // Unknown labels do nothing and raise no error.
                default:
                    break;
                    #endregion
            }
        }
        /// <summary>
        /// 退款凭据补打
        /// </summary>
        /// <param name="strRepName"></param>
        /// <param name="ReceID"></param>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="LoginCommID"></param>
        /// <param name="LoginUserCode"></param>
        /// <param name="CommName"></param>
        /// <param name="CorpName"></param>
        /// <param name="UserName"></param>
        [WebMethod]
        public void ALLSetRefundRepName(string strRepName, long ReceID, string LoginSQLConnStr, string LoginCommID, string LoginUserCode, string CommName, string CorpName, string UserName)
        {
            // Same pre-dispatch call; the argument list matches ALLSetRepName without the type
            // flag.
            RepImpl.CheckLoginSQLConnStr(LoginSQLConnStr);
            // Two reprint-list labels, each tied to the refund generator of the same letter in
            // SetRefundRepName.
            switch (strRepName)
            {
                // CreRefundReceiptPrintAAll, the reprint counterpart of CreRefundReceiptPrintA.
                case "退款凭据补打列表":
                    RepImpl.CreRefundReceiptPrintAAll(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // CreRefundReceiptPrintBAll, the reprint counterpart of CreRefundReceiptPrintB.
                case "和盟退款凭据补打列表":
                    RepImpl.CreRefundReceiptPrintBAll(ReceID, LoginSQLConnStr, LoginCommID, LoginUserCode, CommName, CorpName, UserName);
                    break;
                // Unknown list names do nothing.
                default:
                    break;
            }
        }
        /// <summary>
        /// 交费通知单、催缴通知书
        /// </summary>
        /// <param name="strRepName"></param>
        /// <param name="iCreat"></param>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="strCustID"></param>
        /// <param name="strRoomID"></param>
        /// <param name="strCommID"></param>
        /// <param name="strCorpID"></param>
        /// <param name="FeesStateDate"></param>
        /// <param name="FeesEndDate"></param>
        /// <param name="PrintContent"></param>
        /// <param name="IsProperty"></param>
        /// <param name="strCostIDs"></param>
        /// <param name="CorpName"></param>
        /// <param name="CommName"></param>
        /// <param name="UserCode"></param>
        /// <param name="UserName"></param>
        /// <param name="strImage"></param>
        /// <param name="strInscribeName"></param>
        /// <param name="iFeesDueDateType"></param>
        /// <param name="iStartNum"></param>
        [WebMethod]
        public void ALLSetPaymentRepName(
            string strRepName,
            int iCreat,
            string LoginSQLConnStr,
            string strCustID,
            string strRoomID,
            string strCommID,
            string strCorpID,
            string FeesStateDate,
            string FeesEndDate,
            string PrintContent,
            string IsProperty,
            string strCostIDs,
            string CorpName,
            string CommName,
            string UserCode,
            string UserName,
            string strImage,
            string strInscribeName,
            int iFeesDueDateType,
            int iStartNum,
            string MeterStartDate,
            string MeterEndDate,
            long UseRepID,
            string strIsComb,
            string strCompSymbol,
            decimal deAmount,
            string RoomState, string OrderDate)
        {
            // Runs before any community or corporation test.
            RepImpl.CheckLoginSQLConnStr(LoginSQLConnStr);
            // These three community IDs are tested before strCorpID is looked at, so requests from
            // them always get the _133617 generators whatever corporation they belong to. String
            // == compares by value and is false for null, so a null strCommID moves on to the
            // corporation switch.
            if (strCommID == "133617" || strCommID == "122701" || strCommID == "122710")
            {
                // Only the payment-notice name "交费通知单" is handled in this branch; any other
                // strRepName does nothing here, even if the corporation switch below would have
                // handled it.
                switch (strRepName)
                {
                    #region 交费通知单
                    case "交费通知单":
                        // iCreat 1 builds the notice per room and passes strRoomID; 2 builds it
                        // per customer, with a generator that takes strImage instead of strRoomID.
                        // Any other value matches no case and nothing is generated.
                        switch (iCreat)
                        {
                            case 1:
                                //按房间
                                RepImpl.CrePaymentRepName_Room_133617(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                break;

                            // The customer variant omits strRoomID and adds strImage after
                            // UserCode, so its positional list differs from the room call by two
                            // places.
                            case 2: //按客户
                                RepImpl.CrePaymentRepName_CustName_133617(LoginSQLConnStr, strCustID, strCommID, strCorpID,
                                FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                break;

                        }
                        break;
                    #endregion
                    default:
                        break;
                }

            }
            else
            {
                // The corporation ID is compared as a string, so "01000" or " 1000" would not
                // match "1000" and would reach the default branch, which uses the 1853 generators.
                // A null strCorpID matches no label and goes to default as well.
                switch (strCorpID)
                {
                    case "1000":
                        // As in every corporation case, only "交费通知单" is recognised; other report
                        // names do nothing.
                        switch (strRepName)
                        {
                            #region 交费通知单 
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    // Corporation 1000 uses the base CrePaymentRepName_Room and
                                    // _CustName generators, which, like RoomYH, also receive
                                    // RoomState as their last argument. Corporations 1241 and 1264
                                    // reuse these base generators.
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName,
                                        iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount,RoomState);
                                        break;
                                    // The base customer generator omits strRoomID, adds strImage
                                    // and still ends with RoomState.
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_CustName(LoginSQLConnStr, strCustID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage,
                                        strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount, RoomState);
                                        break;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        break;
                    #region 1753
                    // Corporation 1753 calls CrePaymentRepName_RoomYH in both modes. The
                    // per-customer call therefore still passes strRoomID and RoomState exactly as
                    // the client sent them.
                    case "1753":
                        switch (strRepName)
                        {
                            #region 交费通知单
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_RoomYH(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount, RoomState);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_RoomYH(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount, RoomState);
                                        break;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1206
                    // Corporation 1206 calls CrePaymentRepName_Room1206 for both modes, so iCreat
                    // 1 and 2 produce identical calls.
                    case "1206":
                        switch (strRepName)
                        {
                            #region 交费通知单 
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room1206(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Room1206(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1227
                    // Corporation 1227 calls CrePaymentRepName_Room_WsD for both modes.
                    case "1227":
                        switch (strRepName)
                        {
                            #region 交费通知单
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room_WsD(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Room_WsD(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1244
                    // Corporation 1244 calls CrePaymentRepName_Room_FCH for both modes; its
                    // arrearage notices also use an FCH generator.
                    case "1244":
                        switch (strRepName)
                        {
                            #region 交费通知单
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room_FCH(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Room_FCH(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1210
                    // Corporation 1210 is one of the corporations with distinct room and customer
                    // generators; the customer one drops strRoomID and takes strImage.
                    case "1210":
                        switch (strRepName)
                        {
                            #region 交费通知单
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room_SDDS(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_CustName_SDDS(LoginSQLConnStr, strCustID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1249
                    // Corporation 1249 calls CrePaymentRepName_Room_1249 for both modes.
                    case "1249":
                        switch (strRepName)
                        {
                            #region 交费通知单 
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room_1249(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Room_1249(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1264
                    // Corporation 1264 is the only case that also branches on community ID.
                    case "1264":
                        switch (strRepName)
                        {
                            #region 交费通知单
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        // Inside corporation 1264, only community 126402 uses
                                        // CrePaymentRepName_Room_Wes, which takes no RoomState.
                                        // Equals is called on strCommID, so a null community ID
                                        // throws NullReferenceException here instead of falling
                                        // through.
                                        if (strCommID.Equals("126402"))
                                        {
                                            // The _Wes generator receives the same argument list
                                            // as most corporation-specific room generators, ending
                                            // with deAmount.
                                            RepImpl.CrePaymentRepName_Room_Wes(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                            FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        }
                                        else
                                        {
                                            //按房间
                                            RepImpl.CrePaymentRepName_Room(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                            FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount, RoomState);
                                        }

                                        // Other communities of corporation 1264 have already been
                                        // handled by the base room generator, the same one
                                        // corporation 1000 uses, with RoomState.
                                        break;
                                    case 2: //按客户
                                        // Per-customer requests follow the same community split
                                        // and still call room generators, so for this corporation
                                        // iCreat 1 and 2 produce the same calls.
                                        if (strCommID.Equals("126402"))
                                        {
                                            RepImpl.CrePaymentRepName_Room_Wes(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                            FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        }
                                        else
                                        {
                                            // Even for a per-customer request, strRoomID is
                                            // forwarded to the base room generator unchanged.
                                            RepImpl.CrePaymentRepName_Room(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                            FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount, RoomState);
                                        }

                                        break;

                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1289
                    // Corporation 1289 calls CrePaymentRepName_Room1289 for both modes.
                    case "1289":
                        switch (strRepName)
                        {
                            #region 交费通知单 
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room1289(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Room1289(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1276
                    // Corporation 1276 calls CrePaymentRepName_Room1276 for both modes.
                    case "1276":
                        switch (strRepName)
                        {
                            #region 交费通知单
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room1276(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent,IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Room1276(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1277
                    // Corporation 1277 calls CrePaymentRepName_Room1277 for both modes.
                    case "1277":
                        switch (strRepName)
                        {
                            #region 交费通知单
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room1277(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum,UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Room1277(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1215
                    // Corporation 1215 has separate room and customer generators, but unlike the
                    // base customer generator, Cust1215 still receives strRoomID and takes no
                    // strImage.
                    case "1215":
                        switch (strRepName)
                        {
                            #region 交费通知单
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room1215(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Cust1215(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1204
                    // Corporation 1204 calls CrePaymentRepName_Room1204 for both modes.
                    case "1204":
                        switch (strRepName)
                        {
                            #region 交费通知单 1204
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room1204(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Room1204(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1218
                    // CrePaymentRepName_Room1218 is shared with corporation 1529 below, so a
                    // change to it affects both corporations.
                    case "1218":
                        switch (strRepName)
                        {
                            #region 交费通知单
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room1218(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Room1218(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1529
                    // Corporation 1529 has no generator of its own and uses
                    // CrePaymentRepName_Room1218 in both modes.
                    case "1529":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room1218(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Room1218(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1295
                    // Corporation 1295 calls CrePaymentRepName_Room1295 for both modes.
                    case "1295":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room1295(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Room1295(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1296
                    // Corporation 1296 splits modes; Cust1296 follows the base customer signature,
                    // without strRoomID and with strImage.
                    case "1296":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room1296(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Cust1296(LoginSQLConnStr, strCustID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region  1337
                    // Corporation 1337 calls CrePaymentRepName_CustName_JKMY in both modes, and
                    // that generator receives strRoomID even though its name refers to customers.
                    case "1337":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按客户
                                        RepImpl.CrePaymentRepName_CustName_JKMY(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_CustName_JKMY(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1293
                    // Corporation 1293 calls CrePaymentRepName_Room1293 for both modes; its
                    // arrearage notices use the _YXWY generator.
                    case "1293":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room1293(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Room1293(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1241
                    // Corporation 1241 reuses the base room and customer generators of corporation
                    // 1000, including RoomState.
                    case "1241":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount, RoomState);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_CustName(LoginSQLConnStr, strCustID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount, RoomState);
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1253
                    // Corporation 1253 calls CrePaymentRepName_Room1253 for both modes.
                    case "1253":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room1253(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Room1253(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1292
                    // CrePaymentRepName_Room1292 is shared with corporations 1638 and 1614 below,
                    // three corporations in all.
                    case "1292":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room1292(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Room1292(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1638
                    // Corporation 1638 prints through CrePaymentRepName_Room1292 in both modes.
                    // Report names other than "交费通知单" match nothing in the inner switch and do
                    // nothing.
                    case "1638":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        // Same call and arguments as corporation 1292's room
                                        // route.
                                        RepImpl.CrePaymentRepName_Room1292(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2:
                                        RepImpl.CrePaymentRepName_Room1292(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                        }
                        break;
                    #endregion
                    #region 1614
                    // Corporation 1614 is the third user of CrePaymentRepName_Room1292.
                    case "1614":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        // Same call as corporation 1638's; only strCorpID, which
                                        // is forwarded, tells the generator which corporation
                                        // asked.
                                        RepImpl.CrePaymentRepName_Room1292(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2:
                                        RepImpl.CrePaymentRepName_Room1292(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                        }
                        break;
                    #endregion
                    #region 1382
                    // Corporation 1382 splits modes; Cust1382 follows the base customer signature
                    // with strImage and without strRoomID.
                    case "1382":
                        switch (strRepName)
                        {
                            #region 交费通知单
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room1382(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        // The customer call passes strImage after UserCode,
                                        // matching the base customer signature.
                                        RepImpl.CrePaymentRepName_Cust1382(LoginSQLConnStr, strCustID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1329
                    // Corporation 1329 splits modes in the same way as 1382.
                    case "1329":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        // Room variant with the common twenty-argument list ending
                                        // in deAmount.
                                        RepImpl.CrePaymentRepName_Room1329(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2:
                                        // Customer variant without strRoomID and with strImage.
                                        RepImpl.CrePaymentRepName_Cust1329(LoginSQLConnStr, strCustID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                        }
                        break;
                    #endregion
                    #region 1415
                    // Corporation 1415 calls CrePaymentRepName_Room1415 for both modes; its
                    // arrearage notices go through CreateArrearageReport.
                    case "1415":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        RepImpl.CrePaymentRepName_Room1415(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2:
                                        RepImpl.CrePaymentRepName_Room1415(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                        }
                        break;
                    #endregion
                    #region 1409
                    // Corporation 1409 calls CrePaymentRepName_Room1409 for both modes.
                    case "1409":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        //按房间
                                        RepImpl.CrePaymentRepName_Room1409(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2: //按客户
                                        RepImpl.CrePaymentRepName_Room1409(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region 1331
                    // Corporation 1331 calls CrePaymentRepName_Room1331 for both modes.
                    case "1331":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        RepImpl.CrePaymentRepName_Room1331(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2:
                                        RepImpl.CrePaymentRepName_Room1331(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                        }
                        break;
                    #endregion
                    #region 1304
                    // Corporation 1304 calls CrePaymentRepName_Room1304 for both modes.
                    case "1304":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        RepImpl.CrePaymentRepName_Room1304(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2:
                                        RepImpl.CrePaymentRepName_Room1304(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                        }
                        break;
                    #endregion
                    #region 1469
                    // Corporation 1469 splits modes, but Cust1469 keeps strRoomID and takes no
                    // strImage.
                    case "1469":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        RepImpl.CrePaymentRepName_Room1469(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2:
                                        RepImpl.CrePaymentRepName_Cust1469(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                        }
                        break;
                    #endregion
                    #region 1456  1267
                    // Two stacked corporation IDs share the 1267 generators; a request from either
                    // gets identical calls.
                    case "1267":
                    case "1456":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        // Room variant shared by corporations 1267 and 1456.
                                        RepImpl.CrePaymentRepName_Room1267(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2:
                                        // Customer variant that keeps strRoomID, shared by
                                        // corporations 1267 and 1456.
                                        RepImpl.CrePaymentRepName_Cust1267(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                        }
                        break;
                    #endregion
                    #region 1240
                    // Corporation 1240 splits modes; its arrearage notices use the FCH generator.
                    case "1240":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        RepImpl.CrePaymentRepName_Room1240(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2:
                                        RepImpl.CrePaymentRepName_Cust1240(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                        }
                        break;
                    #endregion
                    #region 1853
                    // The 1853 generators here are also the fallback for the default branch below,
                    // so changing them affects every corporation that has no case of its own.
                    case "1853":
                        switch (strRepName)
                        {
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        RepImpl.CrePaymentRepName_Room1853(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                    case 2:
                                        RepImpl.CrePaymentRepName_Cust1853(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                        FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        break;
                                }
                                break;
                        }
                        break;
                    #endregion
                    // Any corporation not listed above ends here. For example, strCorpID "9999"
                    // with iCreat 2 and a CorpName containing neither substring calls
                    // CrePaymentRepName_Cust1853. Adding a case above takes a corporation out of
                    // this fallback.
                    default:
                        switch (strRepName)
                        {

                            // "交费通知单" is the only name handled; iCreat values other than 1 and 2
                            // produce nothing.
                            case "交费通知单":
                                switch (iCreat)
                                {
                                    case 1:
                                        // The substring tests run in order, so a CorpName
                                        // containing both substrings takes the first branch.
                                        // Contains is ordinal and case-sensitive, and a null
                                        // CorpName throws NullReferenceException before any
                                        // generator runs. The first branch is the only call here
                                        // that passes OrderDate, and it puts UserName right after
                                        // UserCode; the second branch passes UserName last.
                                        if (CorpName.Contains("诺德"))
                                            RepImpl.CrePaymentRepNameND_Room6008(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                            FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, UserName, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount, OrderDate);
                                        else if (CorpName.Contains("长信"))
                                            RepImpl.CrePaymentRepNameCX_Room1853(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                            FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount, UserName);
                                        else
                                            RepImpl.CrePaymentRepName_Room1853(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                            FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);
                                        // Names without either substring have already gone to
                                        // CrePaymentRepName_Room1853, the same call corporation
                                        // 1853 makes.
                                        break;
                                    // The per-customer path repeats the same substring order and
                                    // argument placement with the _Cust generators, all of which
                                    // still receive strRoomID.
                                    case 2:
                                        if (CorpName.Contains("诺德"))
                                            RepImpl.CrePaymentRepNameND_Cust6008(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                            FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, UserName, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount, OrderDate);
                                        else if (CorpName.Contains("长信"))
                                            RepImpl.CrePaymentRepNameCX_Cust1853(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                            FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount, UserName);

                                        else
                                            RepImpl.CrePaymentRepName_Cust1853(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                            FeesStateDate, FeesEndDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strInscribeName, iFeesDueDateType, iStartNum, UseRepID, strIsComb, strCompSymbol, deAmount);

                                        // Without either substring, the fallback is
                                        // CrePaymentRepName_Cust1853, as for corporation 1853
                                        // itself.
                                        break;
                                }
                                // Other report names do nothing in the default branch.
                                break;

                        }
                        // Leaves the default branch; no corporation case falls through into
                        // another.
                        break;
                }
            }
        }




        /// <summary>
        /// 打印欠费单
        /// </summary>
        /// <param name="iCreat"></param>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="strCustID"></param>
        /// <param name="strRoomID"></param>
        /// <param name="strCommID"></param>
        /// <param name="strCorpID"></param>
        /// <param name="FeesStateDate"></param>
        /// <param name="PrintContent"></param>
        /// <param name="IsProperty"></param>
        /// <param name="strCostIDs"></param>
        /// <param name="strImage"></param>
        /// <param name="CommName"></param>
        /// <param name="CorpName"></param>
        /// <param name="UserCode"></param>
        /// <param name="strInscribeName"></param>
        [WebMethod]
        public void ALLSetArrearageRepName(
            int iCreat,
            string LoginSQLConnStr,
            string strCustID,
            string strRoomID,
            string strCommID,
            string strCorpID,
            string FeesStateDate,
            string PrintContent,
            string IsProperty,
            string strCostIDs,
            string CorpName,
            string CommName,
            string UserCode,
            string strImage,
            string strInscribeName
            )
        {
            // Runs before any community or corporation test.
            RepImpl.CheckLoginSQLConnStr(LoginSQLConnStr);
            // Communities 145101 and 145102 are checked first and use CreArrearageRepName_FCH in
            // both modes, the same generator corporations 1244 and 1240 use below. Because of this
            // precedence, their strCorpID is never examined.
            if (strCommID == "145101" || strCommID == "145102")
            {
                // There is no report-name parameter, so this method only selects among arrearage
                // generators. iCreat values other than 1 and 2 produce nothing. Every generator
                // here takes the same fourteen arguments, including strRoomID and strImage, and
                // receives FeesStateDate but no end date.
                switch (iCreat)
                {
                    case 1:
                        //按房间
                        RepImpl.CreArrearageRepName_FCH(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                        FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                        break;
                    case 2: //按客户
                        RepImpl.CreArrearageRepName_FCH(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                        FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                        break;

                }
            }
            else
            {
                // String comparison on strCorpID; a null or unlisted ID goes to the default branch
                // and the _ALL generators.
                switch (strCorpID)
                {
                    #region 1244
                    // Corporation 1244 uses the FCH generator for both modes.
                    case "1244":
                        switch (iCreat)
                        {
                            case 1:
                                RepImpl.CreArrearageRepName_FCH(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                            case 2: //按客户
                                RepImpl.CreArrearageRepName_FCH(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;

                        }
                        break;
                    #endregion
					#region 1240
                    // Corporation 1240 also uses the FCH generator for both modes.
                    case "1240":
                        switch (iCreat)
                        {
                            case 1:
                                RepImpl.CreArrearageRepName_FCH(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                            case 2: //按客户
                                RepImpl.CreArrearageRepName_FCH(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;

                        }
                        break;
                    #endregion
                    #region 1337
                    // Corporation 1337 uses CreArrearageRepName_SDHT for both modes; its payment
                    // notices use the JKMY generator instead.
                    case "1337":
                        switch (iCreat)
                        {
                            case 1:
                                //按客户
                                RepImpl.CreArrearageRepName_SDHT(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                            case 2: //按客户
                                RepImpl.CreArrearageRepName_SDHT(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage,
                                strInscribeName);

                                break;
                        }
                        break;
                    #endregion
                    #region 1215
                    // CreArrearageRepName_CXWY is shared with corporation 1811 below.
                    case "1215":
                        switch (iCreat)
                        {
                            case 1:
                                //按房间
                                RepImpl.CreArrearageRepName_CXWY(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                            case 2: //按客户
                                RepImpl.CreArrearageRepName_CXWY(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                        }
                        break;
                    #endregion
                    #region 1811
                    // Corporation 1811 has no payment-notice case of its own but gets the CXWY
                    // arrearage generator here.
                    case "1811":
                        switch (iCreat)
                        {
                            case 1:
                                //按房间
                                RepImpl.CreArrearageRepName_CXWY(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                            case 2: //按客户
                                RepImpl.CreArrearageRepName_CXWY(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                        }
                        break;
                    #endregion
                    #region 1293
                    // Corporation 1293 uses CreArrearageRepName_YXWY for both modes.
                    case "1293":
                        switch (iCreat)
                        {
                            case 1:
                                //按房间
                                RepImpl.CreArrearageRepName_YXWY(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                            case 2: //按客户
                                RepImpl.CreArrearageRepName_YXWY(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                        }
                        break;
                    #endregion
                    #region 1415
                    // CreateArrearageReport breaks the CreArrearageRepName_ naming but takes the
                    // same fourteen arguments.
                    case "1415":
                        switch (iCreat)
                        {
                            case 1:
                                // Same call for both modes; only iCreat 1 or 2 reaches it.
                                RepImpl.CreateArrearageReport(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                            case 2: //按客户
                                RepImpl.CreateArrearageReport(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                        }
                        break;
                    #endregion
                    #region 1753 物业
                    // Corporation 1753 has distinct room and customer generators; both still
                    // receive strRoomID.
                    case "1753":
                        switch (iCreat)
                        {
                            case 1:
                                //按房间
                                RepImpl.CreArrearageRepName_Room_1753(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                            case 2://按客户
                                RepImpl.CreArrearageRepName_CustName_1753(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);

                                break;
                        }
                        break;
                    #endregion
                    #region 1000
                    // Corporation 1000 has distinct _XH room and customer generators.
                    case "1000":
                        switch (iCreat)
                        {
                            case 1:
                                //按房间
                                RepImpl.CreArrearageRepName_Room_XH(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                            case 2://按客户
                                RepImpl.CreArrearageRepName_CustName_XH(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);

                                break;
                        }
                        break;
                    #endregion
                    #region 所有公司的催欠
                    // Calls the same _ALL generators as the default branch below, so this
                    // corporation is treated like any unlisted one.
                    case "2163":
                        switch (iCreat)
                        {
                            case 1:
                                RepImpl.CreArrearageRepName_Room_ALL(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                            case 2://按客户
                                RepImpl.CreArrearageRepName_CustName_ALL(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                        }
                        break;
                    // Null, unlisted and mistyped corporation IDs land here and use the _ALL
                    // generators; iCreat outside 1 and 2 still produces nothing.
                    default:
                        //其他公司
                        switch (iCreat)
                        {
                            case 1:
                                RepImpl.CreArrearageRepName_Room_ALL(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                            case 2://按客户
                                RepImpl.CreArrearageRepName_CustName_ALL(LoginSQLConnStr, strCustID, strRoomID, strCommID, strCorpID,
                                FeesStateDate, PrintContent, IsProperty, strCostIDs, CorpName, CommName, UserCode, strImage, strInscribeName);
                                break;
                        }
                        break;
                        #endregion
                }
            }
        }
        [WebMethod]
        public void ALLSetPrecStatementsRepName()
        {

        }
        #endregion

    }
}
