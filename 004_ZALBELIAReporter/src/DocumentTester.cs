/*
 * Writes one 10000 by 10000 page to the given writer, holding three text fields at fixed
 * positions, one of them overlapping another, as a fixed input for checking how a writer lays
 * objects out.
 */
namespace ZALBELIA.Reporter
{
    public class DocumentTester
    {
        DocumentWriter writer;
        public DocumentTester(DocumentWriter writer)
        {
            this.writer = writer;
        }

        public void ReadAllPages()
        {
            writer.NewPage(10000, 10000);
            writer.TextField(new TextField() { Left = 1000, Top = 1000, Height = 1000, Width = 5000, Text = "Top-Left" });
            writer.TextField(new TextField() { Left = 8000, Top = 3000, Height = 1000, Width = 5000, Text = "Bottom-Right" });
            writer.TextField(new TextField() { Left = 6000, Top = 2000, Height = 1000, Width = 5000, Text = "center" });
            writer.EndPage();
        }
    }
}
