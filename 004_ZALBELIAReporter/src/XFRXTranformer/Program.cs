/*
 * Command-line entry that converts a source file to HTML. An output type of HTML_NOSTYLES writes
 * only the tables; any other value writes a full page with styles.
 */
using System;
using ZALBELIA.Reporter;

namespace XFRXTranformer
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Out.WriteLine("XFRXTransform expects 3 parameters: source_file target_file output_type");
                return;
            }
            else
                if (args[2] == "HTML_NOSTYLES")
                    Transformer.TransformToPlainHTML(args[0], args[1], false);
                else
                    Transformer.TransformToPlainHTML(args[0], args[1], true);
            
        }
    }
}
