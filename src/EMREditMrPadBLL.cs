/*
 * Provides static helpers that work on a UCEMREditMrPad editor. They handle keyword buttons and
 * selected keywords, fill TreeViews from catalogue queries, and fill template placeholders and
 * micro fields with patient data. DowithKeywordButton and DowithKeyword branch on a string: they
 * edit the pad directly, open a selection dialog, or look up rows in mr_item_index and
 * emr_pad_input_dict and then insert a retrieved file or a dictionary value. The three fillTree
 * methods recurse, with each level querying the children of the node just added and attaching them
 * under it. replaceWithExistContent and updatePadMicroField read session values from EmrSysPubVar
 * and database rows, put defaults in place of empty values and push the results into the pad. All
 * SQL is built by string concatenation, with string values passed through SqlQuote.
 */
using System;
using System.Data;
using System.Windows.Forms;

using ELBEREX.EmrSysDAL;
using ELBEREX.EmrSysCom;
using ELBEREX.EmrSysUserCtl;
using ELBEREX.EmrSysAdaper;

namespace ELBEREX.OutpatientEMREdit
{
    /// <summary>
    /// 电子病历调用病区数据以及系统数据
    /// </summary>
    internal class EMREditMrPadBLL
    {

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        private static string SqlQuote(string strValue)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal; for
            // example O'Neil becomes O''Neil. A null value becomes an empty string, so callers can
            // concatenate the result without their own null check.
            if (strValue == null)
            {
                return "";
            }
            return strValue.Replace("'", "''");
        }

        /// <summary>
        /// Handles a keyword button by its name and returns true when it changed the pad or showed
        /// the knowledge dialog. Names starting with "本页" paste the content of a found field at the
        /// cursor, and names starting with "添加" clone the last row of a named field. Two fixed
        /// names sync diagnosis or prescription through EMREditBLL, and any name the DAL reports as
        /// a repository class opens the knowledge dialog. When bCheckDocumentMode is true, a
        /// document mode above 1 stops all of this at once.
        /// </summary>
        public static bool DowithKeywordButton(UCEMREditMrPad objPad, string strButtonName, bool bCheckDocumentMode)
        {
            /// 如果病历已经签名或编辑完毕，则返回
            if (bCheckDocumentMode && objPad.PadGetDocumentMode() > 1)
            {
                return false;
            }

            // strButtonName must not be null, since its Length is read directly; an empty name
            // returns false before any Substring call.
            if (strButtonName.Length <= 0)
            {
                return false;
            }


            // Cursor values are filled by PadGetCurCursorPos through ref, and nCharCount by
            // PadGetCurFieldCharCount; -1 only means not read yet.
            int nRow = -1;
            int nCol = -1;
            int nX = -1;
            int nY = -1;
            int nCharOffset = -1;
            int nCharCount = -1;


            /// 本页...
            string strPrefix = strButtonName.Substring(0, Math.Min(2, strButtonName.Length));
            // strPrefix holds at most the first two characters, so a one-character name is
            // compared whole and cannot match. For a name "本页ABC" the prefix is "本页" and the
            // keyword searched for is "ABC".
            if ("本页" == strPrefix)
            {
                // The cursor position and the current field's character count are captured before
                // the search, and both PadSetSel calls below rebuild the caret from these saved
                // values.
                objPad.PadGetCurCursorPos(ref nRow, ref nCol, ref nX, ref nY, ref nCharOffset, true);
                nCharCount = objPad.PadGetCurFieldCharCount();

                string strDispColumnKeyword = "";
                // Substring(start, length) with length = total length minus prefix length takes
                // everything after the prefix to the end of the name.
                string strKeyword = strButtonName.Substring(strPrefix.Length, (strButtonName.Length - strPrefix.Length));

                /// 同一份病历中病程中
                if (objPad.PadFindField(strKeyword, -1, 1, true))
                {
                    // After a successful PadFindField, the content of node "0" is read and all CR
                    // and LF characters are removed, so the pasted text is a single line. If
                    // nothing is left, false is returned before the clipboard is touched.
                    strDispColumnKeyword = objPad.PadGetXmlNodeContent("0");
                    if (strDispColumnKeyword.Length > 0)
                    {
                        strDispColumnKeyword = strDispColumnKeyword.Replace("\r", "");
                        strDispColumnKeyword = strDispColumnKeyword.Replace("\n", "");
                    }

                    if (strDispColumnKeyword.Length == 0)
                    {
                        return false;
                    }
                    // The text travels through the system clipboard and replaces whatever the user
                    // had there; passing false means the data is not kept after the application
                    // exits.
                    Clipboard.SetDataObject(strDispColumnKeyword, false);

                    // Collapses the selection to one point at offset nCharOffset - nCharCount on
                    // the saved row and column; for example an offset of 12 and a field count of 5
                    // give a caret at 7, where the paste then lands.
                    objPad.PadSetSel(
                        nRow,
                        nCol,
                        nX,
                        nY,
                        (nCharOffset - nCharCount),
                        nRow,
                        nCol,
                        nX,
                        nY,
                        (nCharOffset - nCharCount));

                    // The paste mode is switched to 2 for this single PadEditPaste and set back to
                    // 1 right after, so later pastes by the user run in mode 1 again.
                    objPad.PadSetPasteMode(2);

                    objPad.PadEditPaste();

                    objPad.PadSetPasteMode(1);

                    // The caret is then placed at the saved nCharOffset on the same row and
                    // column.
                    objPad.PadSetSel(
                        nRow,
                        nCol,
                        nX,
                        nY,
                        nCharOffset,
                        nRow,
                        nCol,
                        nX,
                        nY,
                        nCharOffset);
                    return true;

                }

                // A keyword that PadFindField cannot locate returns false; no other branch is
                // tried for a name with the "本页" prefix.
                return false;
            }


            /// 添加XXX
            strPrefix = strButtonName.Substring(0, Math.Min(2, strButtonName.Length));
            // The same two-character prefix is computed again. For "添加" the rest of the name is a
            // field name, and when PadFindField finds it, the cursor row is read and the last row
            // is cloned at that row.
            if ("添加" == strPrefix)
            {
                string strTempletName = "";
                strTempletName = strButtonName.Substring(strPrefix.Length, (strButtonName.Length - strPrefix.Length));
                if (strTempletName.Length > 0)
                {
                    if (objPad.PadFindField(strTempletName, -1, 2, true))
                    {
                        objPad.PadGetCurCursorPos(ref nRow, ref nCol, ref nX, ref nY, ref nCharOffset, true);
                        objPad.PadInsertNewRowCloneLastRow(nRow);
                        // Only a found field returns true here. An empty field name or a failed
                        // search falls through to the repository lookup below.
                        return true;
                    }
                }

            }
            else if (strButtonName == "同步门诊诊断")
            {
                // The two sync buttons call EMREditBLL and do not return here. Control falls
                // through to the repository lookup, so the return value for these names depends on
                // whether IsRepositoryClass knows them.
                EMREditBLL.SetDiagnosis(objPad);
            }
            else if (strButtonName == "同步门诊处方")
            {
                EMREditBLL.SetPrescription(objPad);
            }

            /* 插入知识库内的文本 */
            string strClassCode = EMREditMrPadDAL.IsRepositoryClass(strButtonName);
            // A non-empty class code from IsRepositoryClass opens the knowledge dialog; an empty
            // string leads to the final return false.
            if (strClassCode != "")
            {
                // Here the field's character count is read before the cursor, and the selection is
                // collapsed at offset nCharCount on the current row and column (for example 5 for
                // a five-character field) before the dialog is shown.
                nCharCount = objPad.PadGetCurFieldCharCount();
                objPad.PadGetCurCursorPos(ref nRow, ref nCol, ref nX, ref nY, ref nCharOffset, true);
                objPad.PadSetSel(
                    nRow,
                    nCol,
                    nX,
                    nY,
                    nCharCount,
                    nRow,
                    nCol,
                    nX,
                    nY,
                    nCharCount);

                //打开临床知识库
                frmKnowledgeSelect objFrmKnowledgeSelect = frmKnowledgeSelect.getInstance();
                // The dialog from getInstance is handed the pad by ref, the button name and the
                // class code before it is shown modally.
                objFrmKnowledgeSelect.setEmrPad(ref objPad);
                objFrmKnowledgeSelect.setKnowledgeName(strButtonName);

                // Any exception from setKnowledgeID or ShowDialog is swallowed and the method
                // still returns true, so the caller treats the button as handled even when the
                // dialog failed.
                try
                {
                    objFrmKnowledgeSelect.setKnowledgeID(strClassCode);

                    objFrmKnowledgeSelect.ShowDialog();
                }
                catch (Exception)
                {
                }
                return true;
            }

            return false;
        }


        /// <summary>
        /// Acts on a keyword the user selected and returns true only when text or a file was
        /// inserted. Fixed keywords are handled first. Otherwise mr_item_index is searched for a
        /// file template, then emr_pad_input_dict for an entry whose mr_attr chooses a dialog or a
        /// dictionary input. Unlike DowithKeywordButton, the document mode check here always
        /// applies.
        /// </summary>
        public static bool DowithKeyword(UCEMREditMrPad objPad, string strSelectedText)
        {

            /// 如果病历已经签名或编辑完毕，则返回
            if (objPad.PadGetDocumentMode() > 1)
            {
                return false;
            }

            // strSelectedText must not be null, since its Length is read directly; an empty
            // selection returns false.
            if (strSelectedText.Length <= 0)
            {
                return false;
            }

            string strResult = "";

            // Three keywords are served without the database: "时间" and "日期" insert server time in
            // a Chinese date format, and "人员名单" inserts the list returned by frmChooseMan.
            switch (strSelectedText)
            {
                case "时间":
                    // The server's clock from getServerNow is used, not the local clock. The
                    // format gives a four-digit year and two-digit month, day, hour, minute and
                    // second, each followed by its Chinese unit character.
                    objPad.PadInsertText(EmrSysPubFunction.getServerNow().ToString("yyyy年MM月dd日 HH时mm分ss秒"));
                    return true;
                case "日期":
                    objPad.PadInsertText(EmrSysPubFunction.getServerNow().ToString("yyyy年MM月dd日"));
                    return true;
                case "人员名单":
                    frmChooseMan objChooseMan = new frmChooseMan();
                    // The dialog is disposed on both the OK path and the cancel path; focus is
                    // handed back to the pad only after a successful insert.
                    if (objChooseMan.ShowDialog() == DialogResult.OK)
                    {
                        strResult = objChooseMan.getManList();
                        objChooseMan.Dispose();
                        objPad.PadInsertText(strResult);
                        objPad.PadSetFocus();
                        return true;
                    }
                    objChooseMan.Dispose();
                    return false;
                default:
                    break;
            }


            /// 从电子病历之间的联接中取
            string strTempletFileName = "";
            string strAccessPath = "";
            string strMrCode = "";
            string strMrAttr = "";

            // The first lookup asks mr_item_index for rows whose mr_name equals the selection and
            // whose mr_attr is '1', limited to dept_code '*', 'tzk' or the current standard
            // department code. Only the first returned row is used, so when several rows match,
            // the row order from the database decides.
            string strSql = "select mr_code,TEMPLET_FILE_NAME,access_path,mr_attr ";
            strSql += " from mr_item_index ";
            strSql += " where  mr_name='" + SqlQuote(strSelectedText);
            strSql += "' AND mr_attr='1' ";   /// 文件
            strSql += " and  (dept_code='*'";
            strSql += " or dept_code='tzk'";
            strSql += " or dept_code='" + SqlQuote(EmrSysPubVar.getStandardDeptCode()) + "')";          /// 本科室

            // With no table or no rows, the four values stay empty and control goes on to the
            // dictionary lookup below.
            DataSet dsTemp = DALUse.Query(strSql);
            if (dsTemp.Tables.Count > 0)
            {
                DataTable dtTemplet = dsTemp.Tables[0];
                if (dtTemplet.Rows.Count > 0)
                {
                    DataRow drTemp = dtTemplet.Rows[0];
                    strMrCode = drTemp["mr_code"].ToString();
                    strTempletFileName = drTemp["TEMPLET_FILE_NAME"].ToString();
                    strAccessPath = drTemp["access_path"].ToString();
                    strMrAttr = drTemp["mr_attr"].ToString();

                }
            }


            /// 以文件方式插入
            if (strTempletFileName != null && strTempletFileName.Length > 0)
            {

                // retrieveEmrFile receives 2, the template file name and the access path in an
                // object array. On success the pad inserts the file found at
                // EmrSysPubVar.getTempFileFullName(), so the insert reads the temp path and not
                // the template name.
                object[] objArrParams = new object[3];
                objArrParams[0] = 2;
                objArrParams[1] = strTempletFileName;
                objArrParams[2] = strAccessPath;
                if (false == EMRArchiveAdaperUse.retrieveEmrFile(objArrParams))
                {
                    // On failure the template name is shown in a message box, focus returns to the
                    // pad and no dictionary lookup is tried.
                    MessageBox.Show("【" + strTempletFileName + "】模板文件未挂接!");
                    objPad.PadSetFocus();
                    return false;
                }
                objPad.PadFileInsert(EmrSysPubVar.getTempFileFullName(), 0);
                return true;
            }

            /// 字典中


            strSql = "select mr_code,TEMPLET_FILE_NAME,access_path,mr_attr ";
            // The second query reads emr_pad_input_dict with the same columns, limited to mr_code
            // values whose first character is 'B' (substr counts from 1).
            strSql += " from emr_pad_input_dict ";
            strSql += " where  mr_name='" + SqlQuote(strSelectedText) + "'";
            strSql += " AND substr(mr_code,1,1)='B'";

            // Unlike the first lookup, a missing table or row here ends the method with false.
            dsTemp = DALUse.Query(strSql);
            if (dsTemp.Tables.Count > 0)
            {
                DataTable dtTemplet = dsTemp.Tables[0];
                if (dtTemplet.Rows.Count > 0)
                {
                    DataRow drTemp = dtTemplet.Rows[0];
                    strMrCode = drTemp["mr_code"].ToString();
                    strTempletFileName = drTemp["TEMPLET_FILE_NAME"].ToString();
                    strAccessPath = drTemp["access_path"].ToString();
                    strMrAttr = drTemp["mr_attr"].ToString();
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }


            // mr_attr chooses the next step. "0" opens frmChooseItem and inserts its list, "1"
            // opens frmChooseKeyword and inserts the chosen template file, and "A" or "B" open a
            // code input. Any other value, or an empty one, ends with false.
            if (strMrAttr != null && strMrAttr.Length > 0)
            {
                switch (strMrAttr)
                {
                        /// 分类
                    case "0":
                        frmChooseItem objChooseItem = new frmChooseItem();
                        objChooseItem.setMrCode(strMrCode);
                        if (objChooseItem.ShowDialog() == DialogResult.OK)
                        {
                            strResult = objChooseItem.getItemList();
                            objChooseItem.Dispose();
                            objPad.PadInsertText(strResult);
                            return true;
                        }
                        // On cancel the dialog is disposed and break leads to the final return
                        // false.
                        objChooseItem.Dispose();
                        break;

                        /// 关键词模板
                    case "1":
                        frmChooseKeyword objChooseKeyword = new frmChooseKeyword();
                        objChooseKeyword.setMrCode(strMrCode);
                        if (objChooseKeyword.ShowDialog() == DialogResult.OK)
                        {
                            // The chosen template's file name and access path go through the same
                            // retrieve-then-insert steps used for mr_item_index rows, including
                            // the message box on failure.
                            mr_templet_info objTempletInfo = objChooseKeyword.getTempletInfo();
                            objChooseKeyword.Dispose();
                            object[] objArrParams = new object[3];
                            objArrParams[0] = 2;
                            objArrParams[1] = objTempletInfo.templet_file_name;
                            objArrParams[2] = objTempletInfo.access_path;
                            if (false == EMRArchiveAdaperUse.retrieveEmrFile(objArrParams))
                            {
                                MessageBox.Show("【" + objTempletInfo.templet_file_name + "】模板文件未挂接!");
                                objPad.PadSetFocus();
                                return false;
                            }
                            objPad.PadFileInsert(EmrSysPubVar.getTempFileFullName(), 0);
                            return true;
                        }
                        else
                        {
                            objChooseKeyword.Dispose();
                            return false;
                        }

                        /// 从字典中读取输入框
                    case "A":
                    case "B":
                        codeStruc objCodeStruc = new codeStruc();
                        // An access_path of "dict" passes "emr_dict" as the first argument and the
                        // template file name as the second. Otherwise the file name itself is the
                        // first argument and the second is empty.
                        if (strAccessPath == "dict")
                        {
                            objCodeStruc = EmrSysPubFunction.openCodeInput("emr_dict", strTempletFileName);

                        }
                        else
                        {
                            objCodeStruc = EmrSysPubFunction.openCodeInput(strTempletFileName, "");
                        }
                        // The returned code name is trimmed, so a value of only spaces counts as
                        // no choice and returns false.
                        objCodeStruc.codename = objCodeStruc.codename.Trim();
                        if (objCodeStruc.codename.Length > 0)
                        {
                            objPad.PadInsertText(objCodeStruc.codename);
                            return true;
                        }
                        else
                        {
                            return false;
                        }

                    default:
                        break;
                }
            }


            return false;
        }


        /// <summary>
        /// 填充树型控件(自动精灵)
        /// </summary>
        public static int fillTreeEmrKeywordItem(
            ref TreeView tree,
            ref TreeNode parentTreeNode,
            string strMrClass,
            int nMrCodeLen,
            string strMrCodePrefix)
        {
            // Each call loads one level through getEmrItemIndex, adds one node per row and then
            // recurses with nMrCodeLen + 2 and that row's mr_code as the prefix. For example a top
            // call with length 2 leads to child calls with length 4, then 6. The recursion ends
            // only at a level whose query returns no rows.
            DataSet ds = EMREditMrPadDAL.getEmrItemIndex(strMrClass, nMrCodeLen, strMrCodePrefix);

            // Tables[0] is read without a count check, so the DAL must return at least one table.
            DataTable dt = ds.Tables[0];

            int nRecordCount = 0;

            foreach (DataRow dr in dt.Rows)
            {
                // The row is stored in the node's Tag as a mr_templet_info, so code that handles a
                // clicked node can read its code, attribute, access path and file name.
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

                // A null parentTreeNode sends the rows to the tree's root collection. Recursive
                // calls always pass the node just created, so only the top call can add root
                // nodes.
                if (parentTreeNode == null)
                {
                    tree.Nodes.Add(tNode);
                }
                else
                {
                    parentTreeNode.Nodes.Add(tNode);
                }

                /// 查询子目录
                nRecordCount = fillTreeEmrKeywordItem(
                    ref tree,
                    ref tNode,
                    strMrClass,
                    (nMrCodeLen + 2),
                    mrTemplet.mr_code);
                // The child call returns its own row count, so image 0 marks nodes that received
                // children, while leaves keep image 1 set above.
                if (nRecordCount > 0)
                {
                    tNode.ImageIndex = 0;
                    tNode.SelectedImageIndex = 0;
                }
            }

            // Returns the number of rows at this level only, not a total that includes
            // descendants.
            return dt.Rows.Count;

        }


        /// <summary>
        /// 填充树型控件
        /// </summary>
        public static int fillTreeEmrKnowledgeItem(
            ref TreeView tree,
            ref TreeNode parentTreeNode,
            string strMrClass,
            int nParentHandle)
        {
            // Knowledge items are linked by handle, not by code prefix: each row's HANDLE becomes
            // nParentHandle for the recursive call that loads its children.
            DataSet ds = EMREditMrPadDAL.getEmrKnowledgeItem(
                strMrClass,
                nParentHandle);
            DataTable dt = ds.Tables[0];

            int nRecordCount = 0;
            foreach (DataRow dr in dt.Rows)
            {
                string strLabel = "";
                string strInfo = "";
                int nHandle = 0;

                strLabel = dr["LABEL"].ToString();
                strInfo = dr["INFO"].ToString();
                // HANDLE is converted through its string form, so a DBNull or non-numeric value
                // makes Convert.ToInt32 throw and stops the whole fill.
                nHandle = Convert.ToInt32(dr["HANDLE"].ToString());

                /* 填充树节点 */
                TreeNode tNode = new TreeNode();
                tNode.Text = strLabel;
                // The Tag holds the INFO text, and rows with empty INFO are drawn in blue, which
                // sets them apart from rows that carry text.
                tNode.Tag = strInfo;
                tNode.ImageIndex = 1;
                tNode.SelectedImageIndex = 1;
                if (strInfo.Length <= 0)
                {
                    tNode.ForeColor = System.Drawing.Color.Blue;
                }

                if (parentTreeNode == null)
                {
                    tree.Nodes.Add(tNode);
                }
                else
                {
                    parentTreeNode.Nodes.Add(tNode);
                }

                /// 查询子目录
                nRecordCount = fillTreeEmrKnowledgeItem(
                    ref tree,
                    ref tNode,
                    strMrClass,
                    nHandle);
                // As in the keyword tree, image 0 marks a node whose child call returned at least
                // one row.
                if (nRecordCount > 0)
                {
                    tNode.ImageIndex = 0;
                    tNode.SelectedImageIndex = 0;
                }
            }

            return dt.Rows.Count;
        }


        /// <summary>
        /// 填充树型控件(病历目录)
        /// </summary>
        public static int fillTreeEmrItem(
            ref TreeView tree,
            ref TreeNode parentTreeNode,
            string strMrClass,
            int nMrCodeLen,
            string strMrCodePrefix)
        {
            // Same recursion as fillTreeEmrKeywordItem but through getEmrItem. Only class, code
            // and name are copied into the Tag, no images are set, and the method returns 0
            // whatever the row count.
            DataSet ds = EMREditMrPadDAL.getEmrItem(strMrClass, nMrCodeLen, strMrCodePrefix);

            DataTable dt = ds.Tables[0];

            foreach (DataRow dr in dt.Rows)
            {
                mr_templet_info mrTemplet = new mr_templet_info();
                mrTemplet.mr_class = dr["MR_CLASS"].ToString();
                mrTemplet.mr_code = dr["MR_CODE"].ToString();
                mrTemplet.mr_name = dr["MR_NAME"].ToString();

                /* 填充树节点 */
                TreeNode tNode = new TreeNode();
                tNode.Text = mrTemplet.mr_name;
                tNode.Tag = mrTemplet;

                if (parentTreeNode == null)
                {
                    tree.Nodes.Add(tNode);
                }
                else
                {
                    parentTreeNode.Nodes.Add(tNode);
                }

                /// 查询子目录
                fillTreeEmrItem(
                    ref tree,
                    ref tNode,
                    strMrClass,
                    (nMrCodeLen + 2),
                    mrTemplet.mr_code);
            }

            return 0;
        }


        /// <summary>
        /// 新建电子病历时将内部变量/系统变量替换当前值
        /// </summary>
        public static bool replaceWithExistContent(UCEMREditMrPad objPad, bool bMainCase, mr_templet_info info)
        {
            string strMrClass = info.mr_class;

            // Each call replaces one bracketed placeholder in the document with a session value or
            // server time, passing 1 as the third argument every time. Server time is read again
            // for each of the four time placeholders.
            objPad.PadEditReplaceInternal("[当前科室]", (EmrSysPubVar.getDeptName()), 1);
            objPad.PadEditReplaceInternal("[开单医师]", (EmrSysPubVar.getOperator()), 1);
            objPad.PadEditReplaceInternal("[开单日期]", (EmrSysPubFunction.getServerNow().ToString("yyyy-MM-dd")), 1);
            objPad.PadEditReplaceInternal("[开单时间]", (EmrSysPubFunction.getServerNow().ToString("yyyy-MM-dd HH:mm")), 1);
            objPad.PadEditReplaceInternal("[开单日期中]", (EmrSysPubFunction.getServerNow().ToString("yyyy年MM月dd日")), 1);
            objPad.PadEditReplaceInternal("[开单时间中]", (EmrSysPubFunction.getServerNow().ToString("yyyy年MM月dd日 HH时mm分")), 1);

            // The admission placeholder takes the session's current visit admission time in the
            // same Chinese date format as "[开单日期中]".
            objPad.PadEditReplaceInternal("[入院日期]", (EmrSysPubVar.getCurVisitAdmissionDateTime().ToString("yyyy年MM月dd日")), 1);
            EmrSysPubVar.getCurVisitDischargeDateTime();

            /* 首次病程病历特点 $[病历特点]$ */
            objPad.PadEditReplaceInternal("[病历特点]", (EmrSysPubVar.getCurPatientSex() + "性患者，"), 1);

            // Always returns true; the results of the replace calls are not checked.
            return true;
        }


        /// <summary>
        /// 在PAD中更新微变量
        /// </summary>
        public static void updatePadMicroField(UCEMREditMrPad objPad, bool bIsTemplet)
        {
            // Fills the pad's micro fields from queries run in order on pat_master_index,
            // pat_visit, PATS_IN_HOSPITAL and pat_diagnosis, plus dept_dict name lookups. Most
            // empty values become "不详". bIsTemplet adds bed, department, notice, record-time and
            // signature fields, and the final PadUpdateMicroField call applies all values, so it
            // must stay last. dtBirth starts at today, so a patient without DATE_OF_BIRTH gets an
            // age computed against today's date.
            string strInpNo = "";    ///住院号
            string strBirthPlace = ""; ///出生地
            string strNation = "";      ///民族
            string strNativePlace = ""; ///籍贯
            string strPhone = "";       ///联系电话
            DateTime dtBirth = DateTime.Today; ///出生日期
            string strAge = "";         ///年龄

            ///病人基本信息
            string strSql = "SELECT INP_NO,BIRTH_PLACE,NATION,DATE_OF_BIRTH,phone_number_home ";
            strSql += " from pat_master_index ";
            // The patient ID comes from the session and is quoted; only the first matching row is
            // read.
            strSql += " WHERE (PATIENT_ID ='" + SqlQuote(EmrSysPubVar.getCurPatientID()) + "')  ";

            object objTemp = null;
            DataSet dataSetPat = DALUse.Query(strSql);
            // If no patient row is found, none of the defaults below apply, and name-like values
            // such as nation, phone and native place are written to the pad as empty strings.
            if (dataSetPat.Tables.Count > 0)
            {
                DataTable dtPat = dataSetPat.Tables[0];
                if (dtPat.Rows.Count > 0)
                {
                    DataRow drPat = dtPat.Rows[0];

                    if (drPat["INP_NO"].ToString() != string.Empty)
                    {
                        strInpNo = drPat["INP_NO"].ToString();
                    }

                    if (drPat["BIRTH_PLACE"].ToString() != string.Empty)
                    {
                        strBirthPlace = drPat["BIRTH_PLACE"].ToString();
                    }

                    if (drPat["NATION"].ToString() != string.Empty)
                    {
                        strNation = drPat["NATION"].ToString();
                    }

                    // The birth date is parsed from its string form; a DBNull leaves dtBirth at
                    // today.
                    if (drPat["DATE_OF_BIRTH"] != DBNull.Value)
                    {
                        dtBirth = Convert.ToDateTime(drPat["DATE_OF_BIRTH"].ToString());
                    }

                    if (drPat["phone_number_home"].ToString() != string.Empty)
                    {
                        strPhone = drPat["phone_number_home"].ToString();
                    }

                    // An empty inpatient number becomes eight spaces. An empty birth place becomes
                    // one space that Trim then empties, so empty and blank birth places both end
                    // up as "不详" for the native place.
                    if (string.IsNullOrEmpty(strInpNo))
                    {
                        strInpNo = "        ";
                    }

                    if (string.IsNullOrEmpty(strBirthPlace))
                    {
                        strBirthPlace = " ";
                    }

                    strBirthPlace = strBirthPlace.Trim();
                    strNativePlace = strBirthPlace; ///籍贯 
                    if (string.IsNullOrEmpty(strNativePlace))
                    {
                        strNativePlace = "不详";

                    }
                    if (string.IsNullOrEmpty(strPhone))
                    {
                        strPhone = "不详";

                    }
                    if (string.IsNullOrEmpty(strNation))
                    {
                        strNation = "不详";

                    }
                }
            }

            string strMarried = "";          ///婚姻状况
            string strCareer = "";           ///职业
            string strCareerCode = "";
            string strRegisteredAddress = "";   ///户籍
            string strChargeType = "";          ///医疗方式
            string strWorkUnit = "";            ///工作单位
            string strPatAdmCondition = "";     ///入院情况
            string strPatAdmConditionText = ""; ///入院情况文本
            string strAdmissionCause = "";      ///入院目的
            string strIdentity = "";            ///身份
            string strDischargeDeptCode = "";   ///原科室代码
            string strCurrentDeptCode = "";     ///当前科室代码
            string strBedLabel = "";            ///床号
            DateTime dtInDate = DateTime.Today;       ///入院日期时间
            DateTime dtWardDateTime = DateTime.Today; ///入科日期时间
            strSql = "SELECT MARITAL_STATUS,OCCUPATION,ADMISSION_DATE_TIME,MAILING_ADDRESS,CHARGE_TYPE,SERVICE_AGENCY,PAT_ADM_CONDITION,ADMISSION_CAUSE,IDENTITY,DEPT_DISCHARGE_FROM,DEPT_ADMISSION_TO,BED_LABEL,WARD_DATE_TIME ";
            strSql += " from pat_visit ";
            // VISIT_ID is concatenated as a bare number without quotes, and only the first
            // pat_visit row is read.
            strSql += " WHERE (PATIENT_ID ='" + SqlQuote(EmrSysPubVar.getCurPatientID()) + "')  and VISIT_ID=" + EmrSysPubVar.getCurPatientVisitID() + "";
            DataSet dataSetVis = DALUse.Query(strSql);
            if (dataSetVis.Tables.Count > 0)
            {
                DataTable dtVis = dataSetVis.Tables[0];
                if (dtVis.Rows.Count > 0)
                {
                    DataRow drVis = dtVis.Rows[0];
                    if (!string.IsNullOrEmpty(drVis["MARITAL_STATUS"].ToString()))
                    {
                        strMarried = drVis["MARITAL_STATUS"].ToString();
                    }

                    if (!string.IsNullOrEmpty(drVis["OCCUPATION"].ToString()))
                    {
                        strCareer = drVis["OCCUPATION"].ToString();
                    }
                    // The ward entry time defaults to the admission time and is replaced by
                    // WARD_DATE_TIME when present; with neither value, both stay at today.
                    if (drVis["ADMISSION_DATE_TIME"] != DBNull.Value)
                    {
                        dtInDate = Convert.ToDateTime(drVis["ADMISSION_DATE_TIME"].ToString());
                        dtWardDateTime = dtInDate;
                    }
                    if (drVis["WARD_DATE_TIME"] != DBNull.Value)
                    {
                        dtWardDateTime = Convert.ToDateTime(drVis["WARD_DATE_TIME"].ToString());
                    }

                    if (!string.IsNullOrEmpty(drVis["MAILING_ADDRESS"].ToString()))
                    {
                        strRegisteredAddress = drVis["MAILING_ADDRESS"].ToString();
                    }

                    if (drVis["CHARGE_TYPE"] != DBNull.Value)
                    {
                        strChargeType = drVis["CHARGE_TYPE"].ToString();
                    }

                    if (drVis["SERVICE_AGENCY"] != DBNull.Value)
                    {
                        strWorkUnit = drVis["SERVICE_AGENCY"].ToString();
                    }

                    if (drVis["PAT_ADM_CONDITION"] != DBNull.Value)
                    {
                        strPatAdmCondition = drVis["PAT_ADM_CONDITION"].ToString();
                    }

                    if (drVis["ADMISSION_CAUSE"] != DBNull.Value)
                    {
                        strAdmissionCause = drVis["ADMISSION_CAUSE"].ToString();
                    }

                    if (drVis["IDENTITY"] != DBNull.Value)
                    {
                        strIdentity = drVis["IDENTITY"].ToString();
                    }

                    if (drVis["DEPT_DISCHARGE_FROM"] != DBNull.Value)
                    {
                        strDischargeDeptCode = drVis["DEPT_DISCHARGE_FROM"].ToString();
                    }

                    if (drVis["DEPT_ADMISSION_TO"] != DBNull.Value)
                    {
                        strCurrentDeptCode = drVis["DEPT_ADMISSION_TO"].ToString();
                    }

                    if (drVis["BED_LABEL"] != DBNull.Value)
                    {
                        strBedLabel = drVis["BED_LABEL"].ToString();
                    }

                    if (string.IsNullOrEmpty(strMarried))
                    {
                        strMarried = "不详";
                    }
                    if (string.IsNullOrEmpty(strCareer))
                    {
                        strCareer = "不详";
                    }
                    if (string.IsNullOrEmpty(strChargeType))
                    {
                        strChargeType = "不详";
                    }

                    // The occupation code is translated through emr_dict_detail class
                    // 'OCCUPATION'. When no dictionary row matches, the raw code is kept, so a
                    // code "17" without a row is shown as "17"; an empty result becomes "不详".
                    strSql = "select dict_name from emr_dict_detail where class_code='OCCUPATION' and dict_code='" + SqlQuote(strCareer) + "'";
                    objTemp = DALUse.GetSingle(strSql);
                    if (objTemp != null)
                    {
                        strCareerCode = objTemp.ToString();
                    }
                    else
                    {
                        strCareerCode = strCareer;
                    }

                    if (string.IsNullOrEmpty(strCareerCode))
                    {
                        strCareerCode = "不详";
                    }
                    if (string.IsNullOrEmpty(strRegisteredAddress))
                    {
                        strRegisteredAddress = "不详";

                    }
                    if (string.IsNullOrEmpty(strChargeType))
                    {
                        strChargeType = "不详";
                    }
                    if (string.IsNullOrEmpty(strWorkUnit))
                    {
                        strWorkUnit = "不详";
                    }
                    if (string.IsNullOrEmpty(strAdmissionCause))
                    {
                        strAdmissionCause = "不详";
                    }
                    if (string.IsNullOrEmpty(strIdentity))
                    {
                        strIdentity = "不详";
                    }

                    /// 年龄
                    strAge = EmrSysPubFunction.GetAge(dtInDate, dtBirth);

                    /// 入院情况字典转换
                    if (strPatAdmCondition == null) {
                        strPatAdmCondition = " ";
                    }
                    // Age is computed from the admission date and the birth date, not from today.
                    // The admission condition code is translated through dictionary class 'RYBQ';
                    // with no match the text stays empty rather than "不详".
                    strSql = "select dict_name from emr_dict_detail where class_code='RYBQ' and dict_code='" + SqlQuote(strPatAdmCondition) + "'";
                    objTemp = DALUse.GetSingle(strSql);
                    if (objTemp != null)
                    {
                        strPatAdmConditionText = objTemp.ToString();

                    }
                    if (string.IsNullOrEmpty(strPatAdmConditionText))
                    {
                        strPatAdmConditionText = "";

                    }
                }
            }

            // bHospital becomes true when PATS_IN_HOSPITAL has a row for this patient and visit,
            // and it decides below which set of ward and department fields is written.
            bool bHospital = false;         ///是在该科室住院
            string strWardName = "";  //当前病区
            string strDiagnosis = "";       ///入院诊断
            string strDeptName = ""; //当前科室
            string strDischargeDeptName = ""; //病区名称
            string strDeptCode = "";  //当前科室代码
            int nBedNo = 0;  //当前病人床号

            ///是在该科室住院
            strSql = "SELECT WARD_CODE,DEPT_CODE,DIAGNOSIS,BED_NO,ADM_WARD_DATE_TIME ";
            strSql += " from PATS_IN_HOSPITAL ";
            strSql += " WHERE (PATIENT_ID ='" + SqlQuote(EmrSysPubVar.getCurPatientID()) + "')  and VISIT_ID=" + EmrSysPubVar.getCurPatientVisitID() + "";
            DataSet dataSetHos = DALUse.Query(strSql);
            if (dataSetHos.Tables.Count > 0)
            {
                DataTable dtHos = dataSetHos.Tables[0];
                if (dtHos.Rows.Count > 0)
                {
                    bHospital = true;

                    DataRow drHos = dtHos.Rows[0];
                    if (drHos["WARD_CODE"] != DBNull.Value)
                    {
                        strWardName = drHos["WARD_CODE"].ToString();
                    }

                    if (drHos["DEPT_CODE"] != DBNull.Value)
                    {
                        strDeptCode = drHos["DEPT_CODE"].ToString();
                    }

                    if (drHos["DIAGNOSIS"] != DBNull.Value)
                    {
                        strDiagnosis = drHos["DIAGNOSIS"].ToString();

                    }

                    if (drHos["BED_NO"] != DBNull.Value)
                    {
                        // BED_NO is parsed from text, and a negative value is raised to 0.
                        nBedNo = Convert.ToInt32(drHos["BED_NO"].ToString());

                    }
                    if (string.IsNullOrEmpty(strDiagnosis)) {
                            strDiagnosis = " ";
                    }
                    if (nBedNo < 0)
                    {
                        nBedNo = 0;
                    }

                    // An empty DEPT_CODE in the in-hospital row falls back to pat_visit's
                    // DEPT_DISCHARGE_FROM and clears bHospital, so the visit is then handled as
                    // not in hospital; if that code is empty too, a single space is used for the
                    // lookup.
                    if (string.IsNullOrEmpty(strDeptCode))
                    {
                        strDeptCode = strDischargeDeptCode;
                        bHospital = false;
                        if (string.IsNullOrEmpty(strDeptCode))
                        {
                            strDeptCode = " ";
                        }
                    }

                }
            }
            // For a visit ID of 0 or less, the department code is taken from pat_visit's
            // DEPT_ADMISSION_TO, replacing any value set above.
            if (EmrSysPubVar.getCurPatientVisitID() <= 0)
            {
                strDeptCode = strCurrentDeptCode;
            }

            /// 查询科室名称
            strSql = "select DEPT_NAME from dept_dict where DEPT_CODE='" + SqlQuote(strDeptCode) + "'";
            // A missing dept_dict row leaves the department name empty.
            objTemp = DALUse.GetSingle(strSql);
            if (objTemp != null)
            {
                strDeptName = objTemp.ToString();

            }
            ///查询病区名称
            strSql = "select DEPT_NAME from dept_dict where DEPT_CODE='" + SqlQuote(strWardName) + "'";
            // strWardName holds the WARD_CODE value, and its dept_dict name is stored in
            // strDischargeDeptName, which is written as the "病区" field.
            objTemp = DALUse.GetSingle(strSql);
            if (objTemp != null)
            {
                strDischargeDeptName = objTemp.ToString();

            }
            // 主要诊断
            string strPriDiag = null;
            strSql = "SELECT diagnosis_desc ";
            strSql += " from pat_diagnosis ";
            strSql += " WHERE (PATIENT_ID ='" + SqlQuote(EmrSysPubVar.getCurPatientID()) + "')  and VISIT_ID=" + EmrSysPubVar.getCurPatientVisitID() + "";
            // Diagnoses are ordered by type, number and sub-number, and only the first row's
            // description is used; with none, "暂未确诊" is written.
            strSql += " order by DIAGNOSIS_TYPE,DIAGNOSIS_NO,DIAGNOSIS_SUB_NO  ";
            DataSet dataSetDiag = DALUse.Query(strSql);
            if (dataSetDiag.Tables.Count > 0)
            {
                DataTable dtDiag = dataSetDiag.Tables[0];
                if (dtDiag.Rows.Count > 0)
                {
                    DataRow drDiag = dtDiag.Rows[0];
                    if (drDiag["diagnosis_desc"] != DBNull.Value)
                    {
                        strPriDiag = drDiag["diagnosis_desc"].ToString();

                    }
                }

            }

            if (string.IsNullOrEmpty(strPriDiag)) {
                strPriDiag = "暂未确诊";
            }

            // 主要诊断
            objPad.PadSetMicroField("主要诊断", strPriDiag);
            /// 病人基本信息
            objPad.PadSetMicroField("姓名", EmrSysPubVar.getCurPatientName());
            // Name, sex, patient ID and visit ID come straight from session values, not from the
            // queries above.
            objPad.PadSetMicroField("性别", EmrSysPubVar.getCurPatientSex());
            objPad.PadSetMicroField("年龄", strAge);
            objPad.PadSetMicroField("住院号", strInpNo);
            objPad.PadSetMicroField("ID号", EmrSysPubVar.getCurPatientID());
            objPad.PadSetMicroField("住院次", EmrSysPubVar.getCurPatientVisitID().ToString());
            /// 病人住院信息
            objPad.PadSetMicroField("婚姻状况", strMarried);
            objPad.PadSetMicroField("民族", strNation);
            // The translated occupation is written to both "职业" and "职别", and the work unit to
            // both "单位" and "工作单位".
            objPad.PadSetMicroField("职业", strCareerCode);
            objPad.PadSetMicroField("职别", strCareerCode);
            objPad.PadSetMicroField("出生地", strNativePlace);
            objPad.PadSetMicroField("入院日期", dtInDate.ToString("yyyy-MM-dd"));
            objPad.PadSetMicroField("入院日期中", dtInDate.ToString("yyyy年MM月dd日"));
            objPad.PadSetMicroField("入院时间", dtInDate.ToString("yyyy-MM-dd HH:mm"));
            objPad.PadSetMicroField("住院目的", strAdmissionCause);
            objPad.PadSetMicroField("入院情况", strPatAdmConditionText);
            objPad.PadSetMicroField("单位", strWorkUnit);
            objPad.PadSetMicroField("身份", strIdentity);
            objPad.PadSetMicroField("工作单位", strWorkUnit);
            objPad.PadSetMicroField("住址", strRegisteredAddress);
            // Besides the micro field, the address also replaces a literal "[住址]" placeholder in
            // the document text.
            objPad.PadEditReplaceInternal("[住址]", (strRegisteredAddress), 1);
            objPad.PadSetMicroField("电话", strPhone);
            objPad.PadSetMicroField("出生日期", dtBirth.ToString("yyyy年MM月dd日"));
            objPad.PadSetMicroField("医疗方式", strChargeType);

            // In hospital, the bed field is set only for a positive visit ID, through
            // getBedLabelByWard with the numeric bed and the session's ward code. Department,
            // ward, diagnosis and ward entry time come from the data gathered above.
            if (bHospital)
            {
                if (EmrSysPubVar.getCurPatientVisitID() > 0) ///有住院记录
                {
                    objPad.PadSetMicroField("床号", EmrSysPubFunction.getBedLabelByWard(nBedNo, EmrSysPubVar.getCurPatientWardCode()));
                }

                objPad.PadSetMicroField("科室", strDeptName);
                objPad.PadSetMicroField("病区", strDischargeDeptName);
                objPad.PadSetMicroField("临床诊断", strDiagnosis);
                objPad.PadSetMicroField("入院诊断", strDiagnosis);
                objPad.PadSetMicroField("入科日期", dtWardDateTime.ToString("yyyy-MM-dd"));
                objPad.PadSetMicroField("入科时间", dtWardDateTime.ToString("yyyy-MM-dd HH:mm"));


            }
            else
            {
                // Outside hospital, fields are written only for templates. The bed uses
                // pat_visit's BED_LABEL when the visit ID is positive and the label is non-empty,
                // otherwise a single space. The department name is looked up again from
                // DEPT_DISCHARGE_FROM; if that finds nothing, the name found earlier for
                // strDeptCode stays.
                if (bIsTemplet)
                {

                    if (EmrSysPubVar.getCurPatientVisitID() > 0 && strBedLabel != null && strBedLabel.Length > 0)
                    {
                        objPad.PadSetMicroField("床号", strBedLabel);
                    }
                    else
                    {
                        objPad.PadSetMicroField("床号", " ");

                    }
                    strSql = "select DEPT_NAME from dept_dict where DEPT_CODE='" + SqlQuote(strDischargeDeptCode) + "'";
                    objTemp = DALUse.GetSingle(strSql);
                    if (objTemp != null)
                    {
                        strDeptName = objTemp.ToString();
                    }
                    objPad.PadSetMicroField("科室", strDeptName);
                }
            }


            // Template-only fields: the notice time is the current server time and the signature
            // is the session operator.
            if (bIsTemplet)
            {
                objPad.PadSetMicroField("通知时间", (EmrSysPubFunction.getServerNow().ToString("yyyy-MM-dd HH:mm")));
                /*  * 首次病程通知某科室时间为实际通知时间;否则为观察24小时相同的时间
                    * 首次病程手术时间、病例特点时间 */
                if (bHospital)
                {
                    // The record time is server time unless at least 24 hours have passed since
                    // ward entry. In that case it becomes ward entry plus 23 hours; for example
                    // entry at 08:00 and a document written 30 hours later give 07:00 on the day
                    // after entry. The else branch repeats the same computation.
                    DateTime dtDocDateTime = EmrSysPubFunction.getServerNow();
                    TimeSpan tsDocDateTime = (EmrSysPubFunction.getServerNow() - dtWardDateTime);
                    if (tsDocDateTime.TotalHours >= 24)
                    {
                        /// 大病程观察24小时记录
                        dtDocDateTime = dtWardDateTime.AddHours(23);
                    }
                    objPad.PadSetMicroField("记录日期", dtDocDateTime.ToString("yyyy-MM-dd"));
                    objPad.PadSetMicroField("记录时间", dtDocDateTime.ToString("yyyy-MM-dd HH:mm"));
                }
                else
                {
                    DateTime dtDocDateTime = EmrSysPubFunction.getServerNow();
                    TimeSpan tsDocDateTime = (EmrSysPubFunction.getServerNow() - dtWardDateTime);
                    if (tsDocDateTime.TotalHours >= 24)
                    {
                        /// 大病程观察24小时记录
                        dtDocDateTime = dtWardDateTime.AddHours(23);
                    }
                    objPad.PadSetMicroField("记录日期", dtDocDateTime.ToString("yyyy-MM-dd"));
                    objPad.PadSetMicroField("记录时间", dtDocDateTime.ToString("yyyy-MM-dd HH:mm"));
                }
                objPad.PadSetMicroField("签名", (EmrSysPubVar.getOperator()));
            }
            /// 更新文档微变量
            objPad.PadUpdateMicroField(true);
        }
    }


    /// <summary>
    /// Holds the delegate type for a pad right-click, which receives the pad's document mode as an
    /// int.
    /// </summary>
    public class EMREditDelegates
    {
        public delegate void EMRPadRightClick(int nEMRPadDocumentMode);
    }


}
