/*
 * Runs a sample host that reads session values from appSettings into the static EmrSysPubVar
 * store, builds the outpatient record control, passes it a diagnosis through its Test interface
 * and shows it in a window. The session has to be set before the control is used, because the
 * control's queries and file paths read those static values. A status label under the control
 * first shows the results of MyAdd and MyStrCat. It is then rewritten with the document mode each
 * time the editor raises its right-click event.
 */
namespace ELBEREX.OutpatientEMREdit.Host
{
    using System;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Windows.Forms;
    using ELBEREX.EmrSysCom;

    /// <summary>
    /// 宿主示例：门诊医生站设置会话，放上病历控件，经 Test 接口传入诊断
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // One config key can set several session values: UserID fills both the user ID and the
            // database user, and DeptCode fills the department, the standard department and the
            // current patient's department.
            NameValueCollection cfg = ConfigurationManager.AppSettings;
            EmrSysPubVar.setUserID(cfg["UserID"]);
            EmrSysPubVar.setDbUser(cfg["UserID"]);
            EmrSysPubVar.setOperator(cfg["Operator"]);
            EmrSysPubVar.setDeptCode(cfg["DeptCode"]);
            EmrSysPubVar.setStandardDeptCode(cfg["DeptCode"]);
            EmrSysPubVar.setCurPatientDeptCode(cfg["DeptCode"]);
            EmrSysPubVar.setDeptName(cfg["DeptName"]);
            EmrSysPubVar.setStationName(cfg["StationName"]);
            EmrSysPubVar.setComputerName(Environment.MachineName);
            EmrSysPubVar.setCurPatientID(cfg["PatientID"]);
            // Convert.ToInt32 returns 0 when the VisitID key is missing. It throws FormatException
            // for a non-numeric value, and that happens before any window appears.
            EmrSysPubVar.setCurPatientVisitID(Convert.ToInt32(cfg["VisitID"]));
            EmrSysPubVar.setCurPatientName(cfg["PatientName"]);
            EmrSysPubVar.setCurPatientSex(cfg["PatientSex"]);

            UCOutpatientEMREdit control = new UCOutpatientEMREdit();
            control.Dock = DockStyle.Fill;
            // The control is driven through its Test interface. MyDiagnose only stores the text;
            // EMREditBLL.SetDiagnosis inserts it into a pad when it is called.
            Test host = control;
            host.MyDiagnose(cfg["Diagnosis"]);

            Label lblStatus = new Label();
            lblStatus.Dock = DockStyle.Bottom;
            lblStatus.Text = "MyAdd(1,2)=" + host.MyAdd(1, 2) + "  MyStrCat=" + host.MyStrCat("门诊", "病历");
            control.EMRPadRightClick += delegate(int nDocumentMode) { lblStatus.Text = "文档状态：" + nDocumentMode; };

            Form frmHost = new Form();
            frmHost.Text = "门诊医生站 - " + cfg["PatientName"];
            frmHost.Size = new System.Drawing.Size(760, 560);
            // The Fill-docked control is added before the Bottom-docked label. WinForms docks in
            // reverse z-order, so the label takes the bottom strip and the control fills the rest.
            frmHost.Controls.Add(control);
            frmHost.Controls.Add(lblStatus);
            Application.Run(frmHost);
        }
    }
}
