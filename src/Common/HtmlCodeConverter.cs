/*
 * Renders parsed HTML back into an indented markup string. ConvertHtmlToString parses the input
 * with HtmlAgilityPack and passes the document root to ConvertNodeToString. That method
 * recursively writes each element's opening tag with its attributes and each text node's content,
 * then visits children two spaces deeper.
 */
using HtmlAgilityPack;
using System.Text;

namespace DorraLio.Common
{
    public class HtmlCodeConverter
    {
        public static string ConvertHtmlToString(string html)
        {
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(html);

            StringBuilder formattedString = new StringBuilder();
            ConvertNodeToString(doc.DocumentNode, formattedString, 0);

            return formattedString.ToString();
        }

        /// <summary>
        /// Indentation comes before every node, but only closing tags start a new line: for
        /// &lt;b&gt;hi&lt;/b&gt; the output is two spaces, &lt;b&gt;, four spaces, hi, a newline,
        /// two spaces and &lt;/b&gt;. Comments and the document root write only their indentation.
        /// </summary>
        private static void ConvertNodeToString(HtmlNode node, StringBuilder formattedString, int indentation)
        {
            formattedString.Append(new string(' ', indentation));

            switch (node.NodeType)
            {
                case HtmlNodeType.Element:
                    formattedString.Append("<" + node.Name);
                    foreach (HtmlAttribute attr in node.Attributes)
                    {
                        formattedString.Append(" " + attr.Name + "='" + attr.Value + "'");
                    }
                    // Childless elements are self-closed and get no separate closing tag below.
                    formattedString.Append(node.HasChildNodes ? ">" : " />");
                    break;

                case HtmlNodeType.Text:
                    formattedString.Append(node.InnerHtml);
                    break;
            }

            foreach (HtmlNode childNode in node.ChildNodes)
            {
                ConvertNodeToString(childNode, formattedString, indentation + 2);
            }

            if (node.NodeType == HtmlNodeType.Element && node.HasChildNodes)
            {
                formattedString.AppendLine();
                formattedString.Append(new string(' ', indentation));
                formattedString.Append("</" + node.Name + ">");
            }
        }
    }
}
