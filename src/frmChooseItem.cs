/*
 * Checkbox tree of items under a record code. setMrCode fills and expands the tree. getItemList
 * walks every level depth-first and joins the text of the checked nodes with 、.
 */
namespace ELBEREX.OutpatientEMREdit
{
    using System.Collections.Generic;
    using System.Windows.Forms;

    /// <summary>
    /// 分类条目选择：勾选的条目以“、”连接
    /// </summary>
    public class frmChooseItem : frmChooseBase
    {
        private TreeView tvItem = new TreeView();

        public frmChooseItem()
        {
            this.tvItem.Name = "tvItem";
            this.tvItem.CheckBoxes = true;
            base.InitializeComponent(this.tvItem, "条目选择");
        }

        public void setMrCode(string strMrCode)
        {
            TreeNode parentNode = null;
            // The code is passed both as the starting prefix and as the last argument. The length
            // is set two characters past the code, the same step fillTreeTempletFile takes per
            // level.
            EMREditMrPadBLL.fillTreeEmrItem(ref this.tvItem, ref parentNode, strMrCode, strMrCode.Length + 2, strMrCode);
            this.tvItem.ExpandAll();
        }

        public string getItemList()
        {
            List<string> listItem = new List<string>();
            addCheckedItems(this.tvItem.Nodes, listItem);
            // With no checked items the result is an empty string.
            return string.Join("、", listItem);
        }

        /// <summary>
        /// Each node is judged on its own: a checked child counts even under an unchecked parent.
        /// Order follows the tree, e.g. a checked A with a checked child B gives A、B.
        /// </summary>
        private static void addCheckedItems(TreeNodeCollection nodes, List<string> listItem)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Checked)
                {
                    listItem.Add(node.Text);
                }
                addCheckedItems(node.Nodes, listItem);
            }
        }
    }
}
