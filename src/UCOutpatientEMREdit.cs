/*
 * COM-visible outpatient record control. It hosts the editor pad below a New button, routes the
 * pad's keyword and right-click events to handlers, and exposes the Test interface so a host can
 * pass in a diagnosis. New looks up the outpatient catalog and lets the user pick a template. The
 * archive then copies the template file to the session temp path, the pad inserts that file, and
 * patient content and micro fields are filled in. The right-click event hands the pad's document
 * mode to the host.
 */
namespace ELBEREX.OutpatientEMREdit
{
    using System;
    using System.Data;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using ELBEREX.EmrSysAdaper;
    using ELBEREX.EmrSysCom;
    using ELBEREX.EmrSysUserCtl;

    /// <summary>
    /// 门诊电子病历控件：宿主程序经 COM 接口 Test 调用
    /// </summary>
    [ComVisible(true)]
    [Guid("6B1E2D34-5C7A-4F1B-9E58-3D2A7C4B8E61")]
    [ProgId("ELBEREX.OutpatientEMREdit")]
    [ClassInterface(ClassInterfaceType.None)]
    public class UCOutpatientEMREdit : UserControl, Test
    {
        /// <summary>
        /// Every handler here works on this one pad instance, which holds the document text.
        /// </summary>
        private UCEMREditMrPad ucEMREditMrPad;
        private Button btnNew;

        /// <summary>
        /// 右键单击病历时把文档状态告知宿主
        /// </summary>
        public event EMREditDelegates.EMRPadRightClick EMRPadRightClick;

        public UCOutpatientEMREdit()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.ucEMREditMrPad = new UCEMREditMrPad();
            this.btnNew = new Button();
            base.SuspendLayout();
            this.btnNew.Dock = DockStyle.Top;
            this.btnNew.Name = "btnNew";
            this.btnNew.Text = "新建";
            this.btnNew.Click += new EventHandler(this.btnNew_Click);
            this.ucEMREditMrPad.Dock = DockStyle.Fill;
            this.ucEMREditMrPad.Name = "ucEMREditMrPad";
            this.ucEMREditMrPad.PadKeywordButtonClick += delegate(string strButtonName) { EMREditMrPadBLL.DowithKeywordButton(this.ucEMREditMrPad, strButtonName, true); };
            this.ucEMREditMrPad.PadKeywordSelected += delegate(string strSelectedText) { EMREditMrPadBLL.DowithKeyword(this.ucEMREditMrPad, strSelectedText); };
            this.ucEMREditMrPad.PadRightClick += new EventHandler(this.ucEMREditMrPad_RightClick);
            base.Controls.Add(this.ucEMREditMrPad);
            base.Controls.Add(this.btnNew);
            base.Name = "UCOutpatientEMREdit";
            base.Size = new System.Drawing.Size(640, 480);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// The host's handler runs only if one is attached. It receives the pad's mode: 0 new, 1
        /// editing, above 1 signed or finished.
        /// </summary>
        private void ucEMREditMrPad_RightClick(object sender, EventArgs e)
        {
            if (this.EMRPadRightClick != null)
            {
                this.EMRPadRightClick(this.ucEMREditMrPad.PadGetDocumentMode());
            }
        }

        /// <summary>
        /// 新建：选择门诊病历模板，取回文件，填入病人信息
        /// </summary>
        private void btnNew_Click(object sender, EventArgs e)
        {
            // 病历目录的根为 "0"
            DataTable dtCatalog = EMREditDAL.getEmrCatalog("0").Tables[0];
            // An empty catalog stops with a message before any dialog opens. Otherwise only the
            // first row's CATALOG_CODE is used as the record class.
            if (dtCatalog.Rows.Count == 0)
            {
                MessageBox.Show("未找到门诊病历目录!");
                return;
            }
            string strMrClass = dtCatalog.Rows[0]["CATALOG_CODE"].ToString();
            mr_templet_info info;
            using (frmTempletSel objTempletSel = new frmTempletSel())
            {
                objTempletSel.setClassCode(strMrClass);
                objTempletSel.setFileNo(EMREditMrPadDAL.getMrFileIndexCounts(strMrClass));
                // Cancel leaves the pad unchanged. The template info is read while the dialog is
                // still alive, before using disposes it.
                if (objTempletSel.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                info = objTempletSel.getTempletInfo();
            }
            // retrieveEmrFile takes {2, file name, access path}, copies the file to
            // EmrSysPubVar.getTempFileFullName() and returns false when the file is not found.
            if (false == EMRArchiveAdaperUse.retrieveEmrFile(new object[] { 2, info.templet_file_name, info.access_path }))
            {
                MessageBox.Show("【" + info.templet_file_name + "】模板文件未挂接!");
                return;
            }
            // The insert must follow retrieval because it reads the temp file just written. The
            // text goes in at the caret, replacing any selection, and the content and micro-field
            // passes then work on it.
            this.ucEMREditMrPad.PadFileInsert(EmrSysPubVar.getTempFileFullName(), 0);
            EMREditMrPadBLL.replaceWithExistContent(this.ucEMREditMrPad, true, info);
            EMREditMrPadBLL.updatePadMicroField(this.ucEMREditMrPad, true);
        }

        //测试
        public int MyAdd(int a, int b)
        {
            return a + b;
        }

        //测试
        public string MyStrCat(string s1, string s2)
        {
            return s1 + s2;
        }

        /// <summary>
        /// 宿主传入诊断，同步门诊诊断时插入病历
        /// </summary>
        public void MyDiagnose(string strParm)
        {
            // Only stores the text in a static field that all instances share. Nothing is inserted
            // until EMREditBLL.SetDiagnosis runs.
            EMREditBLL.m_strDiagnosis = strParm;
        }
    }
}
