/*
 * Business helpers for the outpatient record. A recursive loader builds the template tree from the
 * template index, and two routines insert outpatient data into the editor at its caret. The
 * diagnosis arrives from the host as text kept in a static field by MyDiagnose, and it is inserted
 * only when SetDiagnosis runs later. The prescription is read fresh from OUTP_PRESC for the
 * session's patient and visit each time.
 */
using System;
using System.Data;
using System.Windows.Forms;

using ELBEREX.EmrSysDAL;
using ELBEREX.EmrSysCom;
using ELBEREX.EmrSysUserCtl;

namespace ELBEREX.OutpatientEMREdit
{
    /// <summary>
    /// 门诊病历：模板树、同步门诊诊断和处方
    /// </summary>
    internal class EMREditBLL
    {
        /// <summary>
        /// 宿主程序通过 Test.MyDiagnose 传入的诊断
        /// </summary>
        internal static string m_strDiagnosis = "";

        /// <summary>
        /// 填充树型控件(模板文件)
        /// </summary>
        public static int fillTreeTempletFile(
            ref TreeView tree,
            ref TreeNode parentTreeNode,
            string strMrClass,
            string strMrCodePrefix,
            int nMrCodeLen,
            int nFileNo)
        {
            // The lookup takes the class, the prefix, the code length and the session's standard
            // department. nFileNo is only passed on to the recursive calls.
            DataTable dt = EMREditDAL.getTempletFileIndex(strMrClass, strMrCodePrefix, nMrCodeLen, EmrSysPubVar.getStandardDeptCode()).Tables[0];

            foreach (DataRow dr in dt.Rows)
            {
                mr_templet_info mrTemplet = new mr_templet_info();
                mrTemplet.mr_class = dr["MR_CLASS"].ToString();
                mrTemplet.mr_code = dr["MR_CODE"].ToString();
                mrTemplet.mr_name = dr["MR_NAME"].ToString();
                mrTemplet.access_path = dr["ACCESS_PATH"].ToString();
                mrTemplet.mr_attr = dr["MR_ATTR"].ToString();
                mrTemplet.templet_file_name = dr["TEMPLET_FILE_NAME"].ToString();

                /* 填充树节点 */
                TreeNode tNode = new TreeNode();
                tNode.Text = mrTemplet.mr_name;
                tNode.Tag = mrTemplet;
                tNode.ImageIndex = 1;
                tNode.SelectedImageIndex = 1;

                // A null parent means the top level, so nodes go straight into the tree.
                if (parentTreeNode == null)
                {
                    tree.Nodes.Add(tNode);
                }
                else
                {
                    parentTreeNode.Nodes.Add(tNode);
                }

                /// 查询子目录
                if (fillTreeTempletFile(ref tree, ref tNode, strMrClass, mrTemplet.mr_code, (nMrCodeLen + 2), nFileNo) > 0)
                {
                    // Each child level uses this node's code as its prefix and asks for codes two
                    // characters longer, e.g. length 2 leads to length 4. Recursion stops at a
                    // level whose query returns no rows. A node that received children switches to
                    // image 0, while leaves keep image 1.
                    tNode.ImageIndex = 0;
                    tNode.SelectedImageIndex = 0;
                }
            }

            // The caller uses the row count to tell whether this level added any nodes.
            return dt.Rows.Count;
        }

        /// <summary>
        /// 同步门诊诊断
        /// </summary>
        public static void SetDiagnosis(UCEMREditMrPad objPad)
        {
            // An empty diagnosis inserts nothing. Otherwise the text replaces the pad's current
            // selection.
            if (m_strDiagnosis.Length > 0)
            {
                objPad.PadInsertText(m_strDiagnosis);
            }
        }

        /// <summary>
        /// 同步门诊处方：每行一项
        /// </summary>
        public static void SetPrescription(UCEMREditMrPad objPad)
        {
            string strSql = "SELECT DRUG_NAME,DRUG_SPEC,ADMINISTRATION FROM OUTP_PRESC ";
            strSql += " WHERE PATIENT_ID = $1 AND VISIT_ID = $2 ";
            strSql += " ORDER BY ITEM_NO";
            string strPresc = "";
            foreach (DataRow dr in DALUse.Query(strSql, EmrSysPubVar.getCurPatientID(), EmrSysPubVar.getCurPatientVisitID()).Tables[0].Rows)
            {
                // Each drug becomes one line of name, specification and administration separated
                // by spaces and ending in \n. With no rows an empty string is inserted.
                strPresc += dr["DRUG_NAME"].ToString() + " " + dr["DRUG_SPEC"].ToString() + " " + dr["ADMINISTRATION"].ToString() + "\n";
            }
            objPad.PadInsertText(strPresc);
        }
    }
}
