/*
 * Modal picker over a two-column DataTable. Typing in the filter box rebuilds the list with the
 * rows whose first or second column contains the text. OK or a double-click copies the selected
 * row into a codeStruc, which the caller reads after the dialog closes.
 */
namespace ELBEREX.EmrSysCom
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// 代码录入框：按输入过滤，确定后返回选中的代码和名称
	/// </summary>
	public class frmCodeInput : Form
	{
		private DataTable m_dtCode;
		private codeStruc m_codeStruc;
		private TextBox txtFilter;
		private ListView lvCode;
		private Button btnOK;
		private Button btnCancel;

		/// <summary>
		/// The struct is cleared before the form is built. fillCode must run after
		/// InitializeComponent because it reads txtFilter.
		/// </summary>
		public frmCodeInput(DataTable dtCode)
		{
			this.m_dtCode = dtCode;
			this.m_codeStruc.codeitem = "";
			this.m_codeStruc.codename = "";
			this.InitializeComponent();
			this.fillCode();
		}

		private void InitializeComponent()
		{
			this.txtFilter = new TextBox();
			this.lvCode = new ListView();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.txtFilter.Name = "txtFilter";
			this.txtFilter.Location = new Point(8, 8);
			this.txtFilter.Size = new Size(300, 21);
			this.txtFilter.TextChanged += new EventHandler(this.txtFilter_TextChanged);
			this.lvCode.Name = "lvCode";
			this.lvCode.Location = new Point(8, 36);
			this.lvCode.Size = new Size(300, 240);
			this.lvCode.View = View.Details;
			this.lvCode.FullRowSelect = true;
			this.lvCode.MultiSelect = false;
			this.lvCode.HideSelection = false;
			this.lvCode.Columns.Add("代码", 100);
			this.lvCode.Columns.Add("名称", 180);
			this.lvCode.DoubleClick += new EventHandler(this.btnOK_Click);
			this.btnOK.Name = "btnOK";
			this.btnOK.Location = new Point(152, 284);
			this.btnOK.Text = "确定";
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Location = new Point(233, 284);
			this.btnCancel.Text = "取消";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.ClientSize = new Size(316, 316);
			this.Controls.Add(this.txtFilter);
			this.Controls.Add(this.lvCode);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "代码录入";
		}

		private void fillCode()
		{
			string strFilter = this.txtFilter.Text.Trim();
			this.lvCode.Items.Clear();
			// An empty filter matches every row, since every string contains the empty string.
			// Matching is ordinal and case-sensitive.
			foreach (DataRow dr in this.m_dtCode.Rows)
			{
				string strCode = dr[0].ToString();
				string strName = dr[1].ToString();
				if (strCode.Contains(strFilter) || strName.Contains(strFilter))
				{
					this.lvCode.Items.Add(new ListViewItem(new string[] { strCode, strName }));
				}
			}
			if (this.lvCode.Items.Count > 0)
			{
				// The first match is preselected, so Enter, through AcceptButton, picks it without
				// a click.
				this.lvCode.Items[0].Selected = true;
			}
		}

		private void txtFilter_TextChanged(object sender, EventArgs e)
		{
			this.fillCode();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// With nothing selected, OK does nothing and the dialog stays open.
			if (this.lvCode.SelectedItems.Count > 0)
			{
				this.m_codeStruc.codeitem = this.lvCode.SelectedItems[0].SubItems[0].Text;
				this.m_codeStruc.codename = this.lvCode.SelectedItems[0].SubItems[1].Text;
				this.DialogResult = DialogResult.OK;
			}
		}

		public codeStruc getCodeStruc()
		{
			return this.m_codeStruc;
		}
	}
}
