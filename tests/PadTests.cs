/*
 * Tests the template selection dialog and the keyword, keyword button and micro field handling of
 * EMREditMrPadBLL on a standalone pad. The constructor recreates a temporary archive with a kw
 * subfolder and points EMR_ARCHIVE at it, so files written by Archive are what template keywords
 * load. Document sets the pad text and caret; dialogs are answered by handlers registered with
 * Answer before the call that opens them, and AnswerMessage captures message box text. Assertions
 * compare the pad's whole text after each call.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ELBEREX.EmrSysCom;
using ELBEREX.EmrSysUserCtl;
using Xunit;

namespace ELBEREX.OutpatientEMREdit.Tests
{
    /// <summary>The template dialog, keyword buttons, keywords and the new record's fill.</summary>
    public class PadTests : TestBase
    {
        /// <summary>
        /// Each instance uses the same path, so the constructor deletes it first to keep earlier
        /// tests' files out.
        /// </summary>
        private readonly string m_strArchive = Path.Combine(Path.GetTempPath(), "emr-archive-test");
        /// <summary>
        /// Not readonly because a test replaces it to run a second fill on a fresh pad.
        /// </summary>
        private UCEMREditMrPad pad = new UCEMREditMrPad();

        public PadTests()
        {
            if (Directory.Exists(this.m_strArchive))
            {
                Directory.Delete(this.m_strArchive, true);
            }
            Directory.CreateDirectory(Path.Combine(this.m_strArchive, "kw"));
            Environment.SetEnvironmentVariable("EMR_ARCHIVE", this.m_strArchive);
        }

        private void Archive(string strFileName, string strText)
        {
            File.WriteAllText(Path.Combine(this.m_strArchive, "kw", strFileName), strText);
        }

        private void Document(string strText, int nCaret)
        {
            this.pad.Text = strText;
            // Only the fifth and last arguments carry the caret offset; all others are zero.
            this.pad.PadSetSel(0, 0, 0, 0, nCaret, 0, 0, 0, 0, nCaret);
        }

        private static void Choose(TreeView tree, string strText)
        {
            // Searches the roots and then their direct children, two levels only; First throws
            // when no node has the text.
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Concat(tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>())).First(n => n.Text == strText);
        }

        /// <summary>
        /// Opens the dialog modally and returns its template, which is null when the dialog
        /// refuses.
        /// </summary>
        private static mr_templet_info ShowTempletSel(string strClass, int nFileNo)
        {
            using (frmTempletSel objTempletSel = new frmTempletSel())
            {
                objTempletSel.setClassCode(strClass);
                objTempletSel.setFileNo(nFileNo);
                objTempletSel.ShowDialog();
                return objTempletSel.getTempletInfo();
            }
        }

        /// <summary>
        /// Class AN rows: a 0301 folder with no file, its child, a shared template, and one of
        /// department 0302.
        /// </summary>
        private void Templets()
        {
            Sql("insert into mr_templet_index (mr_class,mr_code,mr_name,templet_file_name,access_path,dept_code,mr_attr,visibled,file_flag) values " +
                "('AN','AN030101','内科',null,null,'0301','1',1,3),('AN','AN03010101','内科初诊','nk.txt','kw','0301','1',1,3)," +
                "('AN','AN9901','通用复诊','ty.txt','kw','*','1',1,3),('AN','AN030201','外科','wk.txt','kw','0302','1',1,3)");
        }

        [Fact]
        public void TempletSelOffersDepartmentAndSharedTempletsAndIgnoresFolders()
        {
            this.Templets();
            string strTree = "";
            Answer<frmTempletSel>(f =>
            {
                TreeView tree = Find<TreeView>(f, "tvTempletTree");
                // Each root is written as text, image index and child count: the folder has image
                // 0 and one child, the shared template image 1 and none, and the 0302 template is
                // absent.
                strTree = string.Join(",", tree.Nodes.Cast<TreeNode>().Select(n => n.Text + n.ImageIndex + n.Nodes.Count));
                Choose(tree, "内科");
                // OK on a folder leaves the dialog open; only a template node closes it.
                Find<Button>(f, "btnOK").PerformClick();
                Assert.True(f.Visible);
                Choose(tree, "内科初诊");
                Find<Button>(f, "btnOK").PerformClick();
            });
            Assert.Equal("nk.txt", ShowTempletSel("AN", 0).templet_file_name);
            // The tree text is captured inside the handler and asserted after the dialog closes.
            Assert.Equal("内科01,通用复诊10", strTree);
        }

        [Fact]
        public void TempletSelFindsByCode()
        {
            this.Templets();
            Answer<frmTempletSel>(f =>
            {
                Answer<frmCodeInput>(c =>
                {
                    // The code list starts with three entries; the filter narrows it to the shared
                    // template.
                    Assert.Equal(3, Find<ListView>(c, "lvCode").Items.Count);
                    Find<TextBox>(c, "txtFilter").Text = "通用";
                    Find<Button>(c, "btnOK").PerformClick();
                });
                Find<Button>(f, "btnQuery").PerformClick();
                Find<Button>(f, "btnOK").PerformClick();
            });
            Assert.Equal("AN9901", ShowTempletSel("AN", 0).mr_code);
        }

        [Fact]
        public void TempletSelRefusesFirstCourseRecordByHouseMan()
        {
            EmrSysPubVar.setHouseManID("H01");
            string strMessage = "";
            AnswerMessage(s => strMessage = s);
            // With a house-man id set, the dialog refuses class AC, returns null and shows the
            // refusal message.
            Assert.Null(ShowTempletSel("AC", 0));
            Assert.Equal("首次病程记录必须是本院执业资格医师书写！", strMessage);
        }

        [Fact]
        public void KeywordButtonsCopyCloneSyncAndOpenKnowledge()
        {
            // Offset 14 is just after the colon of the empty diagnosis field.
            this.Document("{主诉:头痛\n三天}{诊断:}", 14);
            Assert.True(EMREditMrPadBLL.DowithKeywordButton(this.pad, "本页主诉", true));
            // The chief complaint is copied without its line break.
            Assert.Equal("{主诉:头痛\n三天}{诊断:头痛三天}", this.pad.Text);
            // An unknown button name returns false.
            Assert.False(EMREditMrPadBLL.DowithKeywordButton(this.pad, "字", true));

            this.Document("[[用药\n药名 剂量\n阿莫西林 0.5g\n]]", 0);
            Assert.True(EMREditMrPadBLL.DowithKeywordButton(this.pad, "添加用药", true));
            // The last table row is duplicated before the closing brackets; the header line is
            // not.
            Assert.Equal("[[用药\n药名 剂量\n阿莫西林 0.5g\n阿莫西林 0.5g\n]]", this.pad.Text);

            Sql("insert into outp_presc values ('P001',1,2,'布洛芬','0.2g','口服'),('P001',1,1,'阿莫西林','0.5g','口服'),('P001',2,1,'旧药','1g','口服')");
            this.Document("处方：", 3);
            EMREditMrPadBLL.DowithKeywordButton(this.pad, "同步门诊处方", true);
            // Visit 1 prescriptions in the order of the third column, 1 then 2, each as name, dose
            // and route with a line break; the visit 2 drug is left out.
            Assert.Equal("处方：阿莫西林 0.5g 口服\n布洛芬 0.2g 口服\n", this.pad.Text);

            Sql("insert into emr_dept_repository_class values ('K1','常用语')",
                "insert into emr_dept_repository values ('K1','体征',1,0,''),('K1','无异常',2,1,'心肺听诊无异常')");
            Answer<frmKnowledgeSelect>(f =>
            {
                // The dialog is titled with the repository class name; OK on the parent node keeps
                // it open until a leaf is chosen.
                Assert.Equal("常用语", f.Text);
                TreeView tree = Find<TreeView>(f, "tvKnowledge");
                Choose(tree, "体征");
                Find<Button>(f, "btnOK").PerformClick();
                Choose(tree, "无异常");
                Find<Button>(f, "btnOK").PerformClick();
            });
            this.Document("查体：", 3);
            Assert.True(EMREditMrPadBLL.DowithKeywordButton(this.pad, "常用语", true));
            // The leaf's content ends up ahead of the existing text, not at offset 3.
            Assert.Equal("心肺听诊无异常查体：", this.pad.Text);
        }

        [Fact]
        public void KeywordButtonsAndKeywordsRefusedPastEditing()
        {
            this.Document("{主诉:头痛}{诊断:}", 11);
            // In document mode 2 both keyword buttons and keywords return false and the text is
            // unchanged.
            this.pad.PadSetDocumentMode(2);
            Assert.False(EMREditMrPadBLL.DowithKeywordButton(this.pad, "本页主诉", true));
            Assert.False(EMREditMrPadBLL.DowithKeyword(this.pad, "日期"));
            Assert.Equal("{主诉:头痛}{诊断:}", this.pad.Text);
        }

        [Fact]
        public void KeywordsInsertTimeDateStaffAndTempletFiles()
        {
            this.Document("", 0);
            Assert.True(EMREditMrPadBLL.DowithKeyword(this.pad, "日期"));
            Assert.Equal(EmrSysPubFunction.getServerNow().ToString("yyyy年MM月dd日"), this.pad.Text);
            this.Document("", 0);
            Assert.True(EMREditMrPadBLL.DowithKeyword(this.pad, "时间"));
            // Time adds hours, minutes and seconds after the date, separated by a space.
            Assert.Matches(@"^\d{4}年\d\d月\d\d日 \d\d时\d\d分\d\d秒$", this.pad.Text);

            Sql("insert into staff_dict values ('U01','张医生','0301',1),('U02','李医生','0301',2),('U03','王医生','0302',1)");
            Answer<frmChooseMan>(f =>
            {
                CheckedListBox list = Find<CheckedListBox>(f, "clbMan");
                // Only department 0301 staff are listed; checked names are joined with the Chinese
                // list comma.
                Assert.Equal(2, list.Items.Count);
                list.SetItemChecked(0, true);
                list.SetItemChecked(1, true);
                Find<Button>(f, "btnOK").PerformClick();
            });
            this.Document("", 0);
            Assert.True(EMREditMrPadBLL.DowithKeyword(this.pad, "人员名单"));
            Assert.Equal("张医生、李医生", this.pad.Text);

            Sql("insert into mr_item_index (mr_name,mr_attr,templet_file_name,access_path,dept_code) values ('查体','1','ct.txt','kw','*')");
            string strMessage = "";
            AnswerMessage(s => strMessage = s);
            // A template entry whose file is absent returns false and names the file; once
            // written, its content is inserted.
            Assert.False(EMREditMrPadBLL.DowithKeyword(this.pad, "查体"));
            Assert.Equal("【ct.txt】模板文件未挂接!", strMessage);
            this.Archive("ct.txt", "心肺无异常");
            this.Document("", 0);
            Assert.True(EMREditMrPadBLL.DowithKeyword(this.pad, "查体"));
            Assert.Equal("心肺无异常", this.pad.Text);
        }

        [Fact]
        public void DictionaryKeywordsByInputKind()
        {
            // Input kinds: '0' offers tree items, '1' templates, 'A' one emr_dict code list, 'B' a
            // whole table.
            Sql("insert into emr_pad_input_dict values ('B01','既往史','0',null,null),('B02','专科检查','1','zk.txt','kw')," +
                "('B03','职业','A','OCCU','dict'),('B04','全部','B','emr_dict',''),('A05','无效','0',null,null)",
                "insert into mr_item_tree values ('B01','B0101','高血压','*'),('B01','B0102','糖尿病','*')",
                "insert into mr_item_index (mr_class,mr_code,mr_name,templet_file_name,access_path,mr_attr,dept_code,visibled) values ('B02','B0201','眼科','yk.txt','kw','2','*',1)",
                "insert into emr_dict values ('OCCU','01','教师'),('OCCU','02','工人'),('BLOOD','A','A型')");
            Answer<frmChooseItem>(f =>
            {
                TreeView tree = Find<TreeView>(f, "tvItem");
                // Checking both roots inserts both names in tree order.
                tree.Nodes[0].Checked = tree.Nodes[1].Checked = true;
                Find<Button>(f, "btnOK").PerformClick();
            });
            this.Document("", 0);
            Assert.True(EMREditMrPadBLL.DowithKeyword(this.pad, "既往史"));
            Assert.Equal("高血压、糖尿病", this.pad.Text);

            // the message names the file of the template that was chosen
            string strMessage = "";
            Answer<frmChooseKeyword>(f => { Choose(Find<TreeView>(f, "tvKeyword"), "眼科"); Find<Button>(f, "btnOK").PerformClick(); });
            AnswerMessage(s => strMessage = s);
            Assert.False(EMREditMrPadBLL.DowithKeyword(this.pad, "专科检查"));
            Assert.Equal("【yk.txt】模板文件未挂接!", strMessage);
            this.Archive("yk.txt", "视力正常");
            Answer<frmChooseKeyword>(f => { Choose(Find<TreeView>(f, "tvKeyword"), "眼科"); Find<Button>(f, "btnOK").PerformClick(); });
            this.Document("", 0);
            Assert.True(EMREditMrPadBLL.DowithKeyword(this.pad, "专科检查"));
            Assert.Equal("视力正常", this.pad.Text);

            Answer<frmCodeInput>(f =>
            {
                // Only the OCCU codes are listed; filtering on the character picks the second.
                Assert.Equal(2, Find<ListView>(f, "lvCode").Items.Count);
                Find<TextBox>(f, "txtFilter").Text = "工";
                Find<Button>(f, "btnOK").PerformClick();
            });
            this.Document("", 0);
            Assert.True(EMREditMrPadBLL.DowithKeyword(this.pad, "职业"));
            Assert.Equal("工人", this.pad.Text);

            Answer<frmCodeInput>(f =>
            {
                // Kind B lists all three emr_dict rows; Cancel makes the keyword return false and
                // leaves the text.
                Assert.Equal(3, Find<ListView>(f, "lvCode").Items.Count);
                Find<Button>(f, "btnCancel").PerformClick();
            });
            Assert.False(EMREditMrPadBLL.DowithKeyword(this.pad, "全部"));
            Assert.False(EMREditMrPadBLL.DowithKeyword(this.pad, "无效"));
            Assert.Equal("工人", this.pad.Text);
        }

        /// <summary>
        /// Fields are separated by | so tests can split the filled text.
        /// </summary>
        private const string MicroDocument = "{@姓名}|{@年龄}|{@职业}|{@科室}|{@床号}|{@主要诊断}|{@记录时间}|[住址]";

        /// <summary>
        /// Occupation code 17 is resolved to its name through emr_dict_detail; department 0399 is
        /// the ward.
        /// </summary>
        private void Patient(string strAdmission)
        {
            EmrSysPubVar.setCurPatientName("刘一");
            Sql("insert into pat_master_index values ('P001','Z100','北京','汉族','1990-06-01',null)",
                "insert into pat_visit (patient_id,visit_id,occupation,admission_date_time,mailing_address,dept_discharge_from,bed_label) values ('P001',1,'17',timestamp '" + strAdmission + "','北京市','0301','门诊3床')",
                "insert into emr_dict_detail values ('OCCUPATION','17','职员')",
                "insert into dept_dict values ('0301','内科'),('0399','内科病区')");
        }

        [Fact]
        public void MicroFieldsForOutpatientTempletPinRecordTimeAfterOneDay()
        {
            this.Patient("2026-03-01 08:00:00");
            this.Document(MicroDocument, 0);
            // The admission is long past, so the record time is pinned 23 hours after admission,
            // 08:00 becoming 07:00 the next day; without a diagnosis the field gets the
            // not-yet-diagnosed text.
            EMREditMrPadBLL.updatePadMicroField(this.pad, true);
            Assert.Equal("刘一|35岁|职员|内科|门诊3床|暂未确诊|2026-03-02 07:00|北京市", this.pad.Text);

            this.pad = new UCEMREditMrPad();
            this.Document(MicroDocument, 0);
            // With false, department, bed and record time keep their placeholders.
            EMREditMrPadBLL.updatePadMicroField(this.pad, false);
            Assert.Equal("刘一|35岁|职员|{@科室}|{@床号}|暂未确诊|{@记录时间}|北京市", this.pad.Text);
        }

        [Fact]
        public void MicroFieldsInHospitalUseBedWardAndRecentWardTime()
        {
            DateTime dtNow = EmrSysPubFunction.getServerNow();
            // An admission one hour ago makes the record time the current time.
            this.Patient(dtNow.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss"));
            EmrSysPubVar.setCurPatientWardCode("0399");
            Sql("insert into pats_in_hospital values ('P001',1,'0399','0301','肺炎',3,null)",
                "insert into bed_rec values ('0399',3,'+3床')",
                "insert into pat_diagnosis (patient_id,visit_id,diagnosis_type,diagnosis_no,diagnosis_sub_no,diagnosis_desc) values ('P001',1,'2',1,0,'次要'),('P001',1,'1',1,0,'主要')");
            this.Document(MicroDocument + "|{@病区}|{@入院诊断}", 0);
            EMREditMrPadBLL.updatePadMicroField(this.pad, true);
            string[] fields = this.pad.Text.Split('|');
            // Same age rule as the code: subtract one before the June birthday.
            int nAge = dtNow.Year - 1990 - (dtNow < new DateTime(dtNow.Year, 6, 1) ? 1 : 0);
            // The bed label comes from bed_rec, and the main diagnosis is the type 1 row, not type
            // 2.
            Assert.Equal("刘一|" + nAge + "岁|职员|内科|+3床|主要", string.Join("|", fields.Take(6)));
            Assert.InRange((DateTime.Parse(fields[6]) - dtNow).TotalMinutes, -1, 1);
            // Field 7, the address, is skipped; the ward name comes from dept_dict and the
            // admission diagnosis from pats_in_hospital.
            Assert.Equal("内科病区|肺炎", string.Join("|", fields.Skip(8)));
        }

        [Fact]
        public void ReplaceWithExistContentFillsPlaceholders()
        {
            EmrSysPubVar.setCurVisitAdmissionDateTime(new DateTime(2026, 3, 1, 8, 0, 0));
            EmrSysPubVar.setCurPatientSex("女");
            this.Document("[当前科室]|[开单医师]|[开单日期中]|[入院日期]|$[病历特点]$", 0);
            Assert.True(EMREditMrPadBLL.replaceWithExistContent(this.pad, true, new mr_templet_info()));
            // Brackets become department, ordering doctor, today's server date and the admission
            // date; the $-marked feature field gets a sex-based phrase, keeping its dollar signs.
            Assert.Equal("内科|张医生|" + EmrSysPubFunction.getServerNow().ToString("yyyy年MM月dd日") + "|2026年03月01日|$女性患者，$", this.pad.Text);
        }
    }
}
