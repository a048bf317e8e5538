/*
 * Holds the page objects read from report XML, with position, size, color and border settings on a
 * shared base class and text, line and rectangle kinds built on it, plus a text style type. It
 * reads these values from element attributes and turns border and color settings into CSS strings.
 */
using System;
using System.Xml.Linq;
using System.Globalization;

namespace ZALBELIA.Reporter
{
    public class ReportObject
    {
        public double Left;
        public double Top;
        public double Width;
        public double Height;

        /// <summary>
        /// A value of -1 means not set; the color properties fall back to a default when they find
        /// it.
        /// </summary>
        public int ForeColor = -1;
        public int BackColor = -1;
        public int BorderColor = -1;
        public int BorderWidth = -1;
        public int BorderStyle = 8;
        public int FillStyle = 0;
        public int BackStyle = 0;

        public Style Style;
        public string LinkRef;
        public string LinkName;

        /// <summary>
        /// The four coordinates are required and parsed with the invariant culture, so "12.5"
        /// parses the same in any locale; a missing one throws. Integer attributes fall back to
        /// their default when missing or not an integer.
        /// </summary>
        public void SetCoordinates(XElement el)
        {
            Left = GetAttributeValue(el, "left");
            Top = GetAttributeValue(el, "top");
            Width = GetAttributeValue(el, "width");
            Height = GetAttributeValue(el, "height");

            ForeColor = GetAttributeValue(el, "forecolor",-1);
            BackColor = GetAttributeValue(el, "backcolor",-1);
            BorderColor = GetAttributeValue(el, "bordercolor",-1);
            BorderWidth = GetAttributeValue(el, "borderwidth",-1);
            BorderStyle = GetAttributeValue(el, "borderstyle",8); //8 line
            FillStyle = GetAttributeValue(el, "fillstyle",0);
            BackStyle = GetAttributeValue(el, "backstyle",0);

            this.LinkName = GetAttributeValueAsString(el,"linkname");
            this.LinkRef = GetAttributeValueAsString(el,"linkref");
        }

        public static double GetAttributeValue(XElement el, string attributeName)
        {
            return Convert.ToDouble(el.Attribute(attributeName).Value,CultureInfo.InvariantCulture);
        }

        public static string GetAttributeValueAsString(XElement el, string attributeName)
        {
            var attribute = el.Attribute(attributeName);
            if (attribute == null) return null;

            return attribute.Value;
        }

        
        public static int GetAttributeValue(XElement el, string attributeName, int defaultValue)
        {
            var attribute = el.Attribute(attributeName);
            if (attribute != null)
            {
                int i;
                if(Int32.TryParse(attribute.Value,out i))
                {
                    return i;
                }
                else
                {
                    return defaultValue;
                }
            }
            else
                return defaultValue;
                
        }



        /// <summary>
        /// E.g. BorderStyle 1, BorderWidth 2 and BorderColor -1 give "dashed 2px black"; any style
        /// other than 1 gives solid.
        /// </summary>
        public string BorderCSS { get { return BorderStyleCSS + " " + BorderWidth.ToString() + "px " + BorderColorCSS; } }
        public string BorderColorCSS { get { return BorderColor == -1 ? "black" : ColorToHexCSS(BorderColor); } }
        public string BorderStyleCSS { get { return BorderStyle == 1 ? "dashed" : "solid";} }

        /// <summary>
        /// The lowest byte of the integer becomes the red pair and the third-lowest byte becomes
        /// the blue pair; e.g. 255 gives "000000FF", trimmed to "0000FF", and the result is
        /// "#FF0000".
        /// </summary>
        private static string ColorToHexCSS(int color)
        {
            string hexColor = color.ToString("X8").Substring(2);
            return "#" + hexColor.Substring(4, 2) + hexColor.Substring(2, 2) + hexColor.Substring(0, 2);
        }

        /// <summary>
        /// Returns the default when the attribute is missing, is not an integer, or is -1.
        /// </summary>
        internal static string GetColorAsCSS(XElement el, string attributeName, string defaultValue)
        {
            int color = GetAttributeValue(el, attributeName,-1);
            if(color == -1)
                return defaultValue;
            return ColorToHexCSS(color);
        }
    }

    public class Rectangle : ReportObject
    {
    }

    public class Line : ReportObject
    {
        public string type;
    }

    public class TextField : ReportObject
    {
        public string Text;
    }

    public class Style
    {
        public string Name, Align,fontSize,fontFamily,Color, BackColor;
        public bool Bold,Italics;
    }
}
