using System.Collections.Generic;

namespace ZALBELIA.Reporter
{
    /// <summary>
    /// Base class to generate reporting data (report of new format)
    /// </summary>
    public abstract class DocumentWriter
    {
        /// <summary>
        /// Set by the caller. XMLElementProcessor assigns its own list here, and the HTML writer
        /// reads it to emit one CSS class per style.
        /// </summary>
        public List<Style> Styles;
        /// <summary>
        /// new page started in report, source file
        /// </summary>
        public abstract void NewPage(double width, double height);
        /// <summary>
        /// page report ended
        /// </summary>
        public abstract void EndPage();
        public abstract void TextField(TextField field);
        public abstract void Line(ReportObject field);
        public abstract void Rectangle(ReportObject field);
    }
}
