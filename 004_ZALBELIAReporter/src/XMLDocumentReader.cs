using System.Xml;
using System.Xml.Linq;
using System.IO;

namespace ZALBELIA.Reporter
{
    /// <summary>
    /// Sends pages from an XML stream to a writer. Pages are numbered from 1 and counted across all
    /// report elements.
    /// </summary>
    public class XMLDocumentReader
    {
        Stream inputStream;
        XMLElementProcessor elementProcessor;
        int currentPage;

        /// <summary>
        /// reads input xml file into writer instruction
        /// </summary>
        public XMLDocumentReader(Stream inputStream,DocumentWriter writer)
        {
            elementProcessor = new XMLElementProcessor(writer);
            this.inputStream = inputStream;
        }

        /// <summary>
        /// Call writer's functions depends on XML data.
        /// Specified pageToProcess is returned if found.
        /// 
        /// If page zero is specified then all pages are processed
        /// </summary>
        public void ReadPage(int pageno)
        {
            ReadAllPages(pageno);
        }

        public void ReadAllPages()
        {
            ReadAllPages(0);
        }

        /// <summary>
        /// pageToProcess 0 sends every page to the writer; any other value sends only the page with
        /// that number.
        /// </summary>
        public void ReadAllPages(int pageToProcess)
        {
            // Counting restarts on each call and continues across report elements.
            currentPage = 0;
            using (XmlReader reader = XmlReader.Create(inputStream))
            {
                reader.MoveToContent();
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                        continue;

                    // ReadSubtree keeps ReadReport inside this report element. Closing the subtree
                    // leaves the outer reader at the report's end.
                    if (reader.LocalName == "report")
                        if(ReadReport(reader.ReadSubtree(),pageToProcess))//if threre is only reqested page
                            return;
                }
                reader.Close();
            }
        }

        private bool ReadReport(XmlReader reader,int pageToProcess)
        {
            reader.MoveToContent();
            bool found = false;
            // Moves from the report start tag to its first child.
            reader.Read();
            // ReadFrom leaves the reader on the node after the page, so Read only moves past other nodes.
            while (!reader.EOF)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }

                // Each element child of report counts as one page, whatever its name.
                XElement el = XNode.ReadFrom(reader) as XElement;
                currentPage++;
                found = currentPage == pageToProcess;

                if (found || pageToProcess == 0)
                {
                    elementProcessor.Page(el);
                }
            }
            reader.Close();
            return found;
        }
    }
}
