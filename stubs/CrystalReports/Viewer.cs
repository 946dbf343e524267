// Part of the Crystal Reports stand-in (see Engine.cs): CrystalDecisions.Windows.Forms. Once shown,
// the viewer lists the template's name, the parameters with their current values and the printer
// and paper where one was set, above a grid of the document's rows; double-clicking a row raises
// DrillDownSubreport and then shows the rows of the first subreport in a second grid.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Windows.Forms
{
    /// <summary>
    /// 钻取子报表事件代理
    /// </summary>
    public delegate void DrillSubreportEventHandler(object source, DrillSubreportEventArgs e);

    /// <summary>
    /// 钻取子报表事件参数
    /// </summary>
    public class DrillSubreportEventArgs : EventArgs
    {
    }

    /// <summary>
    /// 报表预览控件
    /// </summary>
    public class CrystalReportViewer : UserControl
    {
        /// <summary>
        /// 显示的报表文档
        /// </summary>
        public object ReportSource { get; set; }

        /// <summary>
        /// 报表文档的参数字段
        /// </summary>
        public ParameterFields ParameterFieldInfo
        {
            get { return ((ReportDocument)ReportSource).ParameterFields; }
        }

        /// <summary>
        /// 是否显示刷新按钮
        /// </summary>
        public bool ShowRefreshButton { get; set; }

        /// <summary>
        /// 是否显示分组树按钮
        /// </summary>
        public bool ShowGroupTreeButton { get; set; }

        /// <summary>
        /// 是否显示分组树
        /// </summary>
        public bool DisplayGroupTree { get; set; }

        /// <summary>
        /// 钻取子报表事件
        /// </summary>
        public event DrillSubreportEventHandler DrillDownSubreport;

        /// <summary>
        /// 显示时列出报表的模板、参数与打印设置和数据
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ReportDocument document = (ReportDocument)ReportSource;
            List<string> lines = new List<string>();
            lines.Add(document.FileName);
            foreach (ParameterField field in document.ParameterFields)
            {
                lines.Add(field.Name + ": " + string.Join(", ", field.CurrentValues.ConvertAll(v => Convert.ToString(v.Value))));
            }
            if (document.PrintOptions.PrinterName != null)
            {
                lines.Add("打印机: " + document.PrintOptions.PrinterName + ", 纸张: " + (int)document.PrintOptions.PaperSize);
            }
            DataGridView grid = new DataGridView();
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.DataSource = document.DataSource;
            DataGridView subreportGrid = new DataGridView();
            subreportGrid.Dock = DockStyle.Bottom;
            subreportGrid.ReadOnly = true;
            subreportGrid.AllowUserToAddRows = false;
            grid.CellDoubleClick += delegate
            {
                if (DrillDownSubreport != null)
                {
                    DrillDownSubreport(this, new DrillSubreportEventArgs());
                }
                subreportGrid.DataSource = document.Subreports[0].DataSource;
            };
            TextBox information = new TextBox();
            information.Multiline = true;
            information.ReadOnly = true;
            information.WordWrap = false;
            information.Dock = DockStyle.Top;
            information.Height = (lines.Count + 1) * information.Font.Height;
            information.Lines = lines.ToArray();
            Controls.Add(grid);
            Controls.Add(subreportGrid);
            Controls.Add(information);
        }
    }
}
