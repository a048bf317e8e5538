/*
 * Lays page objects out on a grid for table output. Each element call snaps the object's edges to
 * column and row pivots, reusing any pivot closer than a small threshold, and stores the object.
 * EndPage then sorts the pivots and turns each object into cell records indexed by pivot position.
 * The calls must come in the order NewPage, element calls, EndPage, because NewPage creates the
 * lists the other calls fill. Subclasses read currentPageMatrix and the pivot lists after
 * base.EndPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALBELIA.Reporter
{
    public class FlowLayoutWriter : DocumentWriter
    {
        public enum LayoutTypeOptions { page, compact }

        public LayoutTypeOptions LayoutType = LayoutTypeOptions.compact;
        public int PageWidth;
        public int PageHeight;
        /// <summary>
        /// Replaced by each EndPage, so it holds the cells of the last finished page only.
        /// </summary>
        public List<MatrixRecord> currentPageMatrix;

        #region intermediate matrix for box building
        /// <summary>
        /// Pivots are the distinct snapped edge coordinates of the page. After sorting, a pivot's
        /// index is its grid line, and cell i lies between pivot i and pivot i+1.
        /// </summary>
        protected List<PivotRecord> _columns;
        protected List<PivotRecord> _rows;
        /// <summary>
        /// One entry per element call. Its edges are already replaced by pivot values, so they can
        /// later be looked up by exact equality.
        /// </summary>
        protected List<FlowObject> _objects;
        #endregion
        /// <summary>
        /// An edge closer than this distance, in input units, to an existing pivot reuses that
        /// pivot instead of adding a new grid line.
        /// </summary>
        protected double MINIMAL_HORIZONTAL = 76;
        protected double MINIMAL_VERTICAL = 76;


        /// <summary>
        /// Maps input units to pixels at 96 per 10000 units, rounding to the nearest integer; e.g.
        /// 5000 gives 48, and 1000 gives 9.6, which rounds to 10.
        /// </summary>
        protected int toPixel(double value)
        {
            return Convert.ToInt32(96.0 * (value / 10000.0));
        }

        #region pages flow buffering
        /// <summary>
        /// Must run before any element call, because it creates the lists those calls append to; it
        /// also discards the previous page's pivots and objects.
        /// </summary>
        public override void NewPage(double width, double height)
        {
            //intermediate matrix
            _columns = new List<PivotRecord>();
            _rows = new List<PivotRecord>();
            _objects = new List<FlowObject>();

            PageWidth = toPixel(width);
            PageHeight = toPixel(height);
        }

        public override void EndPage()
        {
            // Sorting must come before BuildMatrix, because grid indices are positions in the
            // sorted lists.
            SortPivots();
            currentPageMatrix = BuildMatrix();
            Console.Out.WriteLine("matrix size:" + currentPageMatrix.Count);
        }
        #endregion

        #region intermediate matrix
        private void SortPivots()
        {
            _columns.Sort((a, b) => a.Pivot.CompareTo(b.Pivot));
            _rows.Sort((a, b) => a.Pivot.CompareTo(b.Pivot));
        }

        private void BeautifyPivots()
        {
            Console.WriteLine("columns:" + _columns.Count);
            for (int i = 0; i < _columns.Count - 1; i++)
            {
                var cp = _columns[i];
                if (!cp.Start) //candidate to delete
                {
                    Console.WriteLine("objects ending: " + _objects.Where(x => x.xx == cp.Pivot).Count());
                    Console.WriteLine(string.Format("{0}>>{1}", cp.Pivot, _columns[i + 1].Pivot));
                    for(int j=0;j<_objects.Count;j++){
                        if (_objects[j].xx == cp.Pivot)
                            _objects[j].xx = _columns[i + 1].Pivot;
                        cp._delete = true;
                    }
                    Console.WriteLine("objects ending: " + _objects.Where(x => x.xx == cp.Pivot).Count());
                }
            }
            _columns.RemoveAll(x => x._delete);
            Console.WriteLine("columns:" + _columns.Count);

        }
        /// <summary>
        /// build MatrixRecord list
        /// </summary>
        /// <returns></returns>
        protected List<MatrixRecord> BuildMatrix()
        {
            // Text fields are placed in a first pass, so that lines and rectangles, placed in the
            // second pass, can attach borders to cells that text already occupies.
            var matrix = new List<MatrixRecord>();

            //build MatrixRecords for objects
            foreach (var item in _objects)
            {
                if (!(item.obj is TextField))
                    continue;

                // Edge values are pivot values, so each one maps to an index. The object covers
                // cells x..xx-1 by y..yy-1, so a field that is zero wide or zero high after
                // snapping gets no cells.
                var x = columnIndex(item.x0);
                var xx = columnIndex(item.xx);
                var y = rowIndex(item.y0);
                var yy = rowIndex(item.yy);

                bool firstRecord = true;
                bool found = false;
                MatrixRecord rec = null;
                // E.g. a field from column pivot 0 to 2 and row pivot 1 to 2 yields a start record
                // at (0,1) with Colspan 2 and Rowspan 1, plus a spanned record at (1,1).
                for (int i = x; i < xx; i++)
                {
                    for (int j = y; j < yy; j++)
                    {
                        // The top-left cell carries the spans and later cells point back to it. If
                        // an earlier text field already holds that cell, the whole field is
                        // dropped.
                        if (firstRecord)//later records refer to it
                        {
                            if (matrix.Exists(m => m.XX == i && m.YY == j))
                            {
                                found = true;
                                break;
                            }
                            
                            rec = new MatrixRecord()
                            {
                                XX = i,
                                YY = j,
                                Obj = item.obj,
                                Spanned = false,
                                Colspan = xx - x,
                                Rowspan = yy - y,
                                StartLink = null
                            };
                            matrix.Add(rec);
                        }
                        else
                        {

                            // Covered cells are kept so the HTML pass emits no td for them, and so
                            // borders that land on them can be moved to the start cell.
                            matrix.Add(new MatrixRecord()
                            {
                                XX = i,
                                YY = j,
                                Obj = item.obj,
                                Spanned = true,
                                Colspan = 0,
                                Rowspan = 0,
                                StartLink = rec
                            });

                        }
                        firstRecord = false;
                    }
                    if (found)
                        break;
                }
            }

            //build MatrixRecords for lines
            foreach (var item in _objects)
            {
                var itemIsLine = item.obj is Line;
                var itemIsRectangle = item.obj is Rectangle;
                var x = columnIndex(item.x0);
                var xx = columnIndex(item.xx);
                var y = rowIndex(item.y0);
                var yy = rowIndex(item.yy);

                if (itemIsLine)
                {
                    // A vertical line has no column cell to put a border on, so only horizontal
                    // lines are drawn, as a top border on each cell of the row at the line's
                    // pivot.
                    if (item.x0 == item.xx)//vertical line, ignore
                        continue;

                    for (int i = x; i < xx; i++)
                    {
                        PutLineOnMatrix(matrix, "T", i, y, item);
                    }
                }
                else if (itemIsRectangle)
                {
                    // Only perimeter cells receive edges. E.g. a rectangle over column pivots 0..2
                    // and row pivots 0..1 gives cell (0,0) the edges T, B, L and cell (1,0) the
                    // edges T, B, R.
                    for (int j = y; j < yy; j++)
                        for (int i = x; i < xx; i++)
                        {
                            if (j == y) PutLineOnMatrix(matrix, "T", i, j, item);
                            if (j == yy - 1) PutLineOnMatrix(matrix, "B", i, j, item);
                            if (i == x) PutLineOnMatrix(matrix, "L", i, j, item);
                            if (i == xx - 1) PutLineOnMatrix(matrix, "R", i, j, item);
                        }
                }
            }

            return matrix;
        }

        /// <summary>
        /// put line to existing or new matrix
        /// </summary>
        /// <param name="matrix"></param>
        /// <param name="type"></param>
        /// <param name="column"></param>
        /// <param name="row"></param>
        /// <param name="line"></param>
        private void PutLineOnMatrix(List<MatrixRecord> matrix, string type, int column, int row, FlowObject line)
        {
            // A cell with no record gets a new record that holds only the line and renders as an
            // empty bordered cell. A spanned cell passes the edge on to its start record, because
            // only that record becomes a td.
            var rec = matrix.Where(x => x.XX == column && x.YY == row).FirstOrDefault();
            if (rec == null)
            {
                rec = new MatrixRecord()
                {
                    XX = column,
                    YY = row,
                    Obj = line.obj,
                    Spanned = false,
                    StartLink = null
                };
                matrix.Add(rec);
            }
            else
            {
                if (rec.Spanned)
                    rec = rec.StartLink;
            }

            // Edge letters accumulate, so one cell can hold several letters, even the same letter
            // twice; for each side, the latest line object overwrites the earlier one.
            if (rec.Style == null)
                rec.Style = type;
            else
                rec.Style += type;

            switch (type)
            {
                case "T": rec.TopLineObject = line.obj; break;
                case "L": rec.LeftLineObject = line.obj; break;
                case "R": rec.RightLineObject = line.obj; break;
                case "B": rec.BottomLineObject = line.obj; break;
            }
        }

        private int columnIndex(double xx)
        {
            return pivotIndex(xx, _columns);
        }

        private int rowIndex(double xx)
        {
            return pivotIndex(xx, _rows);
        }

        /// <summary>
        /// Matches by exact equality, which works because FlowObject edges were copied from these
        /// pivots. It throws for a value that was never added, and the index it returns has meaning
        /// only after SortPivots.
        /// </summary>
        private int pivotIndex(double xx, List<PivotRecord> pivots)
        {
            for (int i = 0; i < pivots.Count; i++)
            {
                if (xx == pivots[i].Pivot)
                    return i;
            }
            throw new Exception("Pivot not found");
        }

        #endregion

        #region report flow events
        /// <summary>
        /// Each element only records its snapped edges; no layout happens until EndPage.
        /// </summary>
        public override void TextField(TextField field)
        {
            _objects.Add(AddColumnsAndRows(field));
        }

        public override void Line(ReportObject field)
        {
            _objects.Add(AddColumnsAndRows(field));
        }

        public override void Rectangle(ReportObject field)
        {
            _objects.Add(AddColumnsAndRows(field));
        }

        /// <summary>
        /// split object on columns and rows. add missing columns and rows.
        /// </summary>
        /// <returns></returns>
        private FlowObject AddColumnsAndRows(ReportObject obj)
        {
            // Left and top edges mark their pivots as starts. Right and bottom edges (Left+Width,
            // Top+Height) add a pivot only when no existing pivot is near.
            FlowObject f = new FlowObject()
            {
                obj = obj,

                x0 = findColumn(obj.Left, true),
                xx = findColumn(obj.Left + obj.Width, false),

                y0 = findRow(obj.Top, true),
                yy = findRow(obj.Top + obj.Height, false)
            };

            return f;
        }

        private double findColumn(double x, bool start)
        {
            return findInList(x, _columns, start, MINIMAL_HORIZONTAL);
        }

        private double findRow(double x, bool start)
        {
            return findInList(x, _rows, start, MINIMAL_VERTICAL);
        }

        /// <summary>
        /// Returns the first pivot, in insertion order, that equals x or lies strictly within the
        /// threshold of it; otherwise it adds x as a new pivot. E.g. with pivot 1000 and threshold
        /// 76, x 1050 returns 1000, while x 1100 adds and returns 1100.
        /// </summary>
        private double findInList(double x, List<PivotRecord> list, bool start, double threshold)
        {
            PivotRecord p = null;
            foreach (var item in list)
            {
                if (item.Pivot == x || Math.Abs(item.Pivot-x)<threshold)
                {
                    p = item;
                    break;
                }
            }

            if (p == null)
            {
                p = new PivotRecord() { Start = start, Pivot = x };
                list.Add(p);
            }
            else
            {
                // Once any object starts at a pivot, that pivot stays marked as a start, even if
                // an end edge created it.
                if (start)
                    p.Start = true;
            }
            return p.Pivot;
        }
        #endregion

        #region written classes
        protected class PivotRecord
        {
            public double Pivot;
            public bool Start;
            public bool _delete;
        }

        /// <summary>
        /// One grid cell, where XX is the column index and YY the row index, not coordinates. A
        /// start record has Spanned false and carries the spans; a covered record has Spanned true
        /// and StartLink set to its start record. Style holds the border letters T, B, L and R,
        /// each paired with the matching line object field.
        /// </summary>
        public class MatrixRecord
        {
            public int XX, YY;
            public ReportObject Obj;
            public bool Spanned;
            public int Colspan;
            public int Rowspan;
            public string Style;
            public MatrixRecord StartLink;
            public ReportObject TopLineObject;
            public ReportObject LeftLineObject;
            public ReportObject RightLineObject;
            public ReportObject BottomLineObject;
        }

        /// <summary>
        /// An object with its four edges as snapped pivot values: x0 and y0 are the left and top
        /// edges, xx and yy the right and bottom edges.
        /// </summary>
        protected class FlowObject
        {
            public double x0, xx, y0, yy;
            public ReportObject obj;
        }
        #endregion
    }
}
