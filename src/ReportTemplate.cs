/*
 * Builds Crystal Reports previews for a pharmacy's stock, sales and member data. Each public
 * report method creates a fresh viewer and loads an .rpt template from the report folder. It then
 * logs the template's tables on with the configured database account, may redirect printing, fills
 * parameter fields and binds a DataTable fetched through SQLHelper. Show then hosts the viewer in
 * a maximized form. Progress goes out through the static Completed event at fixed percentages that
 * climb within each method and reach 100 inside Show. Two reports build their rows in scratch
 * tables that are emptied, filled, read back and emptied again.
 */
using System;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using CalmeVik.GBMMS.DBUtility;
using CalmeVik.GBMMS.Common;
using CalmeVik.GBMMS.Facade;
using CalmeVik.GBMMS.Windows.Report.Properties;

namespace CalmeVik.GBMMS.Windows.Report
{
    /// <summary>
    /// 报表模板类
    /// </summary>
    public class ReportTemplate
    {
        /// <summary>
        /// Used for the date texts sent to report parameters: a four-digit year, two-digit month
        /// and two-digit day, each followed by the character for year, month or day. The time of
        /// day never appears.
        /// </summary>
        const string DATE_FORMAT = "yyyy年MM月dd日";

        //报表路径
        const string REPORT_FILE_PATH = "Report\\";

        /// <summary>
        /// 当前的报表预览控件
        /// </summary>
        public static CrystalReportViewer CurReportViewer = new CrystalReportViewer();

        /// <summary>
        /// 报表生成完成事件代理
        /// </summary>
        public delegate void CompleteHandler(int percent);
        /// <summary>
        /// 报表生成完成事件
        /// </summary>
        public static event CompleteHandler Completed;

        /// <summary>
        /// 进货计划清单
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        public static void InterPlanReport(GBMMS_PaperSize paperSize)
        {
            // Completed is invoked without a null check, so a handler must be attached before any
            // report method is called. Values here rise from 0 to 75, and Show then adds 80, 90,
            // 95 and 100.
            Completed(0);
            // A new viewer is made for every report, so a preview form opened earlier keeps its
            // own viewer while the static CurReportViewer now refers to this one.
            CurReportViewer = new CrystalReportViewer();
            string title = "药品进货计划清单";
            ReportDocument reportDocument = new ReportDocument();
            Completed(5);
            // GetReportPath yields the startup folder followed by Report\P_A4\, so the template is
            // read from that folder under the file name given here.
            reportDocument.Load(GetReportPath(paperSize) + "InterPlanReport.rpt");
            Completed(10);
            // Logon is applied right after loading and before the data source is set, so each
            // table of the template carries the server, database and account from DataBaseInfo.
            ConnectReports(reportDocument);
            // Any configured printer other than the default-printer label redirects printing to
            // that printer. The paper size is then set from the A4_RawKind setting cast to the
            // Crystal PaperSize enum. With the default label, the template's own print options
            // stay as loaded.
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(20);
            // The parameter collection is read from the viewer after the source is assigned, and
            // the values set on it below are the ones the viewer uses for this document.
            CurReportViewer.ReportSource = reportDocument;
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            Completed(30);
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            pdv1.Value = title;
            pvs1.Add(pdv1);
            Completed(40);
            // ReportTitle receives a whole new value list, replacing whatever it held. Company
            // below gets its value appended to its existing list. Both names must exist in the
            // template for the indexer to find them.
            ParameterField Findpf1 = pfs["ReportTitle"];
            Findpf1.CurrentValues = pvs1;
            ParameterDiscreteValue pdv2 = new ParameterDiscreteValue();
            pdv2.Value = RegisterInfo.Drugstore;
            pfs["Company"].CurrentValues.Add(pdv2);
            Completed(50);         
            // The DataTable becomes the report's data. Each lookup column is a correlated subquery
            // into BaseInfo matched on MdsType 'X', a NodeType and Code, giving Type (FL), Unit
            // (DW), ProductionFactory (SC) and SupplyFactory (GY). Paying is Price times Count, so
            // a price of 12.5 with a count of 4 gives 50.
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable(@"SELECT (SELECT Name  FROM BaseInfo   WHERE (MdsType = 'X' AND NodeType = 'FL' AND Code = InterPlan.TypeCode))   AS Type,
                                    (SELECT Name  FROM BaseInfo   WHERE (MdsType = 'X' AND NodeType = 'DW' AND Code = InterPlan.UnitCode))  AS Unit,
                                    (SELECT Name FROM BaseInfo  WHERE (MdsType = 'X' AND NodeType = 'SC' AND  Code = InterPlan.ProductionFactoryCode)) AS ProductionFactory,
                                    (SELECT Name  FROM BaseInfo       WHERE (MdsType = 'X' AND NodeType = 'GY' AND  Code = InterPlan.SupplyFactoryCode)) AS SupplyFactory, 
                                     InDate, Name, Price, [Count], LicenseTitle, Standards, TypeCode,  (Price * [Count]) AS Paying 
                                    FROM InterPlan"));
            // 75 is the last step before Show takes the progress from 80 to 100.
            Completed(75);
            // true shows the group tree and its toolbar button in the preview.
            Show(title, true);
        }

        /// <summary>
        /// 中药进货计划清单
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        public static void InterChsPlanReport(GBMMS_PaperSize paperSize)
        {
            // Same sequence as the drug purchase plan, applied to the Chinese medicine plan table
            // and template.
            Completed(0);
            CurReportViewer = new CrystalReportViewer();
            string title = "中药进货计划清单";
            ReportDocument reportDocument = new ReportDocument();
            Completed(5);
            // The progress steps here (10, 15, 25, 35) differ from the drug plan but still only
            // rise.
            reportDocument.Load(GetReportPath(paperSize) + "InterChsPlanReport.rpt");
            Completed(10);
            ConnectReports(reportDocument);
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(15);
            CurReportViewer.ReportSource = reportDocument;
            Completed(25);
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            Completed(35);
            pdv1.Value = title;
            pvs1.Add(pdv1);
            ParameterField Findpf1 = pfs["ReportTitle"];
            Findpf1.CurrentValues = pvs1;
            ParameterDiscreteValue pdv2 = new ParameterDiscreteValue();
            pdv2.Value = RegisterInfo.Drugstore;
            pfs["Company"].CurrentValues.Add(pdv2);

            Completed(50);
            // Lookups use MdsType 'Z' and take ProductionArea from NodeType CD instead of a
            // production factory. Unlike the drug plan query, no LicenseTitle column is selected.
            // Paying is again Price times Count.
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable(@"SELECT (SELECT Name FROM BaseInfo WHERE (MdsType = 'Z' AND NodeType = 'FL' AND Code = InterChsPlan.TypeCode)) AS Type,
                                     (SELECT Name      FROM BaseInfo  WHERE (MdsType = 'Z' AND NodeType = 'DW' AND Code = InterChsPlan.UnitCode)) AS Unit,
                                     (SELECT Name    FROM BaseInfo  WHERE (MdsType = 'Z' AND NodeType = 'CD' AND   Code = InterChsPlan.ProductionAreaCode)) AS ProductionArea,
                                     (SELECT Name    FROM BaseInfo  WHERE (MdsType = 'Z' AND NodeType = 'GY' AND Code = InterChsPlan.SupplyFactoryCode)) AS SupplyFactory, 
                                     InDate , Name, Price, [Count], Standards, TypeCode, (Price * [Count])  AS Paying
                                    FROM InterChsPlan"));

            Completed(75);
            Show(title, true);
        }

        /// <summary>
        /// 药品库存清单
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        public static void MdcRoomReport(GBMMS_PaperSize paperSize)
        {
            // Starts the drug stock list, the only drug report here whose viewer answers subreport
            // drill-downs.
            Completed(0);
            CurReportViewer = new CrystalReportViewer();
            // The drill handler is attached to this viewer only. It fills the subreport's data
            // when the user drills into it in the preview.
            CurReportViewer.DrillDownSubreport += new DrillSubreportEventHandler(MdcRoom_DrillDownSubreport);
            string title = "药品库存清单";
            ReportDocument reportDocument = new ReportDocument();
            Completed(5);
            reportDocument.Load(GetReportPath(paperSize) + "MdcRoomReport.rpt");
            Completed(10);
            ConnectReports(reportDocument);
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(20);
            // The document is assigned only after logon and printer options are set, so the viewer
            // shows the prepared document.
            CurReportViewer.ReportSource = reportDocument;
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            Completed(30);
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            pdv1.Value = title;
            pvs1.Add(pdv1);
            Completed(40);
            ParameterField Findpf1 = pfs["ReportTitle"];
            Findpf1.CurrentValues = pvs1;
            ParameterDiscreteValue pdv2 = new ParameterDiscreteValue();
            pdv2.Value = RegisterInfo.Drugstore;
            pfs["Company"].CurrentValues.Add(pdv2);
            Completed(50);
            // Returns one row per MdcRoom item with IsUnSell = 0. InPrice, EffectiveDate and
            // SupplyFactory come from the batch with the latest InStorageDate, while COUNT and
            // Cost sum every batch of the barcode. For example, batches of 3 at 2.0 and 5 at 1.5
            // give COUNT 8 and Cost 13.5. An item with no batches gets nulls there. An
            // EffectiveDate equal to the fixed date literal, in formatted or cstr form, shows as
            // an empty string.
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable(@"SELECT (SELECT Name  FROM BaseInfo  WHERE (MdsType = 'X' AND NodeType = 'FL' AND Code = MdcRoom.TypeCode)) AS Type,
                                      (SELECT Name  FROM BaseInfo   WHERE (MdsType = 'X' AND NodeType = 'DW' AND Code = MdcRoom.UnitCode))  AS Unit,
                                      (SELECT Name  FROM BaseInfo   WHERE (MdsType = 'X' AND NodeType = 'SC' AND Code = MdcRoom.ProductionFactoryCode)) AS ProductionFactory,
                                      (SELECT TOP 1 InPrice FROM MdcBatch  WHERE MdcBatch.BarCode = MdcRoom.BarCode ORDER BY InStorageDate DESC) AS InPrice,
                                      (SELECT TOP 1 iif(format(EffectiveDate,'YYYY-MM-DD')='1753-01-01'  or cstr(EffectiveDate)='1753-1-1','' ,cstr(EffectiveDate)) as EffectiveDate  FROM MdcBatch  WHERE MdcBatch.BarCode = MdcRoom.BarCode ORDER BY InStorageDate DESC) AS EffectiveDate,
                                      (SELECT Name  FROM BaseInfo WHERE (MdsType = 'X' AND NodeType = 'GY' AND Code =(SELECT TOP 1 SupplyFactoryCode FROM MdcBatch WHERE MdcBatch.BarCode = MdcRoom.BarCode ORDER BY InStorageDate DESC))) AS SupplyFactory,
                                      (SELECT SUM(COUNT)     FROM MdcBatch  WHERE MdcBatch.BarCode = MdcRoom.BarCode) AS [COUNT],
                                    (SELECT SUM(COUNT * InPrice)  FROM MdcBatch WHERE MdcBatch.BarCode = MdcRoom.BarCode) AS Cost, BarCode, Name, LicenseTitle, Standards FROM MdcRoom WHERE IsUnSell = 0"));
            Completed(75);
            // true shows the group tree for the stock list.
            Show(title, true);
        }

        /// <summary>
        /// Handles a drill into the drug stock list's subreport. The viewer that raised the event
        /// is the source, and its first subreport receives every MdcBatch row. The event arguments
        /// are not read, so the same query runs whichever group the user drills into.
        /// </summary>
        static void MdcRoom_DrillDownSubreport(object source, DrillSubreportEventArgs e)
        {
            // cstr turns both date columns into text, and a value equal to the fixed date literal
            // becomes an empty string. Cost is InPrice times Count per batch, so 4 units at 2.5
            // give 10.
            const string SqlString = @"SELECT iif( cstr(ProductionDate)='1753-01-01' or cstr(ProductionDate)='1753-1-1','' ,cstr(ProductionDate)) as ProductionDate ,  iif( cstr(EffectiveDate)='1753-01-01'  or cstr(EffectiveDate)='1753-1-1','' ,cstr(EffectiveDate)) as EffectiveDate , InStorageDate ,BarCode, InPrice, BatchNumber,  [Count], InCount,InPrice*[Count] as Cost FROM MdcBatch";
            // Reads the document from the viewer that was drilled into, the event source.
            ReportDocument reportDocument = ((CrystalReportViewer)source).ReportSource as ReportDocument;
            // Subreports[0] requires the template to hold at least one subreport. The data source
            // is set on every drill, so the batch table is queried again each time.
            reportDocument.Subreports[0].SetDataSource(SQLHelper.ExecuteDataTable(SqlString));
        }

        /// <summary>
        /// Handles a drill into the Chinese medicine stock list. It loads every MdcChsBatch row,
        /// with Cost as InPrice times Count, into the first subreport of the viewer that raised the
        /// event.
        /// </summary>
        static void MdcChsRoom_DrillDownSubreport(object source, DrillSubreportEventArgs e)
        {
            // No date columns are converted here, so InStorageDate reaches the subreport as a date
            // value.
            const string SqlString = @"SELECT   InStorageDate, ID,InPrice,[Count],InCount,(inPrice*[Count]) as Cost   FROM MdcChsBatch";
            // The sender is cast to CrystalReportViewer, and its source is taken as a
            // ReportDocument to reach the subreport.
            ReportDocument reportDocument = ((CrystalReportViewer)source).ReportSource as ReportDocument;
            // As in the drug handler, the event arguments are not used and the full batch table is
            // loaded on every drill.
            reportDocument.Subreports[0].SetDataSource(SQLHelper.ExecuteDataTable(SqlString));
        }

        /// <summary>
        /// 中药库存清单
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        public static void MdcChsRoomReport(GBMMS_PaperSize paperSize)
        {
            // Starts the Chinese medicine stock list, whose viewer also handles subreport
            // drill-downs.
            Completed(0);
            CurReportViewer = new CrystalReportViewer();
            string title = "中药库存清单";
            // Drill events can only fire once the form is shown in Show, so attaching the handler
            // before loading the document is enough.
            CurReportViewer.DrillDownSubreport += new DrillSubreportEventHandler(MdcChsRoom_DrillDownSubreport);
            ReportDocument reportDocument = new ReportDocument();
            Completed(5);
            // Loads MdcChsRoomReport.rpt from the paper-size folder built by GetReportPath.
            reportDocument.Load(GetReportPath(paperSize) + "MdcChsRoomReport.rpt");
            Completed(15);
            ConnectReports(reportDocument);
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(20);
            // The source is assigned before ParameterFieldInfo is read, as in the other reports.
            CurReportViewer.ReportSource = reportDocument;
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            Completed(30);
            pdv1.Value = title;
            pvs1.Add(pdv1);
            Completed(40);
            ParameterField Findpf1 = pfs["ReportTitle"];
            Findpf1.CurrentValues = pvs1;
            ParameterDiscreteValue pdv2 = new ParameterDiscreteValue();
            pdv2.Value = RegisterInfo.Drugstore;
            // Company receives the registered drugstore name as an extra value on its existing
            // list.
            pfs["Company"].CurrentValues.Add(pdv2);
            Completed(50);
            // Batches are matched on ID rather than barcode. InPrice and SupplyFactory come from
            // the newest batch by InStorageDate, while COUNT and Cost sum all batches of the item.
            // Lookups use MdsType 'Z', with CD for ProductionArea. Only items with IsUnSell = 0
            // appear.
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable(@"SELECT (SELECT Name FROM BaseInfo WHERE (MdsType = 'Z' AND NodeType = 'FL' AND  Code = MdcChsRoom.TypeCode)) AS Type,
                                    (SELECT Name  FROM BaseInfo WHERE (MdsType = 'Z' AND NodeType = 'DW' AND  Code = MdcChsRoom.UnitCode)) AS Unit,
                                    (SELECT Name  FROM BaseInfo WHERE (MdsType = 'Z' AND NodeType = 'CD' AND  Code = MdcChsRoom.ProductionAreaCode)) AS ProductionArea,
                                    (SELECT TOP 1 InPrice  FROM MdcChsBatch   WHERE MdcChsBatch.ID = MdcChsRoom.ID   ORDER BY InStorageDate DESC) AS InPrice,
                                    (SELECT Name  FROM BaseInfo  WHERE (MdsType = 'Z' AND NodeType = 'GY' AND Code = (SELECT TOP 1 SupplyFactoryCode   FROM MdcChsBatch  WHERE MdcChsBatch.ID = MdcChsRoom.ID  ORDER BY InStorageDate DESC))) AS SupplyFactory,
                                    (SELECT SUM(COUNT)  FROM MdcChsBatch   WHERE MdcChsBatch.ID = MdcChsRoom.ID) AS [COUNT],
                                    (SELECT SUM(COUNT * InPrice) FROM MdcChsBatch  WHERE MdcChsBatch.ID = MdcChsRoom.ID) AS Cost, ID, Name, Standards
                             FROM MdcChsRoom WHERE IsUnSell = 0"));
            Completed(75);
            Show(title, true);
        }

        /// <summary>
        /// 药品盘点明细报表
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        public static void CheckMdcStorageReport(GBMMS_PaperSize paperSize, DateTime start, DateTime end)
        {
            // Starts the drug stock-check detail report for the range from start to end.
            Completed(0);
            CurReportViewer = new CrystalReportViewer();
            string title = "药品盘点明细报表";
            ReportDocument reportDocument = new ReportDocument();
            Completed(5);
            // Loads CheckMdcStorageReport.rpt from the paper-size folder built by GetReportPath.
            reportDocument.Load(GetReportPath(paperSize) + "CheckMdcStorageReport.rpt");
            Completed(10);
            ConnectReports(reportDocument);
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(20);
            CurReportViewer.ReportSource = reportDocument;
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            Completed(30);
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            pdv1.Value = title;
            pvs1.Add(pdv1);
            Completed(40);
            ParameterField Findpf1 = pfs["ReportTitle"];
            Findpf1.CurrentValues = pvs1;
            ParameterDiscreteValue pdv2 = new ParameterDiscreteValue();
            ParameterDiscreteValue pdv3 = new ParameterDiscreteValue();
            // The report parameters show the range as formatted text. The query below gets the
            // same dates separately, written with the current culture's default format and parsed
            // by cdate.
            pdv2.Value = start.Date.ToString(DATE_FORMAT);
            pdv3.Value = end.Date.ToString(DATE_FORMAT);
            // These parameter names include the @ prefix, so they must match the template's names
            // exactly.
            pfs["@StartDate"].CurrentValues.Add(pdv2);
            pfs["@EndDate"].CurrentValues.Add(pdv3);
            // CheckCount and both check amounts negate the Retail count. A retail count of -3 at
            // InPrice 2.0 and OutPrice 2.5 gives CheckCount 3, CheckInPrice 6.0 and CheckOutPrice
            // 7.5.
            Completed(50);
            // Rows start from Retail: the RIGHT JOIN keeps each Retail row even without a
            // Consumption match, and the LEFT JOIN adds MdcRoom. IsUnSell = 0 in WHERE then drops
            // rows with no matching item, since a null never equals 0. Kept rows must have a
            // ConsumptionID starting with P, a nonzero Count, a BarCode not ending in an asterisk
            // and a RetailDate inside the inclusive range. They are sorted by TypeCode, then
            // BarCode.
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable(string.Format(@"SELECT(select Name from BaseInfo Where (MdsType='X' and NodeType='FL' and Code=MdcRoom.TypeCode)) as Type,
                                                       (select Name from BaseInfo Where (MdsType='X' and NodeType='DW' and Code=MdcRoom.UnitCode)) as Unit,
                                                       (select Name from BaseInfo Where (MdsType='X' and NodeType='SC' and Code=MdcRoom.ProductionFactoryCode)) as ProductionFactory , InPrice , OutPrice
                                                      ,(select top 1 SupplyFactoryCode from MdcBatch where MdcBatch.BarCode=MdcRoom.BarCode order by InStorageDate desc)  as SupplyFactoryCode
                                                        ,(select top 1 InStorageDate from MdcBatch where MdcBatch.BarCode=MdcRoom.BarCode order by InStorageDate desc)  as InStorageDate
                                                       ,(select top 1 iif( format(EffectiveDate,'YYYY-MM-DD')='1753-01-01' ,'' ,cstr(EffectiveDate)) as EffectiveDate from MdcBatch where MdcBatch.BarCode=MdcRoom.BarCode order by InStorageDate desc)  as EffectiveDate
                                                       ,(select Name from BaseInfo Where (MdsType='X' and NodeType='GY' and Code=(select top 1 SupplyFactoryCode from MdcBatch where MdcBatch.BarCode=MdcRoom.BarCode order by InStorageDate desc))) as SupplyFactory
                                                      ,(select sum(Count) from MdcBatch where MdcBatch.BarCode=MdcRoom.BarCode)  as [Count] ,MdcRoom.BarCode,Name,TypeCode,ChsCode,MdcRoom.UnitCode,LicenseTitle,Standards,ProductionFactoryCode
                                                  ,-Retail.[Count] as CheckCount,  Retail.RetailDate, Retail.ConsumptionID, Consumption.Worker,-InPrice*Retail.[Count]  as CheckInPrice,-OutPrice*Retail.[Count] as CheckOutPrice
                                              FROM ((Consumption RIGHT OUTER JOIN  Retail ON Consumption.ID = Retail.ConsumptionID) LEFT OUTER JOIN
                                              MdcRoom ON Retail.BarCode = MdcRoom.BarCode) where IsUnSell=0 and Retail.BarCode not like '%*' and Retail.[Count]<>0  and Retail.ConsumptionID like 'P%' and RetailDate>=cdate('{0}') and RetailDate<=cdate('{1}') order by TypeCode,MdcRoom.BarCode", start.Date.ToString(), end.Date.ToString())));
            Completed(75);
            // true shows the group tree so the detail can be browsed by group.
            Show(title, true);
        }

        /// <summary>
        /// 中药盘点明细报表
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        public static void CheckMdcChsStorageReport(GBMMS_PaperSize paperSize, DateTime start, DateTime end)
        {
            // Starts the Chinese medicine stock-check detail report for the range from start to
            // end.
            Completed(0);
            CurReportViewer = new CrystalReportViewer();
            string title = "中药盘点明细报表";
            ReportDocument reportDocument = new ReportDocument();
            Completed(5);
            reportDocument.Load(GetReportPath(paperSize) + "CheckMdcChsStorageReport.rpt");
            Completed(15);
            ConnectReports(reportDocument);
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(20);
            CurReportViewer.ReportSource = reportDocument;
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            Completed(30);
            pdv1.Value = title;
            pvs1.Add(pdv1);
            Completed(40);
            ParameterField Findpf1 = pfs["ReportTitle"];
            Findpf1.CurrentValues = pvs1;
            ParameterDiscreteValue pdv2 = new ParameterDiscreteValue();
            ParameterDiscreteValue pdv3 = new ParameterDiscreteValue();
            // Same display formatting for the range as the drug check report. The query again
            // receives the dates in the culture's default format.
            pdv2.Value = start.Date.ToString(DATE_FORMAT);
            pdv3.Value = end.Date.ToString(DATE_FORMAT);
            pfs["@StartDate"].CurrentValues.Add(pdv2);
            pfs["@EndDate"].CurrentValues.Add(pdv3);
            Completed(50);
            // Same shape as the drug check report, built over RetailChs and MdcChsRoom joined on
            // ChsMdcID. It adds MinStorage and MaxStorage and takes ProductionArea from NodeType
            // CD. RetailChs.Count is negated for CheckCount, CheckInPrice and CheckOutPrice, so -2
            // at InPrice 3.0 gives 2 and 6.0.
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable(string.Format(@"SELECT(select Name from BaseInfo Where (MdsType='Z' and NodeType='FL' and Code=MdcChsRoom.TypeCode)) as Type,
                                                       (select Name from BaseInfo Where (MdsType='Z' and NodeType='DW' and Code=MdcChsRoom.UnitCode)) as Unit,
                                                       (select Name from BaseInfo Where (MdsType='Z' and NodeType='CD' and Code=MdcChsRoom.ProductionAreaCode)) as ProductionArea
                                                      , InPrice  , OutPrice 
                                                      ,(select top 1 InStorageDate from MdcChsBatch where MdcChsBatch.ID=MdcChsRoom.ID order by InStorageDate desc)  as InStorageDate
                                                      ,(select top 1 SupplyFactoryCode from MdcChsBatch where MdcChsBatch.ID=MdcChsRoom.ID order by InStorageDate desc)  as SupplyFactoryCode                                                         
                                                      ,(select Name from BaseInfo Where (MdsType='Z' and NodeType='GY' and Code=(select top 1 SupplyFactoryCode from MdcChsBatch where MdcChsBatch.ID=MdcChsRoom.ID order by InStorageDate desc))) as SupplyFactory
                                                      ,(select sum(Count) from MdcChsBatch where MdcChsBatch.ID=MdcChsRoom.ID)  as [Count],-RetailChs.[Count] as CheckCount,-RetailChs.[Count]*InPrice as CheckInPrice,-RetailChs.[Count]*OutPrice as CheckOutPrice
                                                      ,MdcChsRoom.[ID],Name,TypeCode,ChsCode,MdcChsRoom.UnitCode,Standards,ProductionAreaCode,MinStorage,MaxStorage ,Consumption.Worker,RetailChs.RetailDate   ,RetailChs.ConsumptionID                                         
                                                      FROM ((Consumption RIGHT OUTER JOIN RetailChs ON  Consumption.ID = RetailChs.ConsumptionID) LEFT OUTER JOIN MdcChsRoom ON RetailChs.ChsMdcID = MdcChsRoom.ID)
                                                      where IsUnSell=0  and RetailChs.ChsMdcID not like '%*' and RetailChs.[Count]<>0 and  RetailChs.ConsumptionID like 'P%' and RetailDate>=cdate('{0}') and RetailDate<=cdate('{1}')   order by TypeCode,MdcChsRoom.ID", start.Date.ToString(), end.Date.ToString())));
            Completed(75);
            Show(title, true);
        }

        /// <summary>
        /// 药品出库报表
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        /// <param name="id">药品编码</param>
        /// <param name="outType">出库类型：盘点出库，药品报损等</param>
        /// <param name="shop">关联单位</param>
        public static void OutMdcStorageReport(GBMMS_PaperSize paperSize, string id, string outType, string shop)
        {
            // Starts the drug outbound report, which shows the caller's ID, outbound type and
            // related unit as header parameters.
            Completed(0);
            CurReportViewer = new CrystalReportViewer();
            string title = "药品出库报表";
            ReportDocument reportDocument = new ReportDocument();
            Completed(5);
            reportDocument.Load(GetReportPath(paperSize) + "OutMdcStorageReport.rpt");
            Completed(10);
            ConnectReports(reportDocument);
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(20);
            CurReportViewer.ReportSource = reportDocument;
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            Completed(30);
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            pdv1.Value = title;
            pvs1.Add(pdv1);
            Completed(40);
            ParameterField Findpf1 = pfs["ReportTitle"];
            Findpf1.CurrentValues = pvs1;
            ParameterDiscreteValue pdv2 = new ParameterDiscreteValue();
            // The drugstore name is prepared here and added to Company together with the other
            // three values below.
            pdv2.Value = RegisterInfo.Drugstore;
            //药品id
            ParameterDiscreteValue pdv3 = new ParameterDiscreteValue();
            pdv3.Value = id;
            //出库类型
            ParameterDiscreteValue pdv4 = new ParameterDiscreteValue();
            pdv4.Value = outType;
            //关联单位
            ParameterDiscreteValue pdv5 = new ParameterDiscreteValue();
            pdv5.Value = shop;
            pfs["Company"].CurrentValues.Add(pdv2);
            // id, outType and shop only fill report parameters. The query below is not filtered by
            // any of them.
            pfs["ID"].CurrentValues.Add(pdv3);
            pfs["OutType"].CurrentValues.Add(pdv4);
            pfs["ConnectShop"].CurrentValues.Add(pdv5);

            Completed(50);
            // The INNER JOIN keeps only OutMdcStorage rows whose barcode exists in MdcRoom, and
            // every such row is read. Batch columns sort InStorageDate ascending, so TOP 1 picks
            // the earliest batch, unlike the stock lists, which take the latest. Pay is OutPrice
            // times SellCount, so 8.5 times 2 gives 17.
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable(@"SELECT (SELECT Name FROM BaseInfo WHERE (MdsType = 'X' AND NodeType = 'FL' AND Code = MdcRoom.TypeCode))   AS Type,
                                      (SELECT Name   FROM BaseInfo  WHERE (MdsType = 'X' AND NodeType = 'DW' AND Code = MdcRoom.UnitCode))  AS Unit,
                                      (SELECT Name   FROM BaseInfo  WHERE (MdsType = 'X' AND NodeType = 'SC' AND Code = MdcRoom.ProductionFactoryCode)) AS ProductionFactory,
                                      (SELECT TOP 1 InPrice FROM MdcBatch  WHERE MdcBatch.BarCode = MdcRoom.BarCode ORDER BY InStorageDate) AS InPrice,
                                      (SELECT TOP 1 SupplyFactoryCode FROM MdcBatch WHERE MdcBatch.BarCode = MdcRoom.BarCode ORDER BY InStorageDate) AS SupplyFactoryCode,
                                      (SELECT TOP 1 InStorageDate FROM MdcBatch WHERE MdcBatch.BarCode = MdcRoom.BarCode  ORDER BY InStorageDate) AS InStorageDate,
                                      (SELECT TOP 1  iif( format(EffectiveDate,'YYYY-MM-DD')='1753-01-01','' ,cstr(EffectiveDate)) as EffectiveDate FROM MdcBatch WHERE MdcBatch.BarCode = MdcRoom.BarCode  ORDER BY InStorageDate ) AS EffectiveDate,
                                      (SELECT TOP 1 iif( format(ProductionDate,'YYYY-MM-DD')='1753-01-01','' ,cstr(ProductionDate)) as ProductionDate  FROM MdcBatch WHERE MdcBatch.BarCode = MdcRoom.BarCode ORDER BY InStorageDate ) AS ProductionDate,
                                      (SELECT TOP 1 BatchNumber FROM MdcBatch WHERE MdcBatch.BarCode = MdcRoom.BarCode ORDER BY InStorageDate ) AS BatchNumber,
                                      (SELECT Name  FROM BaseInfo  WHERE (MdsType = 'X' AND NodeType = 'GY' AND Code =(SELECT TOP 1 SupplyFactoryCode FROM MdcBatch WHERE MdcBatch.BarCode = MdcRoom.BarCode ORDER BY InStorageDate))) AS SupplyFactory,
                                      (SELECT SUM(COUNT)  FROM MdcBatch  WHERE MdcBatch.BarCode = MdcRoom.BarCode) AS [COUNT],
                                      (SELECT Name  FROM BaseInfo  WHERE (MdsType = 'X' AND NodeType = 'JX' AND   Code = MdcRoom.DrugFormCode)) AS DrugForm, DrugFormCode, 
                                      OutMdcStorage.BarCode, Name, TypeCode, ChsCode, UnitCode, LicenseTitle,  Standards, ProductionFactoryCode, OutMdcStorage.OutPrice, 
                                      OutMdcStorage.SellCount,  (OutMdcStorage.OutPrice * OutMdcStorage.SellCount) AS Pay
                                 FROM OutMdcStorage INNER JOIN    MdcRoom ON OutMdcStorage.BarCode = MdcRoom.BarCode"));
            Completed(75);
            // false hides the group tree for this report.
            Show(title, false);
        }

        /// <summary>
        /// 中药出库报表
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        /// <param name="id">中药编码</param>
        /// <param name="outType">出库类型：盘点出库，中药报损等</param>
        /// <param name="shop">关联单位</param>
        public static void OutMdcChsStorageReport(GBMMS_PaperSize paperSize, string id, string outType, string shop)
        {
            // Starts the Chinese medicine outbound report, with the same header parameters as the
            // drug version.
            Completed(0);
            CurReportViewer = new CrystalReportViewer();
            string title = "中药出库报表";
            ReportDocument reportDocument = new ReportDocument();
            Completed(5);
            reportDocument.Load(GetReportPath(paperSize) + "OutMdcChsStorageReport.rpt");
            Completed(10);
            ConnectReports(reportDocument);
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(20);
            CurReportViewer.ReportSource = reportDocument;
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            Completed(30);
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            pdv1.Value = title;
            pvs1.Add(pdv1);
            Completed(40);
            ParameterField Findpf1 = pfs["ReportTitle"];
            Findpf1.CurrentValues = pvs1;
            ParameterDiscreteValue pdv2 = new ParameterDiscreteValue();
            pdv2.Value = RegisterInfo.Drugstore;
            //药品id
            ParameterDiscreteValue pdv3 = new ParameterDiscreteValue();
            pdv3.Value = id;
            //出库类型
            ParameterDiscreteValue pdv4 = new ParameterDiscreteValue();
            pdv4.Value = outType;
            //关联单位
            ParameterDiscreteValue pdv5 = new ParameterDiscreteValue();
            pdv5.Value = shop;
            pfs["Company"].CurrentValues.Add(pdv2);
            // The ID, OutType and ConnectShop values are only shown on the report and do not
            // restrict the rows.
            pfs["ID"].CurrentValues.Add(pdv3);
            pfs["OutType"].CurrentValues.Add(pdv4);
            pfs["ConnectShop"].CurrentValues.Add(pdv5);

            Completed(50);
            // Joins MdcChsRoom to OutMdcChsStorage on ChsMdcID. Price, supplier and storage date
            // come from the earliest MdcChsBatch by InStorageDate, COUNT sums all batches of the
            // item, and Pay is OutPrice times SellCount.
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable(@"SELECT (SELECT Name FROM BaseInfo  WHERE (MdsType = 'Z' AND NodeType = 'FL' AND  Code = MdcChsRoom.TypeCode)) AS Type,
                                          (SELECT Name FROM BaseInfo  WHERE (MdsType = 'Z' AND NodeType = 'DW' AND  Code = MdcChsRoom.UnitCode)) AS Unit,
                                          (SELECT Name FROM BaseInfo  WHERE (MdsType = 'Z' AND NodeType = 'CD' AND  Code = MdcChsRoom.ProductionAreaCode)) AS ProductionArea,
                                          (SELECT TOP 1 InPrice   FROM MdcChsBatch   WHERE MdcChsBatch.ID = MdcChsRoom.ID   ORDER BY InStorageDate) AS InPrice,
                                          (SELECT TOP 1 SupplyFactoryCode   FROM MdcChsBatch   WHERE MdcChsBatch.ID = MdcChsRoom.ID  ORDER BY InStorageDate) AS SupplyFactoryCode,
                                          (SELECT TOP 1 InStorageDate  FROM MdcChsBatch  WHERE MdcChsBatch.ID = MdcChsRoom.ID  ORDER BY InStorageDate) AS InStorageDate,
                                          (SELECT Name  FROM BaseInfo   WHERE (MdsType = 'Z' AND NodeType = 'GY' AND Code = (SELECT TOP 1 SupplyFactoryCode
                                                  FROM MdcChsBatch  WHERE MdcChsBatch.ID = MdcChsRoom.ID  ORDER BY InStorageDate))) AS SupplyFactory,
                                          (SELECT SUM(COUNT)    FROM MdcChsBatch  WHERE MdcChsBatch.ID = MdcChsRoom.ID) AS [COUNT], ID, Name, TypeCode, 
                                      ChsCode, UnitCode, Standards, ProductionAreaCode, OutMdcChsStorage.OutPrice,  OutMdcChsStorage.SellCount, (OutPrice * SellCount) AS Pay
                                FROM MdcChsRoom INNER JOIN    OutMdcChsStorage ON MdcChsRoom.ID = OutMdcChsStorage.ChsMdcID"));
            Completed(75);
            // false hides the group tree for the outbound list.
            Show(title, false);
        }


        /// <summary>
        /// 零售企业经营企业进销存登记卡报表
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        /// <param name="barCode">药品编码</param>
        public static void InOutStorageReport(GBMMS_PaperSize paperSize, string barCode)
        {
            // Starts the purchase, sale and stock card for one barcode.
            Completed(0);
            CurReportViewer = new CrystalReportViewer();
            string title = "零售经营企业购销存登记卡";
            ReportDocument reportDocument = new ReportDocument();
            Completed(5);
            reportDocument.Load(GetReportPath(paperSize) + "InOutStorageReport.rpt");
            Completed(10);
            ConnectReports(reportDocument);
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(20);
            CurReportViewer.ReportSource = reportDocument;
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            Completed(30);
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            pdv1.Value = title;
            pvs1.Add(pdv1);
            Completed(40);
            ParameterField Findpf1 = pfs["ReportTitle"];
            // Only ReportTitle is set for this card. No Company or other parameter is filled.
            Findpf1.CurrentValues = pvs1;

            Completed(50);
            // Reads the history of one barcode, bound to the single ? placeholder; a null barCode
            // is sent as an empty string. DISTINCT merges history rows with identical output. Per
            // row, values are keyed on BarCode and InStorageDate. OutPrice averages that batch's
            // retail prices, and SellCount sums retail counts whose ConsumptionID starts with CX
            // or X. CurCount and CurOutPrice come from the matching MdcBatch, CurInSum is their
            // product, and InCount sums history counts for that date.
            DataTable table = SQLHelper.ExecuteDataTable(@"select  distinct  (SELECT Name  FROM BaseInfo   WHERE (MdsType = 'X' AND NodeType = 'DW' AND Code = InStorageHistory.UnitCode))  AS Unit,
                                          (SELECT Name  FROM BaseInfo   WHERE (MdsType = 'X' AND NodeType = 'SC' AND  Code = InStorageHistory.ProductionFactoryCode)) AS ProductionFactory,
                                            (SELECT Name FROM BaseInfo WHERE (MdsType = 'X' AND NodeType = 'GY' AND Code =SupplyFactoryCode )) AS SupplyFactory,
                                             iif( format(EffectiveDate,'YYYY-MM-DD')='1753-01-01'  or cstr(EffectiveDate)='1753-1-1','' ,cstr(EffectiveDate)) as EffectiveDate ,
                                            (select avg(OutPrice)  from Retail where Retail.BarCode=InStorageHistory.BarCode and Retail.InStorageDate=InStorageHistory.InStorageDate ) as OutPrice,
                                            (select sum(Count)  from Retail where (Retail.BarCode=InStorageHistory.BarCode and Retail.InStorageDate=InStorageHistory.InStorageDate) and (ConsumptionID  like 'CX%' or ConsumptionID  like 'X%')) as SellCount,
                                            (select Count from  MdcBatch where (MdcBatch.BarCode=InStorageHistory.BarCode and MdcBatch.InStorageDate=InStorageHistory.InStorageDate)) as CurCount ,
                                            (select OutPrice from  MdcBatch where (MdcBatch.BarCode=InStorageHistory.BarCode and MdcBatch.InStorageDate=InStorageHistory.InStorageDate)) as CurOutPrice,
                                            (select OutPrice*Count from  MdcBatch where (MdcBatch.BarCode=InStorageHistory.BarCode and MdcBatch.InStorageDate=InStorageHistory.InStorageDate)) as CurInSum,
                                            (select sum([Count]) from InStorageHistory tt where tt.BarCode=InStorageHistory.BarCode and tt.InStorageDate= InStorageHistory.InStorageDate  group by tt.InStorageDate) as InCount ,                                            
                                            InStorageDate,LicenseTitle, BatchNumber,Standards,Name,Price as InPrice,Cstr(Year(InStorageDate)) as YearStr
                                     from InStorageHistory where BarCode=?", new OleDbParameter[] { new OleDbParameter("@BarCode", barCode ?? string.Empty) });
            // YearStr, the year of InStorageDate converted with Cstr, arrives as text along with
            // the other columns.
            reportDocument.SetDataSource(table);
            Completed(75);
            // false hides the group tree for the card.
            Show(title, false);
        }

        /// <summary>
        /// 交班销售明细报表
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        /// <param name="workDate">交班日期</param>
        /// <param name="worker">交班人员</param>
        public static void WorkOverReport(GBMMS_PaperSize paperSize, DateTime workDate, string worker)
        {
            // Starts the shift-handover sales report for one worker and one work date.
            Completed(0);
            CurReportViewer = new CrystalReportViewer();
            string title = "交班销售明细报表";
            ReportDocument reportDocument = new ReportDocument();
            Completed(5);
            reportDocument.Load(GetReportPath(paperSize) + "WorkOverReport.rpt");
            Completed(15);
            ConnectReports(reportDocument);
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(20);
            CurReportViewer.ReportSource = reportDocument;
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            Completed(30);
            pdv1.Value = title;
            pvs1.Add(pdv1);
            Completed(40);
            ParameterField Findpf1 = pfs["ReportTitle"];
            Findpf1.CurrentValues = pvs1;
            ParameterDiscreteValue pdv2 = new ParameterDiscreteValue();
            // workDate keeps its time of day here, but DATE_FORMAT prints only the date part.
            pdv2.Value = workDate.ToString(DATE_FORMAT);
            ParameterDiscreteValue pdv3 = new ParameterDiscreteValue();
            pdv3.Value = worker;
            // Worker and WorkDate are added to their existing value lists, and both names must
            // exist in the template.
            pfs["Worker"].CurrentValues.Add(pdv3);
            pfs["WorkDate"].CurrentValues.Add(pdv2);

            Completed(45);
            // WorkOverReport is a scratch table. It is emptied first so that rows left by an
            // earlier run that stopped before its final delete do not mix into this report.
            SQLHelper.ExecuteNonQuery(CommandType.Text, "delete from WorkOverReport");

            Completed(50);
            // Inserts the drug lines of the shift: Consumption rows whose ID starts with X, whose
            // PayDate equals the work date and whose Worker equals the bound parameter (null
            // becomes empty). The LEFT JOIN adds their Retail lines, with name, standards, unit
            // and producer taken from InStorageHistory by barcode and storage date. Amount is
            // fixed at 1, and PayWayName comes from the first ConsumptionPay row of the sale. A
            // sale with no matching line still inserts one row with empty item columns.
            SQLHelper.ExecuteNonQuery(CommandType.Text, string.Format(@"insert INTO WorkOverReport(MdcType,MdcID ,[Count],Discont,OutPrice,Name,Worker,Amount, PayWayName,Standards,Unit,ProductionFactory ) 
                                               SELECT  '药品',  BarCode,TempRetail.[Count],TempRetail.Discount,TempRetail.OutPrice, TempRetail.Name ,Worker,  1, TempRetail.PayWayName ,
                                              TempRetail.Standards ,TempRetail.Unit ,TempRetail.ProductionFactory  from Consumption  
                                              left join  (select distinct Retail.*, (select top 1 (select Name from BaseInfo Where (MdsType='C' and NodeType='JS'  and Code=PayWay)) from ConsumptionPay where
                                                       ConsumptionPay.ConsumptionID= Retail.ConsumptionID) as PayWayName ,                                                      
                                                      InStorageHistory.Name,
                                                     ( SELECT TOP 1 Standards FROM InStorageHistory where InStorageHistory.BarCode=Retail.BarCode  and InStorageHistory.InStorageDate=Retail.InStorageDate ) as Standards ,
                                                     (select Name from BaseInfo Where (MdsType='X' and NodeType='DW' and Code =  InStorageHistory.UnitCode )) as Unit,
                                                     (select Name from BaseInfo Where (MdsType='X' and NodeType='SC' and Code =ProductionFactoryCode )) as ProductionFactory 
                                                     from Retail,InStorageHistory  where InStorageHistory.BarCode=Retail.BarCode  and InStorageHistory.InStorageDate=Retail.InStorageDate ) as TempRetail
                                               on Consumption.ID= TempRetail.ConsumptionID where ID like 'X%' and PayDate=cdate('{0}') and Worker=?", workDate.Date.ToString()), new OleDbParameter[] { new OleDbParameter("@Worker", worker ?? string.Empty) });

            Completed(55);
            // Inserts the Chinese medicine lines: IDs start with Z, and lines come from RetailChs
            // matched to InChsStorageHistory by ChsMdcID and storage date. The production area is
            // written into the ProductionFactory column, and Amount is copied from RetailChs
            // rather than fixed. The worker is bound positionally to the single ?, as in the drug
            // insert.
            SQLHelper.ExecuteNonQuery(CommandType.Text, string.Format(@"insert INTO WorkOverReport(MdcType,MdcID ,[Count],Discont,OutPrice,Name,Worker,Amount, PayWayName,Standards,Unit,ProductionFactory ) 
                                                  SELECT  '中药',  ChsMdcID,TempRetail.[Count],TempRetail.Discount,TempRetail.OutPrice, TempRetail.Name ,Worker,  Amount, TempRetail.PayWayName ,
                                                  TempRetail.Standards ,TempRetail.Unit ,TempRetail.ProductionArea  from Consumption   left join 
                                                  (select distinct RetailChs.*, (select top 1 (select Name from BaseInfo Where (MdsType='C' and NodeType='JS'  and Code=PayWay)) from ConsumptionPay where
                                                       ConsumptionPay.ConsumptionID=RetailChs.ConsumptionID) as PayWayName , 
                                                      InChsStorageHistory.Name, InChsStorageHistory.Standards ,
                                                     (select Name from BaseInfo Where (MdsType='Z' and NodeType='DW' and Code =  InChsStorageHistory.UnitCode )) as Unit,
                                                     (select Name from BaseInfo Where (MdsType='Z' and NodeType='CD' and Code =ProductionAreaCode )) as ProductionArea 
                                                    from RetailChs,InChsStorageHistory where  InChsStorageHistory.ChsMdcID=RetailChs.ChsMdcID and RetailChs.InStorageDate=InChsStorageHistory.InStorageDate)  as TempRetail 
                                             on Consumption.ID= TempRetail.ConsumptionID  where ID like 'Z%' and PayDate=cdate('{0}') and Worker=?", workDate.Date.ToString()), new OleDbParameter[] { new OleDbParameter("@Worker", worker ?? string.Empty) });
            Completed(60);
            // RealPay treats Discont as a percentage, so a discount of 90 on 2 units at 10.0 gives
            // 90 × 2 × 10 / 100 = 18. The rows are already held in the returned DataTable when the
            // next step deletes them from the database.
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable("select *, Discont*[Count]*OutPrice/100 as RealPay from WorkOverReport "));

            Completed(70);
            // Empties the scratch table again once the data is bound, so no rows stay in it
            // between reports.
            SQLHelper.ExecuteNonQuery(CommandType.Text, "delete from WorkOverReport");

            Completed(75);
            // true shows the group tree for the shift detail.
            Show(title, true);
        }

        /// <summary>
        /// 处方药登记批次销售报表
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        /// <param name="barCode">药品编码</param>
        /// <param name="inDate">入库批次</param>
        public static void RegisterMdcBatchPrescribe(GBMMS_PaperSize paperSize, string barCode, DateTime inDate)
        {
            // Completed(0) and Completed(5) are raised back to back. This method ends at 70 before
            // Show continues from 80.
            Completed(0);
            Completed(5);
            CurReportViewer = new CrystalReportViewer();
            string title = "处方药登记批次销售报表";
            ReportDocument reportDocument = new ReportDocument();
            Completed(10);
            // Loads RegisterMdcBatchPrescribeReport.rpt from the paper-size folder built by
            // GetReportPath.
            reportDocument.Load(GetReportPath(paperSize) + "RegisterMdcBatchPrescribeReport.rpt");
            Completed(20);
            ConnectReports(reportDocument);
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(30);
            CurReportViewer.ReportSource = reportDocument;
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            Completed(40);
            pdv1.Value = title;
            pvs1.Add(pdv1);
            Completed(50);
            ParameterField Findpf1 = pfs["ReportTitle"];
            // Only ReportTitle is filled for this report.
            Findpf1.CurrentValues = pvs1;
            Completed(60);
            // The inner query joins Retail to RegisterPrescribe by ConsumptionID for one barcode,
            // bound to ?, and one batch date: inDate's date part written in the culture's default
            // format and parsed by cdate. The outer match to InStorageHistory on barcode and
            // storage date adds the batch number, unit and producer. A true Sex value shows 女
            // (female), any other value 男 (male).
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable(string.Format(@"select InStorageHistory.Name as MdcName,BatchNumber,iif( Sex ,'女' ,'男') as Sex ,                                        
                                        (select Name from BaseInfo Where (MdsType='X' and NodeType='DW' and Code =UnitCode)) as Unit ,
                                          (select Name from BaseInfo Where (MdsType='X' and NodeType='SC' and Code =ProductionFactoryCode )) as ProductionFactory ,
                             TempRetail.* from InStorageHistory, ( select BarCode,[Count],RetailDate,InStorageDate, RegisterPrescribe.* from   Retail,RegisterPrescribe where Retail.ConsumptionID=RegisterPrescribe.ConsumptionID and BarCode=? and InStorageDate=cdate('{0}') ) as TempRetail where InStorageHistory.BarCode=TempRetail.BarCode and InStorageHistory.InStorageDate=TempRetail.InStorageDate", inDate.Date.ToString()), new OleDbParameter[] { new OleDbParameter("@BarCode", barCode ?? string.Empty) }));
            Completed(70);
            // false hides the group tree for the prescription register.
            Show(title, false);
        }

        /// <summary>
        /// 会员充值记录报表
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        /// <param name="date">日期</param>
        public static void MemberFillCashReport(GBMMS_PaperSize paperSize, DateTime date)
        {
            // Starts the member top-up report for the logged-in user on one day. Progress again
            // begins with 0 and 5 together.
            Completed(0);
            Completed(5);
            CurReportViewer = new CrystalReportViewer();
            string title = "会员充值记录报表";
            ReportDocument reportDocument = new ReportDocument();
            Completed(10);
            reportDocument.Load(GetReportPath(paperSize) + "MemberFillCashReport.rpt");
            Completed(20);
            ConnectReports(reportDocument);
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(30);
            CurReportViewer.ReportSource = reportDocument;
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            Completed(40);
            // The worker parameter shows the logged-in user's name. The title is used only for the
            // form caption.
            pdv1.Value = UserLogin.UserName;
            pvs1.Add(pdv1);
            Completed(50);
            // This template's parameter is named worker, lower case, instead of ReportTitle.
            ParameterField Findpf1 = pfs["worker"];
            Findpf1.CurrentValues = pvs1;
            Completed(60);
            // Lists top-ups recorded by the current user, whose Worker value is the letter C
            // followed by UserID, on the given day. The day is matched by comparing year, month
            // and day parts separately. Sex 0 shows female, anything else male. CardState 1 shows
            // reported lost, 2 cancelled, anything else normal. A Birthday equal to the fixed date
            // literal is blanked. The INNER JOIN on IdentityCard drops top-ups with no matching
            // card.
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable(string.Format(@"SELECT  iif(format(Birthday,'YYYY-MM-DD')='1753-01-01','' ,cstr(Birthday)) as Birthday,                                                  
                                                      iif(Sex=0 ,'女','男')  as Sex,iif(Cstr(CardState)=1 ,'挂失', iif(Cstr(CardState)=2 ,'注销','正常')) as  Card_State,
                                                     MemberCard.ID,Name,MemberCard.IdentityCard,Telephone,Mobilephone,Address,IsEffective,MemberCard.Cash,Fraction,Discount,Remarks, MemberFillCash.Cash AS FillCash,FillDate
                                            FROM MemberFillCash INNER JOIN      MemberCard ON MemberFillCash.IdentityCard = MemberCard.IdentityCard  
                                            WHERE (MemberFillCash.Worker = 'C{0}') AND (YEAR(FillDate) ='{1}') AND (MONTH(FillDate) = '{2}') AND  (DAY(FillDate) = '{3}')", UserLogin.UserID, date.Year, date.Month, date.Day)));
            Completed(70);
            // false hides the group tree for the top-up list.
            Show(title, false);
        }


        /// <summary>
        /// 药品养护记录表
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        /// <param name="start">始日期</param>
        /// <param name="end">终日期</param>
        public static void MdcMaintenanceReport(GBMMS_PaperSize paperSize, DateTime start, DateTime end)
        {
            // Starts the drug maintenance record for the range from start to end.
            Completed(0);
            CurReportViewer = new CrystalReportViewer();
            string title = "药品养护记录表";
            ReportDocument reportDocument = new ReportDocument();
            Completed(5);
            reportDocument.Load(GetReportPath(paperSize) + "MdcMaintenanceReport.rpt");
            // Here the printer options are set before ConnectReports is called, the reverse of the
            // plan and stock reports. Both steps only change the loaded document.
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(15);
            ConnectReports(reportDocument);
            Completed(20);
            CurReportViewer.ReportSource = reportDocument;
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            Completed(30);
            pdv1.Value = title;
            pvs1.Add(pdv1);
            Completed(40);
            ParameterField Findpf1 = pfs["ReportTitle"];
            Findpf1.CurrentValues = pvs1;
            ParameterDiscreteValue pdv2 = new ParameterDiscreteValue();
            ParameterDiscreteValue pdv3 = new ParameterDiscreteValue();
            pdv2.Value = start.Date.ToString(DATE_FORMAT);
            pdv3.Value = end.Date.ToString(DATE_FORMAT);
            // As in the check reports, the range parameters carry the @ prefix and receive display
            // text.
            pfs["@StartDate"].CurrentValues.Add(pdv2);
            pfs["@EndDate"].CurrentValues.Add(pdv3);
            Completed(50);
            // Rows start from MdcMaintenance records inside the inclusive date range whose BarCode
            // does not end in an asterisk, left-joined to MdcRoom; IsUnSell = 0 then drops records
            // with no matching item. The newest batch by InStorageDate supplies the supplier,
            // effective date and batch number. Count uses iif(IsNull(sum), 0, sum), so batches of
            // 4 and 6 give 10 and an item without batches shows 0 instead of null.
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable(string.Format(@"SELECT(select Name from BaseInfo Where (MdsType='X' and NodeType='FL' and Code=MdcRoom.TypeCode)) as Type,
                                                       (select Name from BaseInfo Where (MdsType='X' and NodeType='DW' and Code=MdcRoom.UnitCode)) as Unit,
                                                       (select Name from BaseInfo Where (MdsType='X' and NodeType='SC' and Code=MdcRoom.ProductionFactoryCode)) as ProductionFactory                                                    
                                                      ,(select top 1 SupplyFactoryCode from MdcBatch where MdcBatch.BarCode=MdcRoom.BarCode order by InStorageDate desc)  as SupplyFactoryCode
                                                        ,(select top 1 InStorageDate from MdcBatch where MdcBatch.BarCode=MdcRoom.BarCode order by InStorageDate desc)  as InStorageDate
                                                       ,(select top 1 iif(format(EffectiveDate,'YYYY-MM-DD')='1753-01-01','' ,cstr(EffectiveDate)) as EffectiveDate   from MdcBatch where MdcBatch.BarCode=MdcRoom.BarCode order by InStorageDate desc)  as EffectiveDate
                                                       ,(select Name from BaseInfo Where (MdsType='X' and NodeType='GY' and Code=(select top 1 SupplyFactoryCode from MdcBatch where MdcBatch.BarCode=MdcRoom.BarCode order by InStorageDate desc))) as SupplyFactory
                                                      ,(select iif( IsNull(sum(Count)), 0, sum(Count) )  from MdcBatch where MdcBatch.BarCode=MdcRoom.BarCode)  as [Count] ,MdcRoom.BarCode,Name,TypeCode,ChsCode,MdcRoom.UnitCode,LicenseTitle,Standards,ProductionFactoryCode                                                  
                                                        ,(SELECT Name  FROM BaseInfo  WHERE (MdsType = 'X' AND NodeType = 'JX' AND   Code = MdcRoom.DrugFormCode)) AS DrugForm                                                      
                                                        ,(select top 1 BatchNumber from MdcBatch where MdcBatch.BarCode=MdcRoom.BarCode order by InStorageDate desc) as BatchNumber                                                       
                                                        ,InStorageDate,MaintenancePerson,MaintenanceCount,MaintenanceDate,MaintenanceInfo,[Memo],BatchNumber
                                                    FROM MdcMaintenance LEFT OUTER JOIN
                                               MdcRoom ON  MdcMaintenance.BarCode =  MdcRoom.BarCode where IsUnSell=0 and MdcMaintenance.BarCode not like '%*'  and   MaintenanceDate>=cdate('{0}') and MaintenanceDate<=cdate('{1}')  order by TypeCode", start.Date.ToString(), end.Date.ToString())));
            Completed(75);
            // false hides the group tree for the maintenance record.
            Show(title, false);
        }

        /// <summary>
        /// 中药养护记录表
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        public static void MdcChsMaintenanceReport(GBMMS_PaperSize paperSize, DateTime start, DateTime end)
        {
            // Starts the Chinese medicine maintenance record for the range from start to end.
            Completed(0);
            CurReportViewer = new CrystalReportViewer();
            string title = "中药养护记录表";
            ReportDocument reportDocument = new ReportDocument();
            Completed(5);
            reportDocument.Load(GetReportPath(paperSize) + "MdcChsMaintenanceReport.rpt");
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(15);
            ConnectReports(reportDocument);
            Completed(20);
            CurReportViewer.ReportSource = reportDocument;
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            Completed(30);
            pdv1.Value = title;
            pvs1.Add(pdv1);
            Completed(40);
            ParameterField Findpf1 = pfs["ReportTitle"];
            Findpf1.CurrentValues = pvs1;
            ParameterDiscreteValue pdv2 = new ParameterDiscreteValue();
            ParameterDiscreteValue pdv3 = new ParameterDiscreteValue();
            pdv2.Value = start.Date.ToString(DATE_FORMAT);
            pdv3.Value = end.Date.ToString(DATE_FORMAT);
            // Range parameters are filled the same way as in the drug maintenance record.
            pfs["@StartDate"].CurrentValues.Add(pdv2);
            pfs["@EndDate"].CurrentValues.Add(pdv3);
            Completed(50);
            // Works over MdcChsMaintenance joined to MdcChsRoom on ChsMdcID. InPrice, OutPrice,
            // supplier and PriceCode come from the newest MdcChsBatch by InStorageDate. Count
            // falls back to 0 when the item has no batches. Rows are sorted by TypeCode.
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable(string.Format(@"SELECT(select Name from BaseInfo Where (MdsType='Z' and NodeType='FL' and Code=MdcChsRoom.TypeCode)) as Type,
                                                       (select Name from BaseInfo Where (MdsType='Z' and NodeType='DW' and Code=MdcChsRoom.UnitCode)) as Unit,
                                                       (select Name from BaseInfo Where (MdsType='Z' and NodeType='CD' and Code=MdcChsRoom.ProductionAreaCode)) as ProductionArea
                                                      ,(select top 1 InPrice from MdcChsBatch where MdcChsBatch.ID=MdcChsRoom.ID order by InStorageDate desc)  as InPrice
                                                      ,(select top 1 OutPrice from MdcChsBatch where MdcChsBatch.ID=MdcChsRoom.ID order by InStorageDate desc)  as OutPrice
                                                      ,(select top 1 SupplyFactoryCode from MdcChsBatch where MdcChsBatch.ID=MdcChsRoom.ID order by InStorageDate desc)  as SupplyFactoryCode        
                                                      ,(select top 1 PriceCode from MdcChsBatch where MdcChsBatch.ID=MdcChsRoom.ID order by InStorageDate desc)  as PriceCode                                                                                                          
                                                      ,(select Name from BaseInfo Where (MdsType='Z' and NodeType='GY' and Code=(select top 1 SupplyFactoryCode from MdcChsBatch where MdcChsBatch.ID=MdcChsRoom.ID order by InStorageDate desc))) as SupplyFactory
                                                      ,(select iif( IsNull(sum(Count)), 0, sum(Count) )  from MdcChsBatch where MdcChsBatch.ID=MdcChsRoom.ID)  as [Count]
                                                     ,MdcChsRoom.ID,Name,TypeCode,ChsCode,UnitCode,Standards,ProductionAreaCode,MinStorage,MaxStorage
                                                      ,InStorageDate,MaintenancePerson,MaintenanceCount,MaintenanceDate,MaintenanceInfo,[Memo]
                                                    FROM MdcChsMaintenance LEFT OUTER JOIN
                                               MdcChsRoom ON  MdcChsMaintenance.ChsMdcID =  MdcChsRoom.ID where IsUnSell=0 and MdcChsMaintenance.ChsMdcID not like '%*'  and   MaintenanceDate>=cdate('{0}') and MaintenanceDate<=cdate('{1}')  order by TypeCode", start.Date.ToString(), end.Date.ToString())));
            Completed(75);
            // false hides the group tree for this record.
            Show(title, false);
        }

        /// <summary>
        /// 会员消费报表
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        /// <param name="startDate">开始日期</param>
        /// <param name="endDate">结束日期</param>
        /// <param name="name">消费者</param>
        /// <param name="identityCard">身份证号</param>
        /// <param name="id">卡号</param>
        public static void MemberConsumptionReport(GBMMS_PaperSize paperSize, DateTime startDate, DateTime endDate, string name, string identityCard, string id)
        {
            // Starts the member purchase detail report for one card over a date range.
            Completed(0);
            CurReportViewer = new CrystalReportViewer();
            string title = "会员消费明细报表";
            ReportDocument reportDocument = new ReportDocument();
            Completed(5);
            reportDocument.Load(GetReportPath(paperSize) + "MemberConsumptionReport.rpt");
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(15);
            ConnectReports(reportDocument);
            Completed(20);
            CurReportViewer.ReportSource = reportDocument;
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            Completed(30);
            pdv1.Value = title;
            pvs1.Add(pdv1);
            Completed(40);
            // This template names its title parameter Title rather than ReportTitle.
            ParameterField Findpf1 = pfs["Title"];
            Findpf1.CurrentValues = pvs1;
            ParameterDiscreteValue pdv2 = new ParameterDiscreteValue();
            ParameterDiscreteValue pdv3 = new ParameterDiscreteValue();
            ParameterDiscreteValue pdv4 = new ParameterDiscreteValue();
            ParameterDiscreteValue pdv5 = new ParameterDiscreteValue();
            // The display values use the dates as passed. The queries below format startDate.Date
            // and endDate.Date, which string.Format writes with the culture's default date format
            // for cdate to parse.
            pdv2.Value = startDate.ToString(DATE_FORMAT);
            pdv3.Value = endDate.ToString(DATE_FORMAT);
            pdv4.Value = id;
            pdv5.Value = name;
            pfs["start"].CurrentValues.Add(pdv2);
            pfs["end"].CurrentValues.Add(pdv3);
            // identityCard is not sent to the report. It only filters the queries, together with
            // the card ID.
            pfs["name"].CurrentValues.Add(pdv5);
            pfs["CardID"].CurrentValues.Add(pdv4);


            Completed(45);
            // MemberConsumptionReport is a scratch table, emptied first so that leftovers from an
            // interrupted run are not reported.
            SQLHelper.ExecuteNonQuery(CommandType.Text, "delete from MemberConsumptionReport");

            Completed(50);
            // Selects the member's drug lines: MemberConsumption joined to Retail on
            // ConsumptionID, with IDs containing X and RetailDate inside the inclusive range. The
            // name and producer are looked up through MdcRoom by barcode, and the unit through
            // BaseInfo.
            string sqlString = string.Format(@"insert into MemberConsumptionReport(MdcType,ConsumptionID , ID ,RetailDate ,Name  ,ProductionFactoryName ,Unit ,OutPrice ,Discount ,[Count])
                                            select '药品',MemberConsumption.ConsumptionID,BarCode as ID,RetailDate, 
                                            (select Name from MdcRoom where MdcRoom.BarCode= Retail.BarCode) as Name,
                                            (select Name from BaseInfo Where (MdsType='X' and NodeType='SC' and Code =(select ProductionFactoryCode from MdcRoom where MdcRoom.BarCode= Retail.BarCode) )) as ProductionFactoryName ,
                                            (select Name from BaseInfo Where (MdsType='X' and NodeType='DW' and Code =  UnitCode )) as Unit,
                                              OutPrice,Discount,Count
                                              from MemberConsumption ,Retail where MemberConsumption.ConsumptionID=Retail.ConsumptionID and MemberConsumption.ConsumptionID like '%X%'
                                             and RetailDate>=cdate('{0}') and RetailDate<=cdate('{1}') and IdentityCard =? and CardID=?", startDate.Date, endDate.Date);
            // OleDb binds ? placeholders by position, not by name, so the identity card must come
            // first and the card ID second, matching their order in the WHERE clause. Nulls are
            // sent as empty strings.
            SQLHelper.ExecuteNonQuery(CommandType.Text, sqlString, new OleDbParameter[] { new OleDbParameter("@IdentityCard", identityCard ?? string.Empty), new OleDbParameter("@CardID", id ?? string.Empty) });

            Completed(55);
            // Chinese medicine lines come from RetailChs with IDs containing Z. Names come via
            // MdcChsRoom, and the production area is written into ProductionFactoryName so both
            // kinds share one column.
            string sqlString1 = string.Format(@"insert into MemberConsumptionReport(MdcType,ConsumptionID , ID ,RetailDate ,Name  ,ProductionFactoryName ,Unit ,OutPrice ,Discount ,[Count])
                                                select '中药',MemberConsumption.ConsumptionID,ChsMdcID as ID,RetailDate, 
                                                (select Name from MdcChsRoom where MdcChsRoom.ID= RetailChs.ChsMdcID) as Name,
                                                (select Name from BaseInfo Where (MdsType='Z' and NodeType='CD' and Code =(select ProductionAreaCode from MdcChsRoom where MdcChsRoom.ID= RetailChs.ChsMdcID) )) as ProductionFactoryName ,
                                                (select Name from BaseInfo Where (MdsType='Z' and NodeType='DW' and Code =  UnitCode )) as Unit,
                                                  OutPrice,Discount,Count
                                                  from MemberConsumption ,RetailChs where MemberConsumption.ConsumptionID=RetailChs.ConsumptionID and MemberConsumption.ConsumptionID like '%Z%'and RetailDate>=cdate('{0}') and RetailDate<=cdate('{1}') and IdentityCard =? and CardID=?", startDate.Date, endDate.Date);
            // Binds the same two values in the same order for the second insert.
            SQLHelper.ExecuteNonQuery(CommandType.Text, sqlString1, new OleDbParameter[] { new OleDbParameter("@IdentityCard", identityCard ?? string.Empty), new OleDbParameter("@CardID", id ?? string.Empty) });

            Completed(60);
            // RealPay reads Discount as a percentage, so 80 on 3 units at 5.0 gives 80 × 3 × 5 /
            // 100 = 12. The rows are held in the returned DataTable before the table is cleared
            // below.
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable("select *, Discount*[Count]*OutPrice/100 as RealPay from MemberConsumptionReport "));

            Completed(70);
            // Clears the scratch table once its rows are bound.
            SQLHelper.ExecuteNonQuery(CommandType.Text, "delete from MemberConsumptionReport");

            Completed(75);
            // true shows the group tree for the purchase detail.
            Show(title, true);
        }

        /// <summary>
        /// 药品价格牌报表
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        /// <param name="title">标题</param>
        /// <param name="style">样式</param>
        public static void MdcPriceTagReport(GBMMS_PaperSize paperSize, string title, string style)
        {
            //1.加载报表模板
            string reportFileName = "MdcPriceTagReport.rpt";
            // Maps the style label to a template file for style one to four. Any other value,
            // including null, matches no case and keeps the default file, which is also style
            // one's.
            switch (style)
            {
                case "样式一":
                    reportFileName = "MdcPriceTagReport.rpt";
                    break;
                case "样式二":
                    reportFileName = "MdcPriceTagReport_1.rpt";
                    break;
                case "样式三":
                    reportFileName = "MdcPriceTagReport_2.rpt";
                    break;
                case "样式四":
                    reportFileName = "MdcPriceTagReport_3.rpt";
                    break;
            }

            // Progress starts only after the file name is chosen. The choice itself raises
            // nothing.
            Completed(0);
            CurReportViewer = new CrystalReportViewer();
            ReportDocument reportDocument = new ReportDocument();
            Completed(5);
            // Price tag templates are read from a PriceTag subfolder of the paper-size folder.
            reportDocument.Load(GetReportPath(paperSize) + "PriceTag\\" + reportFileName);
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(15);
            ConnectReports(reportDocument);
            Completed(20);

            //2.将ReportDocument添加到CrystalReportViewer中共显示
            CurReportViewer.ReportSource = reportDocument;

            //3.设置报表显示需要的参数
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            Completed(30);
            // The caller's title fills ReportTitle and also becomes the form caption in Show.
            pdv1.Value = title;
            pvs1.Add(pdv1);
            Completed(40);
            ParameterField Findpf1 = pfs["ReportTitle"];
            Findpf1.CurrentValues = pvs1;

            Completed(50);
            // Binds every row of MdcPriceTag, so the tags printed are whatever that table holds
            // when this runs.
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable("SELECT * from MdcPriceTag"));
            Completed(75);
            // false hides the group tree for the price tags.
            Show(title, false);
        }

        /// <summary>
        /// 中药价格牌报表
        /// </summary>
        /// <param name="paperSize">纸张大小</param>
        /// <param name="title">标题</param>
        /// <param name="style">样式</param>
        public static void MdcChsPriceTagReport(GBMMS_PaperSize paperSize, string title, string style)
        {
            //1.加载报表模板
            string reportFileName = "MdcChsPriceTagReport.rpt";
            // Same mapping as the drug price tags, selecting among the Chinese medicine tag
            // templates. Unknown styles keep the default file.
            switch (style)
            {
                case "样式一":
                    reportFileName = "MdcChsPriceTagReport.rpt";
                    break;
                case "样式二":
                    reportFileName = "MdcChsPriceTagReport_1.rpt";
                    break;
                case "样式三":
                    reportFileName = "MdcChsPriceTagReport_2.rpt";
                    break;
                case "样式四":
                    reportFileName = "MdcChsPriceTagReport_3.rpt";
                    break;
            }

            Completed(0);
            CurReportViewer = new CrystalReportViewer();
            ReportDocument reportDocument = new ReportDocument();
            Completed(5);
            // Also loaded from the PriceTag subfolder.
            reportDocument.Load(GetReportPath(paperSize) + "PriceTag\\" + reportFileName);
            if (SysDispositionFCD.ReportPrinter != "默认打印机")
            {
                reportDocument.PrintOptions.PrinterName = SysDispositionFCD.ReportPrinter;
                reportDocument.PrintOptions.PaperSize = (PaperSize)SysDispositionFCD.A4_RawKind;
            }
            Completed(15);
            ConnectReports(reportDocument);
            Completed(20);

            //2.将ReportDocument添加到CrystalReportViewer中共显示
            CurReportViewer.ReportSource = reportDocument;

            //3.设置报表显示需要的参数
            ParameterFields pfs = CurReportViewer.ParameterFieldInfo;
            ParameterValues pvs1 = new ParameterValues();
            ParameterDiscreteValue pdv1 = new ParameterDiscreteValue();
            Completed(30);
            pdv1.Value = title;
            pvs1.Add(pdv1);
            Completed(40);
            ParameterField Findpf1 = pfs["ReportTitle"];
            Findpf1.CurrentValues = pvs1;

            Completed(50);
            // Binds every row of MdcChsPriceTag.
            reportDocument.SetDataSource(SQLHelper.ExecuteDataTable("SELECT * from MdcChsPriceTag"));
            Completed(75);
            // false hides the group tree for the tags.
            Show(title, false);
        }

        /// <summary>
        /// 获取给定报表的路径.
        /// </summary>
        /// <param name="paperSize">纸张尺寸</param>
        private static string GetReportPath(GBMMS_PaperSize paperSize)
        {
            // Application.StartupPath has no trailing separator, so a backslash is inserted before
            // the Report\ folder name. The startup folder then yields <startup>\Report\P_A4\.
            string path = Application.StartupPath + "\\" + REPORT_FILE_PATH;

            // Both branches append P_A4\, so every GBMMS_PaperSize value resolves to the same
            // folder.
            switch (paperSize)
            {
                case GBMMS_PaperSize.A4:
                    path += "P_A4\\";
                    break;
                default:
                    path += "P_A4\\";
                    break;
            }

            // The result ends in a backslash, so callers append a file name, or PriceTag\ plus a
            // file name, directly.
            return path;
        }
        /// <summary>
        /// 报表显示
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="isGroup">是否显示报表图解（即概览图）</param>
        private static void Show(string title, bool isGroup)
        {
            // Continues the progress from the report methods' final 70 or 75.
            Completed(80);
            // Each call opens its own form hosting the viewer that the calling report method just
            // configured.
            Form frmPreview = new Form();
            //最大化窗口
            frmPreview.WindowState = FormWindowState.Maximized;
            //不可调整大小的窗口
            frmPreview.FormBorderStyle = FormBorderStyle.FixedDialog;
            //设置标题
            frmPreview.Text = title;
            //窗口图标
            frmPreview.Icon = Resources.Report_Bound;
            // The form is set up; what follows places the viewer in it.
            Completed(90);

            //设置Dock状态,为了紧拼在窗口上
            CurReportViewer.Dock = DockStyle.Fill;
            //不显示刷新按钮
            CurReportViewer.ShowRefreshButton = false;
            //显示报表图解
            CurReportViewer.ShowGroupTreeButton = isGroup;
            // isGroup drives both the toolbar button and whether the tree is open, so false
            // removes grouping navigation from the preview.
            CurReportViewer.DisplayGroupTree = isGroup;
            //添加预览控件到窗口中显示
            frmPreview.Controls.Add(CurReportViewer);
            // The viewer is now a child of the form and fills it.
            Completed(95);
            //显式报表预览窗口
            frmPreview.Show();
            // Form.Show is modeless, so 100 is raised as soon as the form appears and the report
            // method returns while the preview stays open.
            Completed(100);
        }
        /// <summary>
        /// 连接报表
        /// </summary>
        public static void ConnectReports(ReportDocument reportDocument)
        {
            // Builds one ConnectionInfo from DataBaseInfo's server, database, user and password
            // for all tables of the document. It is public, so other code can log a document on
            // the same way.
            ConnectionInfo connectionInfo = new ConnectionInfo();
            connectionInfo.DatabaseName = DataBaseInfo.Database;
            connectionInfo.UserID = DataBaseInfo.User;
            connectionInfo.Password = DataBaseInfo.Password;
            connectionInfo.ServerName = DataBaseInfo.Server;
            // Applies the connection to the document's tables.
            SetDBLogonForReport(connectionInfo, reportDocument);
        }

        /// <summary>
        /// Walks the main document's Database.Tables. Subreports keep their own table collections,
        /// which this loop does not visit.
        /// </summary>
        static void SetDBLogonForReport(ConnectionInfo connectionInfo, ReportDocument reportDocument)
        {
            Tables tables = reportDocument.Database.Tables;
            foreach (CrystalDecisions.CrystalReports.Engine.Table table in tables)
            {
                // Each table's current logon info is taken and its ConnectionInfo replaced with
                // the shared one.
                TableLogOnInfo tableLogonInfo = table.LogOnInfo;
                tableLogonInfo.ConnectionInfo = connectionInfo;
                // The edited logon info is passed back through ApplyLogOnInfo so the table uses
                // the new connection.
                table.ApplyLogOnInfo(tableLogonInfo);
            }
        }
    }
}
