/*
 * Lets the user pick a record template from a tree and hands the chosen template back to the
 * caller. The caller must set the class code and file number first, because the Load handler uses
 * them to fill the tree through EMREditBLL.fillTreeTempletFile. It fills once for the department's
 * templates and once for the shared '99' ones. OK or a double-click accepts only a non-folder node
 * and stores its mr_templet_info tag, which getTempletInfo then returns. The Find button runs a
 * code lookup and selects the matching node through a recursive search.
 */
namespace ELBEREX.OutpatientEMREdit
{
    using ELBEREX.EmrSysCom;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class frmTempletSel : Form
    {
        private IContainer components;
        private Button btnCancel;
        private Button btnOK;
        private Button btnQuery;
        private ImageList imageList1;
        /// <summary>
        /// Stays null unless OK accepts a template node.
        /// </summary>
        private mr_templet_info m_mr_templet_info;
        /// <summary>
        /// Checked with the class code on load. A value of 0 with class AC triggers the houseman
        /// check.
        /// </summary>
        private int m_nFileNo;
        private string m_strClassCode = "";
        private bool _ShowTime;
        private bool _bShowTitle;
        private TreeView tvTempletTree;

        public frmTempletSel()
        {
            this.InitializeComponent();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            TreeNode selectedNode = this.tvTempletTree.SelectedNode;
            // Image index 0 is the folder icon, so folders and an empty selection are ignored and
            // the dialog stays open.
            if ((selectedNode != null) && (selectedNode.ImageIndex != 0))
            {
                this.m_mr_templet_info = (mr_templet_info) selectedNode.Tag;
                base.DialogResult = System.Windows.Forms.DialogResult.OK;
                base.Close();
            }
        }

        private void btnQuery_Click(object sender, EventArgs e)
        {
            string strDeptCode = EmrSysPubVar.getStandardDeptCode();
            // Matches templates marked '*', the exact department, or the department code with its
            // last two characters replaced by 99 through Oracle ||. For example, 0312 also matches
            // 0399. A department code shorter than two characters makes Substring throw.
            string strSql = "select mr_code,mr_name from mr_templet_index t  where t.mr_attr = '1' and t.mr_class = '" + EscapeSql(this.m_strClassCode) + "' and t.file_flag = 3 and (t.dept_code = '*' or t.dept_code = '" + EscapeSql(strDeptCode) + "' or t.dept_code ='" + EscapeSql(strDeptCode.Substring(0, strDeptCode.Length - 2)) + "'||'99') order by mr_code";
            codeStruc objCodeStruc = EmrSysPubFunction.openCodeInput(strSql);
            if (!string.IsNullOrEmpty(objCodeStruc.codeitem))
            {
                // Roots are searched in order, and the first match is selected and focused. No
                // match leaves the selection unchanged.
                foreach (TreeNode rootNode in this.tvTempletTree.Nodes)
                {
                    TreeNode nodeToFind = this.FindTemplet(rootNode, objCodeStruc.codeitem);
                    if (nodeToFind != null)
                    {
                        this.tvTempletTree.SelectedNode = nodeToFind;
                        this.tvTempletTree.Focus();
                        return;
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private TreeNode FindTemplet(TreeNode tnParent, string strMrCode)
        {
            if (tnParent == null)
            {
                return null;
            }
            // Matches by the runtime type's full name and the template's mr_code. The parent is
            // tested before its children, so the search is depth-first pre-order and returns null
            // when nothing matches.
            if (((tnParent.Tag != null) && (tnParent.Tag.GetType().ToString() == "ELBEREX.EmrSysCom.mr_templet_info")) && (((mr_templet_info) tnParent.Tag).mr_code == strMrCode))
            {
                return tnParent;
            }
            TreeNode nodeToFind = null;
            foreach (TreeNode childNode in tnParent.Nodes)
            {
                nodeToFind = this.FindTemplet(childNode, strMrCode);
                if (nodeToFind != null)
                {
                    return nodeToFind;
                }
            }
            return nodeToFind;
        }

        private void frmTempletSel_Load(object sender, EventArgs e)
        {
            TreeNode parentNode = null;
            // Codes are the class code, the department code and two more characters. For example,
            // class AC with department 0312 gives prefix AC0312 and length 8, then AC99 and length
            // 6. parentNode is passed by ref, so both fills share it.
            string strMrCodePrefix = this.m_strClassCode + EmrSysPubVar.getStandardDeptCode();
            EMREditBLL.fillTreeTempletFile(ref this.tvTempletTree, ref parentNode, this.m_strClassCode, strMrCodePrefix, strMrCodePrefix.Length + 2, this.m_nFileNo);
            strMrCodePrefix = this.m_strClassCode + "99";
            EMREditBLL.fillTreeTempletFile(ref this.tvTempletTree, ref parentNode, this.m_strClassCode, strMrCodePrefix, strMrCodePrefix.Length + 2, this.m_nFileNo);
            // Class AC with file number 0 and a non-empty houseman ID shows a warning, which says
            // the first course record must be written by a licensed doctor of this hospital, then
            // closes the form.
            if ((this.m_strClassCode.Equals("AC") && (this.m_nFileNo == 0)) && (EmrSysPubVar.getHouseManID().Length > 0))
            {
                System.Windows.Forms.MessageBox.Show("首次病程记录必须是本院执业资格医师书写！", "提示信息");
                base.Close();
            }
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager manager = new ComponentResourceManager(typeof(frmTempletSel));
            this.tvTempletTree = new TreeView();
            this.imageList1 = new ImageList(this.components);
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.btnQuery = new Button();
            base.SuspendLayout();
            this.tvTempletTree.HideSelection = false;
            this.tvTempletTree.ImageIndex = 0;
            this.tvTempletTree.ImageList = this.imageList1;
            this.tvTempletTree.Location = new Point(8, 8);
            this.tvTempletTree.Name = "tvTempletTree";
            this.tvTempletTree.SelectedImageIndex = 0;
            this.tvTempletTree.Size = new System.Drawing.Size(245, 275);
            this.tvTempletTree.TabIndex = 0;
            this.tvTempletTree.DoubleClick += new EventHandler(this.tvTempletTree_DoubleClick);
            this.imageList1.ImageStream = (ImageListStreamer) manager.GetObject("imageList1.ImageStream");
            this.imageList1.TransparentColor = Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "FOLDRS01.ICO");
            this.imageList1.Images.SetKeyName(1, "NOTE12.ICO");
            this.btnOK.Location = new Point(93, 289);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new Point(178, 289);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.btnQuery.Location = new Point(8, 289);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new System.Drawing.Size(75, 23);
            this.btnQuery.TabIndex = 3;
            this.btnQuery.Text = "查找";
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new EventHandler(this.btnQuery_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(261, 320);
            base.Controls.Add(this.btnQuery);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.tvTempletTree);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "frmTempletSel";
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "模板选择";
            base.Load += new EventHandler(this.frmTempletSel_Load);
            base.ResumeLayout(false);
        }

        private void tvTempletTree_DoubleClick(object sender, EventArgs e)
        {
            // A double-click follows the same rules as OK.
            this.btnOK_Click(sender, e);
        }

        private static string EscapeSql(string strValue)
        {
            return strValue == null ? null : strValue.Replace("'", "''");
        }

        public mr_templet_info getTempletInfo()
        {
            return this.m_mr_templet_info;
        }

        public void setClassCode(string strClassCode)
        {
            this.m_strClassCode = strClassCode;
        }

        public void setFileNo(int nFileNo)
        {
            this.m_nFileNo = nFileNo;
        }

        public bool ShowTime
        {
            get
            {
                return this._ShowTime;
            }
        }

        public bool ShowTitle
        {
            get
            {
                return this._bShowTitle;
            }
        }
    }
}
