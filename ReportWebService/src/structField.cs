using System.Web;
using System.Runtime.Serialization.Json;
using System.Web.Services;
using System.Data.SqlClient;            //For SqlClient classes
using System.Data.OleDb;                //For OleDb classes (used by Excel and Access)
using System.Data.Odbc;                 //for odbc class (used by Oracle)
using DBComTables;
using System.Xml.XPath;
using Dapper;

namespace ReportWebService
{
    #region --structField struct--

    /// <summary>
    /// Mutable value type: copies (assignment, passing, reading from a list) carry their own
    /// fields, so changing a copy leaves the original unchanged.
    /// </summary>
    public struct structField
    {
        public string FieldSign;       //欄位標示
        public string FieldName;       //欄位名稱
        public string FieldDateType;   //欄位資料型態
        public string FieldValue;      //欄位內容子
        /// <summary>
        /// Defaults to 0 when not set.
        /// </summary>
        public int FieldWidth;         //欄位寬度
    }
    #endregion

}
