using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;

namespace ZALBELIA.Reporter
{
    /// <summary>
    /// Supporting class for report data reader, processes element from report and call
    /// appropriate DocumentWriter functions.
    /// </summary>
    class XMLElementProcessor
    {
        enum StampTypes { undef, header, footer }

        StampTypes stampType;
        DocumentWriter writer;


        public XMLElementProcessor(DocumentWriter writer)
        {
            this.writer = writer;
        }

        public void Page(XElement report)
        {
            //clear styles
            writer.Styles = new List<Style>();
            foreach (XElement type in report.Elements("style-catalog").Single().Elements("data-type")){
                Style s = new Style();
                s.fontSize = (Double.Parse(type.Element("font").Attribute("size").Value,CultureInfo.InvariantCulture) / 3.937).ToString("0.0",CultureInfo.InvariantCulture);//in pixels
                s.fontFamily = type.Element("font").Attribute("name").Value;
                s.Bold = type.Element("font").Attribute("style").Value.Contains("Bold");
                s.Italics = type.Element("font").Attribute("style").Value.Contains("Italic");
                s.Color = ReportObject.GetColorAsCSS(type,"color","black");
                s.BackColor = ReportObject.GetColorAsCSS(type,"background","");
                s.Align = type.Element("justify").Attribute("horizontal").Value;
                s.Name = type.Attribute("name").Value;
                writer.Styles.Add(s);
            }

            XElement page = report.Element("page");
            writer.NewPage(Double.Parse(page.Attribute("width").Value),Double.Parse(page.Attribute("height").Value));
            stampType = StampTypes.undef;
            processor(report);
            writer.EndPage();
        }

        private void processor(XElement child)
        {
             switch(child.Name.LocalName)
             {
                case "header":
                    stampType = StampTypes.header; break;
                case "footer":
                    stampType = StampTypes.footer; break;
                case "body":
                    stampType = StampTypes.undef; break;
                case "object":
                    switch(child.Attribute("name").Value)
                    {
                        case "TextBox": writer.TextField(TextField(child)); break;
                        case "RectangleShape": writer.Rectangle(Rectangle(child)); break;
                        case "LineShape": writer.Line(Line(child)); break;
                    }
                    break;
            }
        }

        #region create report objects
        private TextField TextField(XElement element)
        {
            var tf = new TextField
            {
                Text = element.Attribute("data").Value
            };

            SetCoordinates(element, tf);

            return tf;
        }

        private Line Line(XElement element)
        {
            var line = new Line();
 
            SetCoordinates(element, line);

            line.type = "T";
            return line;
        }

        private Rectangle Rectangle(XElement element)
        {
            var r = new Rectangle();
            SetCoordinates(element, r);
            return r;
        }

        private void SetCoordinates(XElement object_element, ReportObject obj)
        {
            obj.SetCoordinates(object_element);
        }

        
        #endregion
    }
}
