/*
 * Keyword template picker. setMrCode fills a tree under the given code. OK or a double-click takes
 * the selected node's Tag as the chosen mr_templet_info, which the caller reads with
 * getTempletInfo after the dialog returns OK.
 */
namespace ELBEREX.OutpatientEMREdit
{
    using System;
    using System.Windows.Forms;
    using ELBEREX.EmrSysCom;

    /// <summary>
    /// 关键词模板选择
    /// </summary>
    public class frmChooseKeyword : frmChooseBase
    {
        private TreeView tvKeyword = new TreeView();
        private mr_templet_info m_mr_templet_info;

        public frmChooseKeyword()
        {
            this.tvKeyword.Name = "tvKeyword";
            this.tvKeyword.HideSelection = false;
            this.tvKeyword.DoubleClick += new EventHandler(this.btnOK_Click);
            base.InitializeComponent(this.tvKeyword, "关键词模板");
        }

        public void setMrCode(string strMrCode)
        {
            TreeNode parentNode = null;
            EMREditMrPadBLL.fillTreeEmrKeywordItem(ref this.tvKeyword, ref parentNode, strMrCode, strMrCode.Length + 2, strMrCode);
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            if (this.tvKeyword.SelectedNode != null)
            {
                // Every node's Tag must hold an mr_templet_info, or the cast throws. With no
                // selected node the dialog stays open.
                this.m_mr_templet_info = (mr_templet_info) this.tvKeyword.SelectedNode.Tag;
                base.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        public mr_templet_info getTempletInfo()
        {
            // Stays null until OK succeeds with a selection.
            return this.m_mr_templet_info;
        }
    }
}
