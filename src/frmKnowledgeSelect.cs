/*
 * Single-instance knowledge picker. getInstance reuses one form until it is disposed. setEmrPad
 * names the pad to write into, setKnowledgeName sets the title and setKnowledgeID reloads the tree
 * for a class. On OK or a double-click, a selected node with non-empty Tag text is inserted into
 * that pad and the dialog closes; a node whose Tag text is empty leaves it open.
 */
namespace ELBEREX.OutpatientEMREdit
{
    using System;
    using System.Windows.Forms;
    using ELBEREX.EmrSysUserCtl;

    /// <summary>
    /// 临床知识库：选中有内容的条目，插入病历
    /// </summary>
    public class frmKnowledgeSelect : frmChooseBase
    {
        private static frmKnowledgeSelect m_objInstance;
        private UCEMREditMrPad m_objPad;
        private TreeView tvKnowledge = new TreeView();

        private frmKnowledgeSelect()
        {
            this.tvKnowledge.Name = "tvKnowledge";
            this.tvKnowledge.HideSelection = false;
            this.tvKnowledge.DoubleClick += new EventHandler(this.btnOK_Click);
            base.InitializeComponent(this.tvKnowledge, "");
        }

        public static frmKnowledgeSelect getInstance()
        {
            // A disposed form cannot be shown again, so a closed modeless instance or a disposed
            // one is replaced with a new form on the next call.
            if (m_objInstance == null || m_objInstance.IsDisposed)
            {
                m_objInstance = new frmKnowledgeSelect();
            }
            return m_objInstance;
        }

        public void setEmrPad(ref UCEMREditMrPad objPad)
        {
            // Must be called before OK, because btnOK_Click inserts through this field.
            this.m_objPad = objPad;
        }

        public void setKnowledgeName(string strKnowledgeName)
        {
            this.Text = strKnowledgeName;
        }

        public void setKnowledgeID(string strClassCode)
        {
            TreeNode parentNode = null;
            // The tree is cleared first because the same instance is reused. The filler starts
            // with a null parent at level 0.
            this.tvKnowledge.Nodes.Clear();
            EMREditMrPadBLL.fillTreeEmrKnowledgeItem(ref this.tvKnowledge, ref parentNode, strClassCode, 0);
        }

        protected override void btnOK_Click(object sender, EventArgs e)
        {
            TreeNode selectedNode = this.tvKnowledge.SelectedNode;
            // The selected node's Tag must not be null here. Its ToString result is both the
            // emptiness test and the text that gets inserted.
            if ((selectedNode != null) && (selectedNode.Tag.ToString().Length > 0))
            {
                this.m_objPad.PadInsertText(selectedNode.Tag.ToString());
                base.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }
    }
}
