/*
 * Staff picker. The constructor queries USER_NAME for the session's department, ordered by
 * DB_USER, and lists the names with checkboxes. getManList joins the checked names with 、 in list
 * order, and returns an empty string when none is checked.
 */
namespace ELBEREX.OutpatientEMREdit
{
    using System.Data;
    using System.Linq;
    using System.Windows.Forms;
    using ELBEREX.EmrSysCom;
    using ELBEREX.EmrSysDAL;

    /// <summary>
    /// 人员名单：本科室人员，勾选后以“、”连接
    /// </summary>
    public class frmChooseMan : frmChooseBase
    {
        private CheckedListBox clbMan = new CheckedListBox();

        public frmChooseMan()
        {
            this.clbMan.Name = "clbMan";
            // CheckOnClick lets one click toggle a name instead of selecting it first.
            this.clbMan.CheckOnClick = true;
            base.InitializeComponent(this.clbMan, "人员名单");
            string strSql = "SELECT USER_NAME FROM STAFF_DICT WHERE DEPT_CODE = $1 ORDER BY DB_USER";
            // The department code is read when the form is created, so a later change to the
            // session needs a new form.
            foreach (DataRow dr in DALUse.Query(strSql, EmrSysPubVar.getDeptCode()).Tables[0].Rows)
            {
                this.clbMan.Items.Add(dr["USER_NAME"].ToString());
            }
        }

        public string getManList()
        {
            return string.Join("、", this.clbMan.CheckedItems.Cast<string>());
        }
    }
}
