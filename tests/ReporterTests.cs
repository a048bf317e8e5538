using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;
using ZALBELIA.Reporter;

namespace Tests
{
    public class ReporterTests
    {
        const string Page1 = "<page width='85000' height='20000'><body>"
            + "<textbox left='5000' top='2000' width='20000' height='2000' fontname='Arial' fontsize='10' fontstyle='N' align='L' forecolor='255' backcolor='16777215'>a &lt;b&gt; &amp; c{XFRX#13}d</textbox>"
            + "<rectangle left='5000' top='6000' width='20000' height='4000' borderstyle='1' borderwidth='2' bordercolor='16711680'/>"
            + "</body></page>\n";
        const string Page2 = "<page width='85000' height='20000'><body>"
            + "<textbox left='5000' top='2000' width='20000' height='2000' fontname='Arial' fontsize='10' fontstyle='N' align='L'>second</textbox>"
            + "</body></page>\n";

        static MemoryStream Report(params string[] pages)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes("<document xmlns='urn:r'><report>\n" + string.Concat(pages) + "</report></document>"));
        }

        [Fact]
        public void TransformsTheSampleIntoAWholePageWithStyles()
        {
            string target = Path.GetTempFileName();
            Transformer.TransformToPlainHTML("report.xml", target, true);
            string html = File.ReadAllText(target);

            Assert.StartsWith("<!DOCTYPE html>", html);
            Assert.EndsWith("</body>\r\n</html>", html);
            var styles = Regex.Match(html, "<style>(.*)</style>").Groups[1].Value;
            Assert.Equal(new[] { "s1", "s2" }, Regex.Matches(styles, @"\.(s\d+) \{").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains("<td class=\"s1\" colspan=3 style=\"\">Monthly report</td>", html);
            Assert.Contains("<td class=\"s2\" style=\"\">Amount</td>", html);
            Assert.Contains("<td class=\"s1\" colspan=2 style=\"\">Totals</td>", html);
            Assert.Equal(2, Regex.Matches(html, "<table ").Count);

            new Transformer().Transform("report.xml", target, "HTML");
            Assert.Equal(html, File.ReadAllText(target));
        }

        static string RunProgram(string arguments)
        {
            using (var program = Process.Start(new ProcessStartInfo("mono", "XFRXTranformer.exe " + arguments) { UseShellExecute = false, RedirectStandardOutput = true }))
            {
                string output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void ProgramTellsItsUsageOrWritesTablesOnly()
        {
            Assert.Equal("XFRXTransform expects 3 parameters: source_file target_file output_type\n", RunProgram("report.xml"));

            string target = Path.GetTempFileName();
            RunProgram("report.xml " + target + " HTML_NOSTYLES");
            string plain = File.ReadAllText(target);
            Assert.StartsWith("<div", plain);
            Assert.Equal(2, Regex.Matches(plain, "<table ").Count);
            Assert.DoesNotContain("<style>", plain);
            Assert.DoesNotContain("<head>", plain);
        }

        [Fact]
        public void WriterRules()
        {
            // one page out of two, with nothing between the pages
            var writer = new HTMLFlowLayoutWriter();
            new XMLDocumentReader(Report(Page1.TrimEnd(), Page2), writer).ReadPage(2);
            Assert.Contains(">second</td>", writer.HTML);
            Assert.Single(Regex.Matches(writer.HTML, "<table "));

            writer = new HTMLFlowLayoutWriter();
            new XMLDocumentReader(Report(Page1), writer).ReadAllPages();
            // escaped text, {XFRX#13} as a line break
            Assert.Contains(">a &lt;b&gt; &amp; c<BR>d</td>", writer.HTML);
            // BGR integers as #RRGGBB: 255 is red, 16711680 is blue
            Assert.Contains("color:#FF0000;", writer.HTMLStyles);
            Assert.Contains("background-color:#FFFFFF;", writer.HTMLStyles);
            Assert.Contains("border-top: dashed 2px #0000FF;", writer.HTML);
            Assert.Contains("border-right: dashed 2px #0000FF;", writer.HTML);
        }

        [Fact]
        public void TestPageFieldsLandInTheirRowsAndColumns()
        {
            var writer = new FlowLayoutWriter();
            new DocumentTester(writer).ReadAllPages();
            var cells = writer.currentPageMatrix.Where(m => !m.Spanned).ToDictionary(m => ((TextField)m.Obj).Text);
            Assert.Equal(3, cells.Count);
            Assert.Equal(new[] { 0, 0, 1 }, new[] { cells["Top-Left"].XX, cells["Top-Left"].YY, cells["Top-Left"].Colspan });
            Assert.Equal(new[] { 1, 1, 2 }, new[] { cells["center"].XX, cells["center"].YY, cells["center"].Colspan });
            Assert.Equal(new[] { 2, 2, 2 }, new[] { cells["Bottom-Right"].XX, cells["Bottom-Right"].YY, cells["Bottom-Right"].Colspan });
        }
    }
}
