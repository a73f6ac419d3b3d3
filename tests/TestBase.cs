/*
 * Provides a base class for xUnit tests that resets the database and sets a fixed outpatient
 * session before each test. It also offers helpers that run SQL, answer dialogs, read message box
 * text and find controls. Parallel runs are turned off because every test truncates the same
 * tables and overwrites static session state.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ELBEREX.EmrSysCom;
using ELBEREX.EmrSysDAL;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ELBEREX.OutpatientEMREdit.Tests
{
    /// <summary>Each test starts on empty tables with the session of one outpatient visit.</summary>
    public abstract class TestBase
    {
        protected TestBase()
        {
            // Truncates every table in the public schema through an anonymous PL/pgSQL block, so
            // each test begins with no rows.
            DALUse.ExecuteSql("DO $$ DECLARE t text; BEGIN FOR t IN SELECT tablename FROM pg_tables WHERE schemaname = 'public' LOOP EXECUTE 'TRUNCATE ' || t; END LOOP; END $$");
            EmrSysPubVar.setCurPatientID("P001");
            EmrSysPubVar.setCurPatientVisitID(1);
            EmrSysPubVar.setUserID("U01");
            EmrSysPubVar.setDbUser("U01");
            EmrSysPubVar.setOperator("张医生");
            EmrSysPubVar.setDeptCode("0301");
            EmrSysPubVar.setStandardDeptCode("0301");
            EmrSysPubVar.setDeptName("内科");
            EmrSysPubVar.setCurPatientDeptCode("0301");
            EmrSysPubVar.setComputerName("PC01");
            EmrSysPubVar.setStationName("门诊医生站");
            EmrSysPubVar.setHouseManID("");
        }

        protected static void Sql(params string[] strSqls)
        {
            foreach (string strSql in strSqls)
            {
                // Statements run one by one in argument order, so later ones can rely on rows that
                // earlier ones insert.
                DALUse.ExecuteSql(strSql);
            }
        }

        /// <summary>Answers the next dialog of type T, once it is shown.</summary>
        protected static void Answer<T>(Action<T> answer, string strTypeName = null) where T : Form
        {
            // A Windows Forms timer only ticks while a message loop runs, such as the one a modal
            // dialog starts, and it checks for the form every 50 ms.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (strTypeName == null || f.GetType().Name == strTypeName));
                if (form != null)
                {
                    // Disposing the timer before calling the answer stops further ticks, so each
                    // call answers one dialog only.
                    timer.Dispose();
                    answer(form);
                }
            };
            timer.Start();
        }

        /// <summary>Closes the next message box and hands its text to the test.</summary>
        protected static void AnswerMessage(Action<string> check)
        {
            Answer<Form>(f =>
            {
                // Reads the private msgbox_text field by reflection; if the form has no such
                // field, this throws.
                check(f.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(f).ToString());
                f.Close();
            }, "MessageBoxForm");
        }

        protected static T Find<T>(Control parent, string strName) where T : Control
        {
            // Searches all nested controls and takes the first match; if nothing matches, the
            // indexer throws.
            return (T) parent.Controls.Find(strName, true)[0];
        }
    }
}
