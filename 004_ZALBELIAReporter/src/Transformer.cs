/*
 * Converts a report XML file or stream to an HTML file by reading every page into an HTML writer
 * and then writing the writer's output. The static method writes either only the page tables or a
 * full document with the style block; the Transform overloads always write the full document.
 */
using System.IO;

namespace ZALBELIA.Reporter
{
    public class Transformer
    {
        public static void TransformToPlainHTML(string inputXMLFileName, string outputFileName,bool includeStyles)
        {
            using (FileStream fs = File.Open(inputXMLFileName, FileMode.Open))
            {
                var writer = new HTMLFlowLayoutWriter();
                var document = new XMLDocumentReader(fs, writer);
                document.ReadAllPages();
                if (includeStyles)
                {
                    File.WriteAllText(outputFileName,"<!DOCTYPE html>\r\n<html>\r\n<head>\r\n    <meta charset=\"utf-8\" />\r\n</head>\r\n<body>\r\n" + writer.HTMLStyles + writer.HTML + "</body>\r\n</html>");
                }
                else
                {
                    File.WriteAllText(outputFileName, writer.HTML);
                }
            }
        }

        public void Transform(string inputXMLFileName, string outputFileName, string type)
        {
            using (FileStream fs = File.Open(inputXMLFileName, FileMode.Open))
            {
                // This overload disposes the stream it opened, while the stream overload leaves
                // disposal to its caller.
                Transform(fs, outputFileName, type);
            }
        }

        public void Transform(Stream inputStream, string outputFileName, string type)
        {
            var writer = new HTMLFlowLayoutWriter();

            var document = new XMLDocumentReader(inputStream, writer);
            document.ReadAllPages();
            File.WriteAllText(outputFileName, "<!DOCTYPE html>\r\n<html>\r\n<head>\r\n    <meta charset=\"utf-8\" />\r\n</head>\r\n<body>\r\n" + writer.HTMLStyles + writer.HTML + "</body>\r\n</html>");
        }
    }
}
