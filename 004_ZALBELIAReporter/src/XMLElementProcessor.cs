/*
 * Turns each page element of the report XML into writer calls: one NewPage, one call for each
 * recognised object, then EndPage. Text fields share a style whenever their formatting is equal.
 * The style list is the same instance as the writer's Styles, so styles added while reading are
 * visible to the writer afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ZALBELIA.Reporter
{
    public class XMLElementProcessor
    {
        DocumentWriter writer;
        List<Style> styles = new List<Style>();

        public XMLElementProcessor(DocumentWriter writer)
        {
            this.writer = writer;
            writer.Styles = styles;
        }

        /// <summary>
        /// The page's width and height attributes are required. Each child element is treated as a
        /// section, and that section's children are the objects.
        /// </summary>
        public void Page(XElement el)
        {
            double width = ReportObject.GetAttributeValue(el, "width");
            double height = ReportObject.GetAttributeValue(el, "height");
            writer.NewPage(width, height);
            foreach (var sec in el.Elements())
                Section(sec);
            writer.EndPage();
        }

        void Section(XElement el)
        {
            foreach (var child in el.Elements())
            {
                // XName.ToString gives {namespace}name only for namespaced elements, so only
                // namespaced textbox, line and rectangle elements match; every other element is
                // logged as unknown.
                string nodeName = child.Name.ToString();
                if (nodeName.EndsWith("}textbox"))
                    writer.TextField(CreateTextField(child));
                else if (nodeName.EndsWith("}line"))
                    writer.Line(CreateLine(child));
                else if (nodeName.EndsWith("}rectangle"))
                    writer.Rectangle(CreateRectangle(child));
                else
                    Console.WriteLine("unknown node:" + child.Name);
            }
        }

        Rectangle CreateRectangle(XElement el)
        {
            Rectangle rectangle = new Rectangle();
            rectangle.SetCoordinates(el);
            return rectangle;
        }

        Line CreateLine(XElement el)
        {
            Line line = new Line();
            line.SetCoordinates(el);
            return line;
        }

        TextField CreateTextField(XElement el)
        {
            TextField tf = new TextField();
            tf.SetCoordinates(el);
            tf.Style = GetStyle(el);
            // Value joins all the descendant text of the element.
            tf.Text = el.Value;
            return tf;
        }

        Style GetStyle(XElement el)
        {
            string fontStyle = ReportObject.GetAttributeValueAsString(el, "fontstyle");
            Style newStyle = new Style()
            {
                Align = ReportObject.GetAttributeValueAsString(el, "align"),
                fontSize = ReportObject.GetAttributeValueAsString(el, "fontsize") + "pt",
                fontFamily = ReportObject.GetAttributeValueAsString(el, "fontname"),
                Bold = fontStyle.Contains("B"),
                Italics = fontStyle.Contains("I"),
                Color = ReportObject.GetColorAsCSS(el, "forecolor", "black"),
                BackColor = ReportObject.GetColorAsCSS(el, "backcolor", "white")
            };
            // A style equal in every field except Name is reused. A new style is named after its
            // position in the list, so the first is s1 and the third distinct one is s3.
            Style existingStyle = styles.Where(x =>
                     x.Align == newStyle.Align
                  && x.fontSize == newStyle.fontSize
                  && x.fontFamily == newStyle.fontFamily
                  && x.Bold == newStyle.Bold
                  && x.Italics == newStyle.Italics
                  && x.Color == newStyle.Color
                  && x.BackColor == newStyle.BackColor).FirstOrDefault();

            if (existingStyle == null)
            {
                existingStyle = newStyle;
                styles.Add(existingStyle);
                existingStyle.Name = "s" + styles.Count;
            }
            return existingStyle;
        }
    }
}
