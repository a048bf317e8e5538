/*
 * Renders each finished page as a pixel-sized HTML table built from the grid cells of the base
 * layout, and gathers the collected styles into a CSS block. EndPage lets the base class build the
 * matrix, then appends that page's table to a buffer, so HTML returns every page processed so far,
 * in order. HTMLStyles reads the shared Styles list, which must be set before it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace ZALBELIA.Reporter
{
    public class HTMLFlowLayoutWriter : FlowLayoutWriter
    {
        public string HTML { get { return _output.ToString(); } }
        public string HTMLStyles
        {
            get
            {
                // Each style becomes a class rule. Alignment L maps to left, R maps to right, and
                // any other value, null included, maps to center.
                StringBuilder sb = new StringBuilder("<style>", 200 + Styles.Count * 100);
                foreach (var style in Styles)
                {
                    sb.Append("." + CssEscape(style.Name) + " {");
                    sb.AppendFormat("text-align:{0};", style.Align == "L" ? "left" : (style.Align == "R" ? "right" : "center"));
                    sb.AppendFormat("font-size:{0};", style.fontSize);
                    sb.AppendFormat("font-family:{0};", CssEscape(style.fontFamily));
                    sb.AppendFormat("color:{0};", style.Color);
                    // A background color is written only when set; the font size is written
                    // exactly as stored.
                    if (!string.IsNullOrEmpty(style.BackColor))
                        sb.AppendFormat("background-color:{0};",style.BackColor);
                    sb.AppendFormat("color:{0};", style.Color);
                    if(style.Bold)
                        sb.Append("font-weight: bold;");
                    if(style.Italics)
                        sb.Append("font-style: italic;");
                    sb.Append("}");
                }
                sb.Append("</style>");
                return sb.ToString();
            }
        }
        protected StringBuilder _output = new StringBuilder(5000);

        /// <summary>
        /// Replaces each character that could end a declaration, a rule or the style element with a
        /// CSS hex escape followed by a space; e.g. '}' becomes \7D and a space. Null or empty
        /// input is returned unchanged.
        /// </summary>
        private static string CssEscape(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;
            var sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c == '<' || c == '>' || c == '{' || c == '}' || c == ';' || c == '\\' || c == '\r' || c == '\n')
                    sb.AppendFormat("\\{0:X} ", (int)c);
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        public override void NewPage(double width, double height)
        {
            base.NewPage(width, height);
            Console.Out.WriteLine("html: new page");
        }

        public override void EndPage()
        {
            // base.EndPage must run first, because it sorts the pivots and fills the
            // currentPageMatrix that the table is built from.
            base.EndPage();
            _output.Append(BuildHtmlTable(currentPageMatrix));
            Console.Out.WriteLine("columns: " + _columns.Count);
            Console.Out.WriteLine("rows: " + _rows.Count);
            Console.Out.WriteLine("objects: " + _objects.Count);
        }




        private string BuildHtmlTable(List<MatrixRecord> matrix)
        {
            // The table spans from the first to the last column pivot. The inner div's padding
            // offsets the table by the first column and row pivots, so the content keeps its page
            // position; e.g. a first column pivot of 1000 gives 10px of left padding.
            var tableWidth = _columns.Count > 0 ? toPixel(_columns[_columns.Count - 1].Pivot - _columns[0].Pivot) : 0;
            var left = 0;
            var top = 0;
            if (_columns.Count > 0) left = toPixel(_columns[0].Pivot);
            if (_rows.Count > 0) top = toPixel(_rows[0].Pivot);

            StringBuilder sb = new StringBuilder(10000);

            sb.Append("<div style=\"background-color: gray; padding:6px\"><div style=\"");
            sb.AppendFormat("background-color:white;border:solid 1px black; padding-left:{2}px;padding-top:{3}px;width:{0}px;height:{1}px",PageWidth,PageHeight,left,top); 
            sb.Append("\">");

            sb.AppendFormat("<table class=\"eqZALBELIA\" style=\"width:{0}px; border-spacing:0px;border-collapse:collapse\">",tableWidth);

            // One col per gap between adjacent pivots, so n column pivots make n-1 columns; e.g.
            // pivots 1000 and 6000 give a 48px column.
            for (int i = 0; i < _columns.Count - 1; i++)
            {
                sb.AppendFormat("<col width=\"{0}px\"/>", toPixel(_columns[i + 1].Pivot - _columns[i].Pivot));
            }
            
            // Every row pivot gets a tr, the last one included. That last row has no height and
            // can only hold cells made by horizontal lines lying on the last pivot.
            for (int j = 0; j < _rows.Count; j++)
            {
                int rowHeight;
                if (j == _rows.Count -1){
                    sb.Append("<tr>");
                }
                else{
                    rowHeight = toPixel(_rows[j+1].Pivot - _rows[j].Pivot);
                    sb.Append(string.Format("<tr style=\"height:{0}px\">", rowHeight));
                }

                // Consecutive cells with no record are counted, then flushed as one td with a
                // colspan before the next record and at the end of the row.
                int emptyCells = 0;
                for (int i = 0; i < _columns.Count - 1; i++)
                {
                    var rec = matrix.Where(x => x.XX == i && x.YY == j).FirstOrDefault();
                    if (rec != null)
                    {
                        AddTDs(emptyCells,sb);
                        emptyCells = 0;
                        // Spanned records emit nothing, because the start cell's colspan and
                        // rowspan already cover them, but they still end a run of empty cells.
                        // E.g. a start record with colspan 2 at column 0, nothing at column 2 and
                        // a record at column 3 emit td colspan=2, an empty td, then a td.
                        if (!rec.Spanned)
                        {
                            sb.Append("<td");
                            // The class is added only for objects with a named style, which lines
                            // and rectangles do not have.
                            if(rec.Obj.Style != null && !string.IsNullOrEmpty(rec.Obj.Style.Name))
                                sb.AppendFormat(" class=\"{0}\"",WebUtility.HtmlEncode(rec.Obj.Style.Name));
                            if(rec.Colspan>1)
                                sb.Append(" colspan=" + rec.Colspan);
                            if(rec.Rowspan > 1)
                                sb.Append(" rowspan=" + rec.Rowspan);
                            var t = rec.Obj as TextField;
                            sb.Append(" style=\"");
                            // Each border letter takes its CSS from the line object stored for
                            // that side.
                            if(!string.IsNullOrEmpty(rec.Style)){
                                if(rec.Style.Contains('T')){
                                    sb.Append(string.Format("border-top: {0};",rec.TopLineObject.BorderCSS));
                                }
                                if(rec.Style.Contains('B')){
                                    sb.Append(string.Format("border-bottom: {0};",rec.BottomLineObject.BorderCSS));
                                }
                                if(rec.Style.Contains('L')){
                                    sb.Append(string.Format("border-left: {0};",rec.LeftLineObject.BorderCSS));
                                }
                                if(rec.Style.Contains('R')){
                                    sb.Append(string.Format("border-right: {0};",rec.RightLineObject.BorderCSS));
                                }
                            }
                            sb.Append("\">");
                            if (t != null) 
                            {
                                bool linked = false;
                                // A link name or target wraps the text in an anchor; both values
                                // are trimmed at the end and HTML-encoded.
                                if(!string.IsNullOrEmpty(t.LinkName) || !string.IsNullOrEmpty(t.LinkRef))
                                {
                                    linked = true;
                                    sb.Append("<a ");
                                    if(! string.IsNullOrEmpty(t.LinkName)) sb.AppendFormat("name=\"{0}\" ", WebUtility.HtmlEncode(t.LinkName.TrimEnd()));
                                    if(! string.IsNullOrEmpty(t.LinkRef)) sb.AppendFormat("href=\"{0}\" ", WebUtility.HtmlEncode(t.LinkRef.TrimEnd()));
                                    sb.Append(">");
                                }
                                // The {XFRX#13} marker passes through HtmlEncode unchanged, so it
                                // can be replaced with a line break after encoding.
                                sb.Append(WebUtility.HtmlEncode(t.Text).Replace("{XFRX#13}","<BR>"));
                                if(linked) sb.Append("</a>");
                            }
                            sb.Append("</td>");
                        }
                    }
                    else
                        ++emptyCells;
                }
                AddTDs(emptyCells,sb);
                sb.Append("</tr>");
            }
            sb.Append("</table></div></div>");
            return sb.ToString();
        }

        /// <summary>
        /// Writes nothing for zero, a plain td for one, and a single td with a colspan for more.
        /// </summary>
        private void AddTDs(int emptyCells, StringBuilder sb){
            if(emptyCells > 0){
                if(emptyCells == 1)
                    sb.Append("<td></td>");
                else sb.AppendFormat("<td colspan=\"{0}\"></td>",emptyCells);
            }
        }
    }
}
