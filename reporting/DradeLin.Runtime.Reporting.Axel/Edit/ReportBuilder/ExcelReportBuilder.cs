using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using DradeLin.Common.Configuration;
using DradeLin.Common.Consts;
using DradeLin.Common.Consts.Enums;
using DradeLin.Common.DataModel;
using DradeLin.Common.Exceptions;
using DradeLin.Runtime.Cybelor.Edit.Ex;
using DradeLin.Runtime.Cybelor.Edit.Ex.ReportBuilder;
using DradeLin.Runtime.Cybelor.Model.Output;
using NPOI.HSSF.UserModel;
using NPOI.SS.Formula;
using NPOI.SS.Formula.PTG;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace DradeLin.Runtime.Reporting.Axel.Edit.ReportBuilder
{
    /// <summary>
    /// Builds the pages of an Excel report in the workbook of its ExcelReportFileObject.
    /// </summary>
    /// <remarks>
    /// The template is the sheet named after the report ID, else the first sheet. Workbook names
    /// that refer to it mark the sections (name: section ID) and their items (name: "section
    /// ID.item ID"; an item's cells are its image frame). A page is a copy of the template whose
    /// sections (those the report's detail events print) are cleared; each print puts a copy of a
    /// section's cells on it: in place (CopyTemplate), below (AddNewRow, AddPageEnd) or right
    /// (AddNewColumn) of the section printed last, or at the detail start. Rows and columns are
    /// zero-based; page indexes of SetActivePage(int) count the builder's pages from 1.
    /// </remarks>
    public class ExcelReportBuilder : BaseReportBuilder
    {
        #region Fields

        private IWorkbook workbook;
        private ISheet template;
        private Dictionary<string, CellRangeAddress> areas = new Dictionary<string, CellRangeAddress>(StringComparer.OrdinalIgnoreCase);
        private List<string> sections;
        private List<Page> pages = new List<Page>();
        private Page page;

        #endregion

        /// <summary>
        /// Creates the builder with its context.
        /// </summary>
        public ExcelReportBuilder()
        {
            Context = new ExcelReportBuilderContext();
        }

        public override event Action PreAddedNewPage;

        public override event Action<string> AddedNewPage;

        /// <summary>
        /// Sheet name of the active page; setting it renames the sheet.
        /// </summary>
        public override string ActivePageName
        {
            get { return page.Sheet.SheetName; }
            set { workbook.SetSheetName(workbook.GetSheetIndex(page.Sheet), value); }
        }

        #region Pages

        /// <summary>
        /// Reads the template's names, and the detail start of the report's first event.
        /// </summary>
        public override void Init()
        {
            workbook = ((ExcelReportFileObject)fileObject).Workbook;
            template = workbook.GetSheet(reportId) ?? workbook.GetSheetAt(0);
            foreach (IName name in workbook.GetAllNames().Where(n => !n.IsFunctionName && n.SheetName == template.SheetName))
            {
                var area = new AreaReference(name.RefersToFormula, workbook.SpreadsheetVersion);
                areas[name.NameName] = new CellRangeAddress(area.FirstCell.Row, area.LastCell.Row, area.FirstCell.Col, area.LastCell.Col);
            }
            ReportRepository report = CommonData.RepositoryData.ReportRepositoryList.First(r => r.Basical[0].ReportId == reportId);
            sections = report.ReportDetailEvent.Select(d => d.SectionId).Where(s => !string.IsNullOrEmpty(s)).Distinct().ToList();
            DataInfo first = CommonData.DataObjectContainer.DataInfoList.First(d => d.ReportId == reportId);
            var start = report.ExcelReportEvent.FirstOrDefault(e => e.ReportId == reportId && e.EventId == first.ReportEvent.EventId);
            if (start != null)
            {
                Context.DetailStartPosType = start.DetailStartPosType;
                Context.DetailStartPosRow = start.Row;
                Context.DetailStartPosCol = start.Col;
            }
        }

        /// <summary>
        /// Goes to the next page: an existing page of the builder (a later data object of the
        /// report, whose details start there anew), else a new copy of the template.
        /// </summary>
        public override void AddNewPage(string pageName = null)
        {
            PreAddedNewPage?.Invoke();
            Context.PageIndex++;
            Context.IsNewPageForMulti = Context.PageIndex > pages.Count;
            if (Context.IsNewPageForMulti)
            {
                ISheet sheet = workbook.CloneSheet(workbook.GetSheetIndex(template));
                workbook.SetSheetName(workbook.GetSheetIndex(sheet), pageName ?? ReportBuilderUtil.AddPageNumberToSheetName(reportId, Context.PageIndex));
                foreach (string section in sections)
                {
                    Clear(sheet, Area(section));
                }
                pages.Add(new Page { Sheet = sheet });
                Context.PageCount = pages.Count;
                Activate(pages[pages.Count - 1]);
            }
            else
            {
                Activate(pages[Context.PageIndex - 1]);
                MoveDetailStartPosition();
            }
            AddedNewPage?.Invoke(page.Sheet.SheetName);
        }

        /// <summary>
        /// Sets where the next section printed below or right goes: its template position
        /// (Template), below the section printed last (Continue) or the event's one-based Row and
        /// Col (Position).
        /// </summary>
        public override void MoveDetailStartPosition()
        {
            bool position = Context.DetailStartPosType == DetailStartPosType.Position;
            page.AtStart = true;
            page.StartRow = position ? Context.DetailStartPosRow - 1
                : Context.DetailStartPosType == DetailStartPosType.Continue && page.Height > 0 ? page.Row + page.Height : (int?)null;
            page.StartCol = position ? Context.DetailStartPosCol - 1 : (int?)null;
        }

        public override void SetActivePage(int pageIndex)
        {
            Activate(pages[pageIndex - 1]);
            Context.PageIndex = pageIndex;
        }

        public override void SetActivePage(string pageName)
        {
            ISheet sheet = GetSheet(pageName);
            SetActivePage(pages.FindIndex(p => p.Sheet.SheetName == sheet.SheetName) + 1);
        }

        /// <summary>
        /// Position of the sheet in the workbook.
        /// </summary>
        public override int GetPageIndex(string pageName)
        {
            return workbook.GetSheetIndex(GetSheet(pageName));
        }

        public override void MovePage(string pageName, int destIndex)
        {
            workbook.SetSheetOrder(GetSheet(pageName).SheetName, destIndex);
        }

        /// <summary>
        /// Has the pages' formulas recalculated when the workbook is opened.
        /// </summary>
        public override void Terminate()
        {
            pages.ForEach(p => p.Sheet.ForceFormulaRecalculation = true);
        }

        #endregion

        #region Sections

        public override void AddNewRow(string sectionId, bool isFw)
        {
            Place(sectionId, Next(Area(sectionId), true), false);
        }

        public override void AddNewColumn(string sectionId, bool isFw)
        {
            Place(sectionId, Next(Area(sectionId), false), false);
        }

        /// <summary>
        /// Prints the page end section below the section printed last.
        /// </summary>
        public override void AddPageEnd(string sectionId)
        {
            AddNewRow(sectionId, false);
        }

        /// <summary>
        /// Prints the section again where it was printed last on the page (at first, where the
        /// template has it), with the template's values or keeping the values there.
        /// </summary>
        public override void CopyTemplate(string sectionId, bool restoreValue, bool isFw)
        {
            Place(sectionId, Placed(sectionId), !restoreValue);
        }

        /// <summary>
        /// Breaks the printed page before the given row and column (0: no break).
        /// </summary>
        public override void AddPageBreak(int col, int row)
        {
            if (row > 0)
            {
                page.Sheet.SetRowBreak(row - 1);
            }
            if (col > 0)
            {
                page.Sheet.SetColumnBreak(col - 1);
            }
        }

        /// <summary>
        /// Starts a new line: the next section printed right goes below the section printed last,
        /// at the column where the line began.
        /// </summary>
        public override void AddNewLine()
        {
            page.Row += page.Height;
            page.Col = page.LineCol;
            page.Height = 0;
            page.Width = 0;
            SyncContext();
        }

        #endregion

        #region Values

        public override void PutValue(string sectionId, string itemId, object value)
        {
            CellRangeAddress item = ItemArea(sectionId, itemId);
            SetValue(page.Sheet, item.FirstRow, item.FirstColumn, value);
        }

        public override void PutValue(int col, int row, object value)
        {
            SetValue(page.Sheet, row, col, value);
        }

        public override void PutValue(object value)
        {
            int col, row;
            GetActivePosition(out col, out row);
            SetValue(page.Sheet, row, col, value);
        }

        public override void SetActivePosition(int col, int row)
        {
            page.Sheet.ActiveCell = new CellAddress(row, col);
        }

        public override void GetActivePosition(out int col, out int row)
        {
            CellAddress cell = page.Sheet.ActiveCell ?? new CellAddress(0, 0);
            col = cell.Column;
            row = cell.Row;
        }

        /// <summary>
        /// Writes the amount of the previous group where the previous group asked for it, and
        /// keeps this position for the amount of the group that starts now.
        /// </summary>
        public override void PutBeforeSummaryValue(string sectionId, string itemId, EventSummaryInfo sumInf, object value)
        {
            if (sumInf.PositionQueueCount > 0)
            {
                Put(sumInf.DequeuePosition(), value);
            }
            RegistSummaryPosition(sectionId, itemId, sumInf);
        }

        /// <summary>
        /// Writes the amount at every position still waiting for it.
        /// </summary>
        public override void PutLastSummaryValue(EventSummaryInfo sumInf)
        {
            while (sumInf.PositionQueueCount > 0)
            {
                Put(sumInf.DequeuePosition(), sumInf.Amount);
            }
        }

        public override void RegistSummaryPosition(string sectionId, string itemId, EventSummaryInfo sumInf)
        {
            CellRangeAddress item = ItemArea(sectionId, itemId);
            sumInf.EnqueuePosition(workbook.GetSheetIndex(page.Sheet), item.FirstColumn, item.FirstRow);
        }

        #endregion

        #region Images

        public override void PutImage(string sectionId, string itemId, string fileName, bool imageFitFrame)
        {
            PutPicture(ItemArea(sectionId, itemId), fileName, null, imageFitFrame);
        }

        public override void PutImage(string sectionId, string itemId, Image image, bool imageFitFrame)
        {
            PutPicture(ItemArea(sectionId, itemId), null, image, imageFitFrame);
        }

        public override void PutImage(int col, int row, string fileName, bool imageFitFrame)
        {
            PutPicture(new CellRangeAddress(row, row, col, col), fileName, null, imageFitFrame);
        }

        public override void PutImage(int col, int row, Image image, bool imageFitFrame)
        {
            PutPicture(new CellRangeAddress(row, row, col, col), null, image, imageFitFrame);
        }

        public override void PutImage(string fileName, bool imageFitFrame)
        {
            int col, row;
            GetActivePosition(out col, out row);
            PutImage(col, row, fileName, imageFitFrame);
        }

        public override void PutImage(Image image, bool imageFitFrame)
        {
            int col, row;
            GetActivePosition(out col, out row);
            PutImage(col, row, image, imageFitFrame);
        }

        /// <summary>
        /// Puts a PNG or JPEG file (a relative name is taken in the request's ImageDir, else in the
        /// layout folder) or an image (as PNG) into the frame, stretched to it or at its own size.
        /// </summary>
        private void PutPicture(CellRangeAddress frame, string fileName, Image image, bool fit)
        {
            byte[] data;
            PictureType type = PictureType.PNG;
            if (image == null)
            {
                string dir = CommonData.InputData.ImageDir;
                string path = Path.Combine(string.IsNullOrEmpty(dir) ? Path.Combine(ProjectConfigManager.ProjectPath, PJPath.PROJECT_SERVER_LAYOUT) : dir, fileName);
                data = File.ReadAllBytes(path);
                string ext = Path.GetExtension(path).ToLowerInvariant();
                type = ext == ".jpg" || ext == ".jpeg" ? PictureType.JPEG : PictureType.PNG;
            }
            else
            {
                using (var stream = new MemoryStream())
                {
                    image.Save(stream, ImageFormat.Png);
                    data = stream.ToArray();
                }
            }
            IDrawing drawing = page.Sheet.DrawingPatriarch ?? page.Sheet.CreateDrawingPatriarch();
            IClientAnchor anchor = drawing.CreateAnchor(0, 0, 0, 0, frame.FirstColumn, frame.FirstRow, frame.LastColumn + 1, frame.LastRow + 1);
            IPicture picture = drawing.CreatePicture(anchor, workbook.AddPicture(data, type));
            if (!fit)
            {
                picture.Resize();
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Cells of a section or item of the template.
        /// </summary>
        private CellRangeAddress Area(string name)
        {
            CellRangeAddress area;
            if (!areas.TryGetValue(name, out area))
            {
                throw new ListSystemException("E92143", name, template.SheetName);
            }
            return area;
        }

        /// <summary>
        /// Cells of an item in the copy of its section printed last on the page (at first, in the
        /// template's place).
        /// </summary>
        private CellRangeAddress ItemArea(string sectionId, string itemId)
        {
            CellRangeAddress section = Area(sectionId), item = Area(sectionId + "." + itemId);
            CellAddress at = Placed(sectionId);
            int rows = at.Row - section.FirstRow, cols = at.Column - section.FirstColumn;
            return Moved(item, rows, cols);
        }

        /// <summary>
        /// Where the section was printed last on the page, else where the template has it.
        /// </summary>
        private CellAddress Placed(string sectionId)
        {
            CellAddress at;
            return page.Placed.TryGetValue(sectionId, out at) ? at : new CellAddress(Area(sectionId).FirstRow, Area(sectionId).FirstColumn);
        }

        /// <summary>
        /// Where the next section goes: at the detail start, else below or right of the section
        /// printed last. A section put at the start or below begins a line.
        /// </summary>
        private CellAddress Next(CellRangeAddress area, bool down)
        {
            if (!page.AtStart && !down)
            {
                return new CellAddress(page.Row, page.Col + page.Width);
            }
            CellAddress at = page.AtStart ? new CellAddress(page.StartRow ?? area.FirstRow, page.StartCol ?? area.FirstColumn)
                : new CellAddress(page.Row + page.Height, page.StartCol ?? area.FirstColumn);
            page.AtStart = false;
            page.LineCol = at.Column;
            return at;
        }

        /// <summary>
        /// Copies the section's cells, row heights and merged cells to the position on the active
        /// page, with the template's values or keeping the values there.
        /// </summary>
        private void Place(string sectionId, CellAddress at, bool keepValues)
        {
            CellRangeAddress area = Area(sectionId);
            int rows = at.Row - area.FirstRow, cols = at.Column - area.FirstColumn;
            ISheet sheet = page.Sheet;
            RemoveMergedRegions(sheet, Moved(area, rows, cols));
            for (int r = area.FirstRow; r <= area.LastRow; r++)
            {
                IRow from = template.GetRow(r);
                IRow to = sheet.GetRow(r + rows) ?? sheet.CreateRow(r + rows);
                to.Height = from == null ? template.DefaultRowHeight : from.Height;
                for (int c = area.FirstColumn; c <= area.LastColumn; c++)
                {
                    ICell source = from == null ? null : from.GetCell(c);
                    ICell cell = to.GetCell(c + cols);
                    if (source == null)
                    {
                        if (cell != null && !keepValues)
                        {
                            to.RemoveCell(cell);
                        }
                        continue;
                    }
                    cell = cell ?? to.CreateCell(c + cols);
                    cell.CellStyle = source.CellStyle;
                    if (!keepValues)
                    {
                        CopyValue(source, cell, area, rows, cols);
                    }
                }
            }
            foreach (CellRangeAddress merged in template.MergedRegions.Where(m => area.IsInRange(m.FirstRow, m.FirstColumn) && area.IsInRange(m.LastRow, m.LastColumn)))
            {
                sheet.AddMergedRegion(Moved(merged, rows, cols));
            }
            page.Placed[sectionId] = at;
            page.Row = at.Row;
            page.Col = at.Column;
            page.Height = area.LastRow - area.FirstRow + 1;
            page.Width = area.LastColumn - area.FirstColumn + 1;
            Context.PrevSectionId = sectionId;
            SyncContext();
        }

        /// <summary>
        /// The cells rows below and cols right of the given ones.
        /// </summary>
        private static CellRangeAddress Moved(CellRangeAddress area, int rows, int cols)
        {
            return new CellRangeAddress(area.FirstRow + rows, area.LastRow + rows, area.FirstColumn + cols, area.LastColumn + cols);
        }

        private void CopyValue(ICell source, ICell cell, CellRangeAddress area, int rows, int cols)
        {
            switch (source.CellType)
            {
                case CellType.String:
                    cell.SetCellValue(source.StringCellValue);
                    break;
                case CellType.Numeric:
                    cell.SetCellValue(source.NumericCellValue);
                    break;
                case CellType.Boolean:
                    cell.SetCellValue(source.BooleanCellValue);
                    break;
                case CellType.Formula:
                    cell.SetCellFormula(Moved(source.CellFormula, area, rows, cols));
                    break;
                default:
                    cell.SetBlank();
                    break;
            }
        }

        /// <summary>
        /// A template formula of the area as it reads copied rows below and cols right: its
        /// relative references move with it, absolute ones stay.
        /// </summary>
        private string Moved(string formula, CellRangeAddress area, int rows, int cols)
        {
            IFormulaParsingWorkbook book = workbook is HSSFWorkbook hssf ? HSSFEvaluationWorkbook.Create(hssf) : XSSFEvaluationWorkbook.Create((XSSFWorkbook)workbook);
            int index = workbook.GetSheetIndex(template);
            Ptg[] ptgs = FormulaParser.Parse(formula, book, FormulaType.Cell, index);
            // NPOI's shifters refuse a zero move.
            if (rows != 0)
            {
                FormulaShifter.CreateForRowCopy(index, template.SheetName, area.FirstRow, area.LastRow, rows, workbook.SpreadsheetVersion).AdjustFormula(ptgs, index);
            }
            if (cols != 0)
            {
                FormulaShifter.CreateForColumnCopy(index, template.SheetName, area.FirstColumn, area.LastColumn, cols, workbook.SpreadsheetVersion).AdjustFormula(ptgs, index);
            }
            return FormulaRenderer.ToFormulaString((IFormulaRenderingWorkbook)book, ptgs);
        }

        /// <summary>
        /// Writes a value: numbers as numbers, dates as dates, null as a blank cell.
        /// </summary>
        private static void SetValue(ISheet sheet, int row, int col, object value)
        {
            ICell cell = (sheet.GetRow(row) ?? sheet.CreateRow(row)).GetCell(col, MissingCellPolicy.CREATE_NULL_AS_BLANK);
            TypeCode type = Convert.GetTypeCode(value);
            if (type == TypeCode.Empty || type == TypeCode.DBNull)
            {
                cell.SetBlank();
            }
            else if (type >= TypeCode.SByte && type <= TypeCode.Decimal)
            {
                cell.SetCellValue(Convert.ToDouble(value));
            }
            else if (type == TypeCode.DateTime)
            {
                cell.SetCellValue((DateTime)value);
            }
            else if (type == TypeCode.Boolean)
            {
                cell.SetCellValue((bool)value);
            }
            else
            {
                cell.SetCellValue(Convert.ToString(value));
            }
        }

        private void Put(EventSummaryInfo.Position position, object value)
        {
            SetValue(workbook.GetSheetAt(position.SheetIndex), position.RowIndex, position.ColIndex, value);
        }

        private ISheet GetSheet(string pageName)
        {
            ISheet sheet = workbook.GetSheet(pageName);
            if (sheet == null)
            {
                throw new ListSystemException("E92144", pageName);
            }
            return sheet;
        }

        /// <summary>
        /// Empties a section's cells on a new page.
        /// </summary>
        private static void Clear(ISheet sheet, CellRangeAddress area)
        {
            RemoveMergedRegions(sheet, area);
            for (int r = area.FirstRow; r <= area.LastRow; r++)
            {
                IRow row = sheet.GetRow(r);
                for (int c = area.FirstColumn; row != null && c <= area.LastColumn; c++)
                {
                    ICell cell = row.GetCell(c);
                    if (cell != null)
                    {
                        row.RemoveCell(cell);
                    }
                }
            }
        }

        private static void RemoveMergedRegions(ISheet sheet, CellRangeAddress area)
        {
            for (int i = sheet.NumMergedRegions - 1; i >= 0; i--)
            {
                if (sheet.GetMergedRegion(i).Intersects(area))
                {
                    sheet.RemoveMergedRegion(i);
                }
            }
        }

        private void Activate(Page target)
        {
            page = target;
            SyncContext();
        }

        private void SyncContext()
        {
            Context.RowIndex = page.Row;
            Context.ColumnIndex = page.Col;
            Context.PrevHeight = page.Height;
            Context.PrevWidth = page.Width;
        }

        #endregion

        /// <summary>
        /// A page: its sheet, where each section was printed last, the section printed last
        /// (Row, Col, Height, Width), the column its line began at, and the detail start.
        /// </summary>
        private class Page
        {
            public ISheet Sheet;
            public Dictionary<string, CellAddress> Placed = new Dictionary<string, CellAddress>(StringComparer.OrdinalIgnoreCase);
            public int Row, Col, Height, Width, LineCol;
            public bool AtStart = true;
            public int? StartRow, StartCol;
        }
    }
}
