/*
 * Exercises EMREditDAL and EMREditMrPadDAL against a PostgreSQL schema that each test seeds
 * through Sql, checking row filters, ordering, returned column names and side effects read back
 * with DALUse.GetSingle. Column turns a result into a string array and FileRow inserts
 * mr_file_index rows for patient P001 visit 1. Globals set through EmrSysPubVar, such as the
 * database user, operator and computer name, change what several calls return or write, so each
 * test sets them before the call that reads them.
 */
using System;
using System.Data;
using System.Linq;
using ELBEREX.EmrSysCom;
using ELBEREX.EmrSysDAL;
using Xunit;

namespace ELBEREX.OutpatientEMREdit.Tests
{
    /// <summary>The DALs' calls against PostgreSQL.</summary>
    public class DalTests : TestBase
    {
        /// <summary>
        /// Reads one column of the first table in row order, so array equality also checks the
        /// query's ordering; a DBNull reads as an empty string.
        /// </summary>
        private static string[] Column(DataSet ds, string strColumn)
        {
            return ds.Tables[0].Rows.Cast<DataRow>().Select(dr => dr[strColumn].ToString()).ToArray();
        }

        /// <summary>
        /// mr_code is the class followed by "01", so FileRow(1, "AN", ...) makes the code AN01 that
        /// isTempletFileHasUsed looks for.
        /// </summary>
        private static void FileRow(int nFileNo, string strMrClass, string strFlag, string strCaption)
        {
            Sql("insert into mr_file_index (patient_id,visit_id,file_no,file_name,mr_class,mr_code,file_flag,caption_date_time) values ('P001',1," + nFileNo + ",'F" + nFileNo + "','" + strMrClass + "','" + strMrClass + "01','" + strFlag + "','" + strCaption + "')");
        }

        [Fact]
        public void CatalogFileAndTempletQueries()
        {
            Sql("insert into emr_catalog_dict (catalog_code,catalog_name) values ('AN','门诊病历'),('AC','病程记录')",
                "insert into emr_catalog_by_module (application,parent_code,catalog_code,show_order) values ('门诊医生站','0','AN',1),('门诊医生站','0','AC',2),('住院医生站','0','AN',1)");
            // Of the catalogs seeded for parent 0, only AN comes back; the inpatient station's AN
            // link does not add a second row.
            Assert.Equal(new[] { "门诊病历" }, Column(EMREditDAL.getEmrCatalog("0"), "CATALOG_NAME"));

            FileRow(2, "AN", "1", "2026-03-02 08:00:00");
            FileRow(1, "AN", "1", "2026-03-01 08:00:00");
            FileRow(3, "AC", "1", "2026-03-01 09:00:00");
            // Class AN files of visit 1 come back ordered by caption time, so file 1, captioned a
            // day earlier, precedes file 2 although it was inserted later; the AC file is left
            // out.
            Assert.Equal(new[] { "1", "2" }, Column(EMREditDAL.getMrFileIndex("P001", 1, "AN"), "FILE_NO"));
            // The check is by patient, visit and template code: AN01 is used in visit 1 but not in
            // visit 2.
            Assert.True(EMREditDAL.isTempletFileHasUsed("P001", 1, "AN01"));
            Assert.False(EMREditDAL.isTempletFileHasUsed("P001", 2, "AN01"));

            Sql("insert into mr_templet_index (mr_class,mr_code,mr_name,dept_code,visibled,file_flag) values " +
                "('AN','AN030101','本科','0301',1,3),('AN','AN030102','全院','*',1,3),('AN','AN030103','他科','0302',1,3)," +
                "('AN','AN030104','隐藏','0301',0,3),('AN','AN030105','草稿','0301',1,1),('AN','AN03010101','子级','0301',1,3),('AN','AN990101','共享','*',1,3)");
            // Kept are the visible, finished (flag 3) templates of department 0301 and the shared
            // one of AN0301. Dropped are another department's, the hidden one, the draft with flag
            // 1, the ten-character child code, and the shared code outside the AN0301 prefix.
            Assert.Equal(new[] { "本科", "全院" }, Column(EMREditDAL.getTempletFileIndex("AN", "AN0301", 8, "0301"), "MR_NAME"));

            Sql("insert into emr_recorder_master (patient_id,visit_id,record_datetime,record_title) values ('P001',1,'2026-03-02','二'),('P001',1,'2026-03-01','一'),('P002',1,'2026-03-01','他')");
            // Only patient P001 visit 1 records, ordered by record date ascending; the other
            // patient's row is excluded.
            Assert.Equal(new[] { "一", "二" }, Column(EMREditDAL.getEmrRecorderMaster("P001", 1), "RECORD_TITLE"));
        }

        [Fact]
        public void PartStatusAndChecks()
        {
            Sql("insert into pat_visit (patient_id,visit_id,mr_doctor_part_status,mr_nurse_part_status) values ('P001',1,0,0)");
            // The third argument picks the part and the fourth is the status: (1,1) sets the
            // doctor part to 1 and (2,3) the nurse part to 3, as the read-back shows. A visit
            // without a pat_visit row updates nothing and returns 0.
            Assert.Equal(1, EMREditDAL.setPartStatus("P001", 1, 1, 1));
            Assert.Equal(1, EMREditDAL.setPartStatus("P001", 1, 2, 3));
            Assert.Equal(0, EMREditDAL.setPartStatus("P001", 2, 1, 1));
            DataRow dr = EMREditDAL.getPartStatus("P001", 1).Tables[0].Rows[0];
            Assert.Equal("1", dr["mr_doctor_part_status"].ToString());
            Assert.Equal("3", dr["mr_nurse_part_status"].ToString());

            // IsQC is false while hospital_config is empty and true once it holds a row of 1.
            Assert.False(EMREditDAL.IsQC());
            Sql("insert into hospital_config values (1)");
            Assert.True(EMREditDAL.IsQC());

            // a temporary AC file at 10:00:00 counts for a record captioned at or after that second only
            FileRow(1, "AC", "T", "2026-03-01 10:00:00");
            // One second before the temporary AC file's caption time.
            mr_file_info info = new mr_file_info { mr_class = "AC", caption_date_time = new DateTime(2026, 3, 1, 9, 59, 59) };
            Assert.False(EMREditDAL.getPrintCheckCommit(info));
            info.caption_date_time = new DateTime(2026, 3, 1, 10, 0, 0);
            Assert.True(EMREditDAL.getPrintCheckCommit(info));
            info.mr_class = "AN";
            // The same time with class AN finds nothing, because the temporary file is AC.
            Assert.False(EMREditDAL.getPrintCheckCommit(info));
        }

        [Fact]
        public void RepositoryItems()
        {
            string[] tables = { "cure_standard_repository", "dis_diag_repository", "drug_repository", "criterion_repository" };
            for (int nType = 0; nType < 4; nType++)
            {
                // The same four rows go into each table, which nType 0 to 3 selects in array
                // order.
                Sql("insert into " + tables[nType] + " (item_id,parent_id,serial_no,item_name,son_node) values (1,0,'10','乙',0),(2,0,'9','甲',1),(3,2,'1','丙',0),(4,0,'2','丁',0)");
                // Parent 0 returns the root items ordered by serial_no as a number, 2, 9, 10;
                // compared as text, '10' would sort first.
                Assert.Equal(new[] { "丁", "甲", "乙" }, Column(EMREditDAL.getRepositoryItem(0, nType), "ITEM_NAME"));
                // Parent 2 returns its only child, item 3.
                Assert.Equal(new[] { "3" }, Column(EMREditDAL.getRepositoryItem(2, nType), "ITEM_ID"));
                // -1 returns the items with son_node 0 from any level in the order shown, leaving
                // out the item that has children.
                Assert.Equal(new[] { "丁", "丙", "乙" }, Column(EMREditDAL.getRepositoryItem(-1, nType), "ITEM_NAME"));
            }
            // A type outside 0 to 3 yields null instead of an empty set.
            Assert.Null(EMREditDAL.getRepositoryItem(0, 4));
        }

        [Fact]
        public void FileOpenAndEditLocks()
        {
            // Both calls add an open row for F1 whatever the first argument, so the open count is
            // 2.
            Assert.True(EMREditMrPadDAL.addMrFileOpen(1, 1, "F1"));
            Assert.True(EMREditMrPadDAL.addMrFileOpen(0, 1, "F1"));
            Assert.Equal(2, EMREditMrPadDAL.getFileCurOpenTimes("F1"));
            // With the computer name left as the base sets it, the open rows report no conflict;
            // after switching to PC02, the message names the editing user, department and computer
            // PC01.
            Assert.Equal("", EMREditMrPadDAL.fileIsEditStatus("F1"));

            EmrSysPubVar.setComputerName("PC02");
            Assert.Equal("该文件已经由：U01张医生(内科)编辑中！所使用电脑：PC01", EMREditMrPadDAL.fileIsEditStatus("F1"));

            Sql("insert into mr_file_index (patient_id,visit_id,file_no,file_edit_apply_priority,file_edit_apply_time_limit) values " +
                "('P001',1,1,null,null),('P001',1,2,0,null),('P001',1,3,2,localtimestamp - interval '1 hour'),('P001',1,4,2,localtimestamp + interval '1 hour')");
            // Only file 3, whose priority 2 request expired an hour ago, gives the time-limit
            // message, and only with second argument 1, not 2. A null request, priority 0 or a
            // limit still in the future all return "".
            Assert.Equal("", EMREditMrPadDAL.checkFileEditApplyTimeLimit(1, 1));
            Assert.Equal("", EMREditMrPadDAL.checkFileEditApplyTimeLimit(2, 1));
            Assert.Equal("", EMREditMrPadDAL.checkFileEditApplyTimeLimit(3, 2));
            Assert.StartsWith("该文件编辑申请时效为：", EMREditMrPadDAL.checkFileEditApplyTimeLimit(3, 1));
            Assert.Equal("", EMREditMrPadDAL.checkFileEditApplyTimeLimit(4, 1));
        }

        [Fact]
        public void FileIndex()
        {
            EmrSysPubVar.setDbUser("zhang");
            mr_file_info info = new mr_file_info { file_no = 1, file_name = "F1", topic = "门诊'病历", mr_class = "AN", mr_code = "AN01", file_flag = "T" };
            // The first time becomes create_date_time and the creator is the database user set
            // just before; the apostrophe in the topic does not stop the insert.
            Assert.True(EMREditMrPadDAL.insertMrFileIndex(info, new DateTime(2026, 3, 1, 8, 5, 9), new DateTime(2026, 3, 1, 7, 0, 0)));
            // The count is per class: one AN file and none of AC.
            Assert.Equal(1, EMREditMrPadDAL.getMrFileIndexCounts("AN"));
            Assert.Equal(0, EMREditMrPadDAL.getMrFileIndexCounts("AC"));
            Assert.Equal(new DateTime(2026, 3, 1, 8, 5, 9), DALUse.GetSingle("select create_date_time from mr_file_index"));
            Assert.Equal("zhang", DALUse.GetSingle("select creator_id from mr_file_index"));

            // The update writes the new flag and resets file_edit_apply_priority from 2 to 0, as
            // the joined read-back "1|0" shows.
            Sql("update mr_file_index set file_edit_apply_priority = 2");
            info.file_flag = "1";
            Assert.True(EMREditMrPadDAL.updateMrFileIndex(info, new DateTime(2026, 3, 2, 9, 0, 0)));
            Assert.Equal("1|0", DALUse.GetSingle("select file_flag || '|' || file_edit_apply_priority from mr_file_index"));
            // The time passed to updateMrFileIndex becomes last_modify_date_time.
            Assert.Equal(new DateTime(2026, 3, 2, 9, 0, 0), DALUse.GetSingle("select last_modify_date_time from mr_file_index"));

            info.topic = "复诊";
            info.caption_date_time = new DateTime(2026, 3, 3, 10, 30, 0);
            // Both topic and caption time are rewritten; the read-back finds the row by its new
            // topic.
            Assert.True(EMREditMrPadDAL.updateMrFileIndexTopicAndTime(info));
            Assert.Equal(new DateTime(2026, 3, 3, 10, 30, 0), DALUse.GetSingle("select caption_date_time from mr_file_index where topic = '复诊'"));

            Assert.True(EMREditMrPadDAL.deleteMrFileIndex(1));
            // A second delete of the same file returns false, so the result tracks whether a row
            // was removed.
            Assert.False(EMREditMrPadDAL.deleteMrFileIndex(1));
        }

        [Fact]
        public void DiagnosesAndVitalSigns()
        {
            // Type rows carry an order, a code, a name and a class; the type of class N must not
            // show up for class M.
            Sql("insert into emr_pat_diagnosis_type values (2,'B','出院诊断','M'),(1,'A','门诊诊断','M'),(1,'C','其他','N')",
                "insert into pat_diagnosis (patient_id,visit_id,diagnosis_type,diagnosis_type_name,diagnosis_no,diagnosis_sub_no,diagnosis_desc,diagnosis_date) values " +
                "('P001',1,'M','门诊诊断',1,0,'感冒','2026-03-01 08:00:00'),('P001',1,'M','出院诊断',1,0,'肺炎',null),('P001',2,'M','门诊诊断',1,0,'旧',null)",
                "insert into vital_signs_rec values ('P001',1,'2026-03-01','2026-03-01 08:00','体温','36.5','℃'),('P001',1,'2026-03-01','2026-03-01 14:00','体温','37.5','℃')");
            // Class M types come back by their order value, 1 before 2, and the class N type is
            // excluded.
            Assert.Equal(new[] { "门诊诊断", "出院诊断" }, Column(EMREditMrPadDAL.getPatDiagnosisType("M"), "PAT_DIAGNOSIS_TYPE_NAME"));
            // An empty type name returns every class M diagnosis of visit 1; the visit 2 row is
            // excluded.
            Assert.Equal(2, EMREditMrPadDAL.getPatDiagnosis("M", "").Tables[0].Rows.Count);
            // Takes no arguments, yet returns visit 1's two rows, so patient and visit come from
            // the current globals.
            Assert.Equal(2, EMREditMrPadDAL.getPatDiagnose().Tables[0].Rows.Count);
            // Vital signs come back newest first, under the Chinese value column.
            Assert.Equal(new[] { "37.5", "36.5" }, Column(EMREditMrPadDAL.getVitalSignsRec(), "值"));

            // Rows come back with Chinese column names, which updatePatDiagnosis reads from the
            // edited row.
            DataRow dr = EMREditMrPadDAL.getPatDiagnosis("M", "门诊诊断").Tables[0].Rows[0];
            Assert.Equal("感冒", dr["诊断名称"]);
            dr["子号"] = 1;
            dr["诊断名称"] = "病毒性'感冒";
            Assert.True(EMREditMrPadDAL.updatePatDiagnosis(dr));
            // The diagnosis keeps its original date, and the apostrophe is stored as typed.
            Assert.Equal(new DateTime(2026, 3, 1, 8, 0, 0), DALUse.GetSingle("select diagnosis_date from pat_diagnosis where diagnosis_desc = '病毒性''感冒'"));
            DataRow drNoDate = EMREditMrPadDAL.getPatDiagnosis("M", "出院诊断").Tables[0].Rows[0];
            drNoDate["子号"] = 1;
            // After the update two dateless discharge rows exist: the sub-number 0 row remains and
            // a row with sub-number 1 is added, its date still null.
            Assert.True(EMREditMrPadDAL.updatePatDiagnosis(drNoDate));
            Assert.Equal(2L, DALUse.GetSingle("select count(*) from pat_diagnosis where diagnosis_type_name = '出院诊断' and diagnosis_date is null"));

            // Only the row matching dr, the edited sub-number 1 row, is deleted; the original
            // diagnosis stays.
            Assert.True(EMREditMrPadDAL.deletePatDiagnosisRow(dr, "门诊诊断"));
            Assert.Equal(new[] { "感冒" }, Column(EMREditMrPadDAL.getPatDiagnosis("M", "门诊诊断"), "诊断名称"));
            // Deleting by type names removes the outpatient type's rows; the two discharge rows
            // remain.
            Assert.True(EMREditMrPadDAL.deletePatDiagnosis("M", new[] { "门诊诊断" }));
            Assert.Equal(new[] { "肺炎", "肺炎" }, Column(EMREditMrPadDAL.getPatDiagnosis("M", ""), "诊断名称"));
            // A null list deletes every class M row of the current visit, leaving only the visit 2
            // row.
            Assert.True(EMREditMrPadDAL.deletePatDiagnosis("M", null));
            Assert.Equal(1L, DALUse.GetSingle("select count(*) from pat_diagnosis"));
        }

        private static mr_file_info SignFile(string strCreator, string strFlag)
        {
            return new mr_file_info { file_no = 1, creator_id = strCreator, file_flag = strFlag };
        }

        [Fact]
        public void SigningPriority()
        {
            Sql("insert into staff_dict (db_user,user_name,authority) values ('D1','医师',1),('D2','上级',2),('D9','主任',9),('D8','副主任',2)",
                "insert into mr_on_line values ('P001',1,'0301','D1',null,null)",
                "insert into mr_file_index (patient_id,visit_id,file_no) values ('P001',1,1)");
            // Returns the mr_on_line row of the current patient with its requesting doctor.
            Assert.Equal("D1", EMREditMrPadDAL.getPatientPriority().Rows[0]["REQUEST_DOCTOR_ID"]);

            EmrSysPubVar.setDbUser("D1");
            // The creator signing his own temporary file gets 0.
            Assert.Equal(0, EMREditMrPadDAL.getPatientPriorityByGroup(SignFile("D1", "T")));

            // a temporary file: a superior doctor above the creator becomes its parent
            EmrSysPubVar.setDbUser("D2");
            mr_file_info info = SignFile("D1", "T");
            // An authority 2 user gets 1, and the parent is written both into the passed info and
            // into mr_on_line.
            Assert.Equal(1, EMREditMrPadDAL.getPatientPriorityByGroup(info));
            Assert.Equal("D2", info.parent_id);
            Assert.Equal("D2", DALUse.GetSingle("select parent_doctor_id from mr_on_line"));

            // a chief over a file signed by a superior doctor takes the superior place and moves him down
            EmrSysPubVar.setDbUser("D9");
            EmrSysPubVar.setOperator("主任");
            info = SignFile("D1", "1");
            info.supper_id = "D8";
            info.supper_name = "副主任";
            // An authority 9 user gets 8. The earlier superior D8 becomes parent, D9 becomes
            // superior, and the names written to mr_file_index come from the info's superior name
            // and the operator name.
            Assert.Equal(8, EMREditMrPadDAL.getPatientPriorityByGroup(info));
            Assert.Equal("D8|D9", info.parent_id + "|" + info.supper_id);
            Assert.Equal("D8|D9", DALUse.GetSingle("select parent_doctor_id || '|' || super_doctor_id from mr_on_line"));
            Assert.Equal("D8|副主任|D9|主任", DALUse.GetSingle("select parent_id || '|' || parent_name || '|' || supper_id || '|' || supper_name from mr_file_index"));

            // a chief over a file that has neither a superior nor a chief yet takes the chief place
            info = SignFile("D1", "1");
            info.parent_id = info.supper_id = null;
            // With both ids null, only the superior place is filled, with D9 and the operator
            // name.
            Assert.Equal(8, EMREditMrPadDAL.getPatientPriorityByGroup(info));
            Assert.Equal("D9|主任", info.supper_id + "|" + info.supper_name);
        }

        [Fact]
        public void ConsultRequests()
        {
            // The master row and both detail rows share the same request time, which ties them
            // together.
            Sql("insert into mr_file_index (patient_id,visit_id,file_no) values ('P001',1,5),('P001',1,6)",
                "insert into emr_consult_master values ('P001',1,0,'2026-03-01 08:30:15')",
                "insert into emr_consult_detail values ('P001',1,'0302',5,0,'2026-03-01 08:30:15'),('P001',1,'0303',6,0,'2026-03-01 08:30:15')");
            Assert.Equal("0302", EMREditMrPadDAL.GetConsultDeptCode(5));
            // A file without a detail row yields "" rather than null.
            Assert.Equal("", EMREditMrPadDAL.GetConsultDeptCode(7));

            // another request at the same time keeps the master row
            Assert.True(EMREditMrPadDAL.DeleteConsultApply(5));
            Assert.Equal(1L, DALUse.GetSingle("select count(*) from emr_consult_master"));
            // Deleting the last detail row of that request time also removes the master row.
            Assert.True(EMREditMrPadDAL.DeleteConsultApply(6));
            Assert.Equal(0L, DALUse.GetSingle("select count(*) from emr_consult_master"));

            Sql("insert into emr_consult_master values ('P001',1,0,'2026-03-02 08:00:00')",
                "insert into emr_consult_detail values ('P001',1,'0302',0,0,'2026-03-02 08:00:00')");
            // The three-argument call ties the 0302 detail row with file number 0 to file 8, since
            // the final query finds a detail row for file 8 although none was inserted; afterwards
            // both master and detail show status 1.
            Assert.True(EMREditMrPadDAL.UpdateConsultApplyStatus("0302", 8, 0));
            Assert.True(EMREditMrPadDAL.UpdateConsultApplyStatus(8));
            Assert.Equal("1|1", DALUse.GetSingle("select m.consult_status || '|' || d.consult_status from emr_consult_master m, emr_consult_detail d where d.file_no = 8"));
        }

        [Fact]
        public void EditorDictionaries()
        {
            Sql("insert into sexual_character_dict values ('男','他'),('女','她')",
                "insert into mr_item_index (mr_class,mr_code,mr_name,input_code,templet_file_name,mr_attr,dept_code,visibled) values " +
                "('BC','BC01','体检',  'TJ','tj.txt','1','0301',1),('BC','BC02','他科','TK','tk.txt','1','0302',1),('BC','BC03','隐藏','YC','yc.txt','1','*',0),('BD','BD01','分类','FL',null,'0','*',1)",
                "insert into mr_item_tree values ('BC','BC01','条目','*'),('BC','BC02','他科条目','0302')",
                "insert into emr_button_vs_table values ('添加用药','drug')",
                "insert into emr_dept_repository values ('K1','根',1,0,''),('K1','叶',2,1,'内容'),('K2','他类',3,0,'')",
                "insert into emr_dept_repository_class values ('K1','常用语')",
                "insert into spec_symbol_dict values ('℃')",
                "insert into emr_sketch_dict values ('眼','eye.txt','sk','*'),('耳','ear.txt','sk','0302')",
                "insert into emr_pad_input_dict (mr_code,mr_name,mr_attr) values ('B01','婚育史','0'),('A01','其他','1')",
                "insert into emr_templet_register_item_dict values ('姓名','张三','宏'),('表','x','表格')",
                "insert into emr_replace_dict (dept_code,findtext,target) values ('0301','a','AN'),('*','b','*'),('0302','c','AN'),('0301','d','AC')",
                "insert into emr_structure_analyse_dict values ('主诉','x')",
                "insert into emr_check_xml_node_content values ('AN','主诉','x')");
            // Given one sex, the other is returned.
            Assert.Equal(new[] { "女" }, Column(EMREditMrPadDAL.getSexualCharacterDict("男"), "SEXUAL_NAME"));
            // Both calls keep only visible BC items of department 0301: the other department's and
            // the hidden item drop out, and class BD does not match.
            Assert.Equal(new[] { "BC01" }, Column(EMREditMrPadDAL.getEmrItemIndex("BC", 4, "BC"), "MR_CODE"));
            Assert.Equal(new[] { "BC01" }, Column(EMREditMrPadDAL.getEmrItem("BC", 4, "BC"), "MR_CODE"));
            Assert.Equal("drug", EMREditMrPadDAL.getButtonTableName("添加用药"));
            // An unknown button gives "" rather than null; IsRepositoryClass below does the same.
            Assert.Equal("", EMREditMrPadDAL.getButtonTableName("无"));
            // Returns the children of parent 1 within class K1, under a LABEL column.
            Assert.Equal(new[] { "叶" }, Column(EMREditMrPadDAL.getEmrKnowledgeItem("K1", 1), "LABEL"));
            Assert.Equal("K1", EMREditMrPadDAL.IsRepositoryClass("常用语"));
            Assert.Equal("", EMREditMrPadDAL.IsRepositoryClass("无"));
            Assert.Equal(new[] { "℃" }, Column(EMREditMrPadDAL.getSymbol(), "SYMBOL"));
            // Keywords ignore the visible flag, so the hidden item appears, but the other
            // department's item and the BD classification do not.
            Assert.Equal(new[] { "体检", "隐藏" }, Column(EMREditMrPadDAL.getItemKeyword(), "名称"));
            Assert.Equal(new[] { "BC01" }, Column(EMREditMrPadDAL.getItemTZK(), "PREFIX_CODE"));
            // Only the shared sketch comes back; the one for department 0302 is excluded.
            Assert.Equal(new[] { "眼" }, Column(EMREditMrPadDAL.getSketchDict(), "名称"));
            Assert.Equal(new[] { "婚育史" }, Column(EMREditMrPadDAL.getInputDict(), "名称"));
            Assert.Equal(new[] { "姓名" }, Column(EMREditMrPadDAL.getTempletRegisterItemDict(), "名称"));
            // For class AN, the shared row comes first, then the 0301 row; the 0302 row and the AC
            // row are excluded.
            Assert.Equal(new[] { "b", "a" }, Column(EMREditMrPadDAL.getEmrReplaceDict("AN"), "FINDTEXT"));
            Assert.Single(EMREditMrPadDAL.getStructureAnalyseDict().Tables[0].Rows);
            Assert.Equal(new[] { "主诉" }, Column(EMREditMrPadDAL.getEmrCheckXmlNodeContentDict("AN"), "XML_NODE"));
            Assert.Equal("tj.txt", EMREditMrPadDAL.getEmrItemIndexByName("BC", "体检").Rows[0]["TEMPLET_FILE_NAME"]);
            // The name lookup also respects department: the other department's item returns no
            // rows.
            Assert.Empty(EMREditMrPadDAL.getEmrItemIndexByName("BC", "他科").Rows);
        }
    }
}
