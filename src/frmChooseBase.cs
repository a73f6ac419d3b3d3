/*
 * Shared layout for the picker dialogs. A derived form passes its list control and title to
 * InitializeComponent, which places the control above OK and Cancel. OK sets DialogResult.OK
 * unless a subclass overrides btnOK_Click to require a selection first.
 */
namespace ELBEREX.OutpatientEMREdit
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// 选择对话框的共同布局：一个列表或树，确定和取消
    /// </summary>
    public class frmChooseBase : Form
    {
        protected Button btnOK = new Button();
        protected Button btnCancel = new Button();

        protected void InitializeComponent(Control ctlList, string strText)
        {
            ctlList.Location = new Point(8, 8);
            ctlList.Size = new System.Drawing.Size(245, 275);
            this.btnOK.Location = new Point(93, 289);
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "确定";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Location = new Point(178, 289);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            base.ClientSize = new System.Drawing.Size(261, 320);
            base.Controls.Add(ctlList);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnCancel);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = strText;
        }

        protected virtual void btnOK_Click(object sender, EventArgs e)
        {
            base.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
    }
}
