using BusinessRule;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;

namespace ReportWebService
{
    /// <summary>
    /// 提供WEB Services 给其它系统调用。
    /// </summary>
    public class Service1 : System.Web.Services.WebService
    {
        /// <summary>
        /// Nothing in this class assigns components, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Service1()
        {
            // The designer method is empty, so construction does no setup beyond the base
            // WebService.
            InitializeComponent();
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The null check keeps Dispose from throwing while components is unset.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
