/*
 * Drives the outpatient editor control the way its host would: through the Test interface, through
 * the pad's right-click event and keywords, and through the New button that opens the template
 * dialog and fills the pad. The constructor finds the inner pad by its control name, and every
 * assertion reads that pad's text after an action. Database rows, patient globals and the archive
 * folder that a test sets up are what the template fill reads.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ELBEREX.EmrSysCom;
using ELBEREX.EmrSysUserCtl;
using Xunit;

namespace ELBEREX.OutpatientEMREdit.Tests
{
    /// <summary>The COM control as the host uses it.</summary>
    public class ControlTests : TestBase
    {
        /// <summary>
        /// xUnit builds a new class instance for each fact, so each test gets its own control and
        /// pad.
        /// </summary>
        private readonly UCOutpatientEMREdit control = new UCOutpatientEMREdit();
        private readonly UCEMREditMrPad pad;

        public ControlTests()
        {
            // The pad is looked up by its name inside the control; the tests then act on it
            // directly.
            this.pad = Find<UCEMREditMrPad>(this.control, "ucEMREditMrPad");
        }

        [Fact]
        public void HostInterfaceAddsConcatenatesAndHandsInTheDiagnosis()
        {
            // Assigned through the Test interface so the calls go through the host-facing members.
            Test host = this.control;
            Assert.Equal(5, host.MyAdd(2, 3));
            Assert.Equal("门诊病历", host.MyStrCat("门诊", "病历"));
            // Handing in the diagnosis does not change the pad; the text appears only when the
            // keyword button for the outpatient diagnosis is clicked, and then it is exactly the
            // diagnosis.
            host.MyDiagnose("上呼吸道感染");
            this.pad.PerformKeywordButtonClick("同步门诊诊断");
            Assert.Equal("上呼吸道感染", this.pad.Text);
        }

        [Fact]
        public void RightClickTellsTheDocumentModeAndKeywordsExpand()
        {
            // Starts at -1 so that an event that never fires leaves a value the assertion rejects.
            int nMode = -1;
            this.control.EMRPadRightClick += n => nMode = n;
            this.pad.PadSetDocumentMode(1);
            this.pad.PerformRightClick();
            Assert.Equal(1, nMode);
            this.pad.PerformKeywordSelect("日期");
            // The date keyword writes the server's current date, not the local clock, as year,
            // month and day with Chinese unit characters.
            Assert.Equal(EmrSysPubFunction.getServerNow().ToString("yyyy年MM月dd日"), this.pad.Text);
        }

        [Fact]
        public void NewRecordFromSharedTemplet()
        {
            string strArchive = Path.Combine(Path.GetTempPath(), "emr-archive-control");
            Directory.CreateDirectory(Path.Combine(strArchive, "an"));
            // Braced @ fields are filled from the patient globals and the main diagnosis row; the
            // bracketed department placeholder is replaced with the department name, as the
            // expected text shows.
            File.WriteAllText(Path.Combine(strArchive, "an", "fz.txt"), "复诊记录 {@姓名} {@性别}\n科室：[当前科室]\n诊断：{@主要诊断}\n");
            Environment.SetEnvironmentVariable("EMR_ARCHIVE", strArchive);
            EmrSysPubVar.setCurPatientName("刘一");
            EmrSysPubVar.setCurPatientSex("男");
            Sql("insert into emr_catalog_dict (catalog_code,catalog_name) values ('AN','门诊病历')",
                "insert into emr_catalog_by_module (application,parent_code,catalog_code,show_order) values ('门诊医生站','0','AN',1)",
                "insert into mr_templet_index (mr_class,mr_code,mr_name,templet_file_name,access_path,dept_code,visibled,file_flag) values " +
                "('AN','AN030101','初诊','cz.txt','an','0301',1,3),('AN','AN9901','复诊','fz.txt','an','*',1,3)",
                "insert into pat_diagnosis (patient_id,visit_id,diagnosis_type,diagnosis_no,diagnosis_sub_no,diagnosis_desc) values ('P001',1,'1',1,0,'感冒')");
            // The handler is registered before btnNew opens the dialog. The tree holds both the
            // department template and the shared one with department *; the second node is the
            // shared fz.txt, the only file written to the archive.
            Answer<frmTempletSel>(f =>
            {
                TreeView tree = Find<TreeView>(f, "tvTempletTree");
                Assert.Equal(2, tree.Nodes.Count);
                tree.SelectedNode = tree.Nodes[1];
                Find<Button>(f, "btnOK").PerformClick();
            });
            Find<Button>(this.control, "btnNew").PerformClick();
            // Name and sex come from the globals set above, and the diagnosis from the type 1 row
            // of P001 visit 1.
            Assert.Equal("复诊记录 刘一 男\n科室：内科\n诊断：感冒\n", this.pad.Text);
        }
    }
}
