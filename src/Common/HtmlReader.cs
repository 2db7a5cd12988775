/*
 * Turns an HTML fragment into a Xamarin.Forms view. StartReading cleans and decodes the string,
 * parses it, and walks the tree with GetPlainTextWithImages, which places every word as its own
 * Label and every image as a CachedImage inside wrapping FlexLayout rows. The open row lives in
 * the flexLayout field. Bold text, br, non-empty div or p, and images after text commit that row
 * to detailsStack and open a new one, and StartReading commits the last row. CreateImage builds
 * each image and hands it over through the createdImage field, which the walker places and clears.
 */
using DorraLio.Common;
using FFImageLoading.Forms;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Color = Xamarin.Forms.Color;

namespace DorraLio.Common
{
    public class HtmlReader
    {
        /// <summary>
        /// Set by CreateImage only when the img has a usable src; GetPlainTextWithImages places it
        /// in the current row and resets it to null after every img.
        /// </summary>
        CachedImage createdImage;
        /// <summary>
        /// Created once per instance and never cleared, so a second StartReading call on the same
        /// instance appends its rows after the first document's rows.
        /// </summary>
        private StackLayout detailsStack = new StackLayout { Spacing = 0 };
        HtmlNode lastNode;
        Label formattedLabel = new Label();
        FormattedString formattedString = new FormattedString();
        /// <summary>
        /// The row that words and images are currently appended to; replaced by a fresh layout at
        /// each block boundary.
        /// </summary>
        Xamarin.Forms.FlexLayout flexLayout;
        private static bool LineBreak = false;

        /// <summary>
        /// Rows reach detailsStack only when a newer row replaces them, so the row still open after
        /// the walk is added here. If any step throws, the error is logged and the stack built so
        /// far is returned with the HTML at whatever cleaning stage it had reached.
        /// </summary>
        public async Task<(StackLayout, string)> StartReading(string htmlCode)
        {
            try
            {
                // Two specific characters are swapped for ASCII x and X before anything else, so
                // they never reach the labels.
                htmlCode = Regex.Replace(htmlCode, @"Ч", "x");
                htmlCode = Regex.Replace(htmlCode, @"×", "X");
                // Newlines go first so the iframe pattern below, whose dots do not match newlines,
                // can match an iframe paragraph that spanned several lines; text is later split on
                // spaces only.
                htmlCode = Regex.Replace(htmlCode, @"\n", "");

                string pattern = "<p><iframe.*?>.*?</iframe></p>";

                formattedLabel = new Label
                {
                    Margin = new Thickness(0, 0, 0, 0)
                };

                // Removes each paragraph that starts with an iframe, matching lazily so it stops
                // at the first closing iframe and paragraph tags; <p><iframe src=x></iframe></p>
                // disappears entirely.
                htmlCode = Regex.Replace(htmlCode, pattern, "");

                // Numeric references are decoded before named ones, and both passes run on the raw
                // string before it is parsed.
                htmlCode = DecodeHtmlEntities(htmlCode);


                htmlCode = ReplaceHtmlCharacterReferences(htmlCode);

                HtmlDocument doc = new HtmlDocument();
                doc.LoadHtml(htmlCode);
                lastNode = FindLastNode(doc.DocumentNode);
                // Every row uses these settings: items run left to right, are vertically centred
                // and wrap when the width is full, which lets per-word labels flow like a
                // paragraph.
                flexLayout = new Xamarin.Forms.FlexLayout()
                {
                    AlignItems = Xamarin.Forms.FlexAlignItems.Center,
                    Direction = Xamarin.Forms.FlexDirection.Row,
                    JustifyContent = Xamarin.Forms.FlexJustify.Start,
                    Wrap = Xamarin.Forms.FlexWrap.Wrap
                };
                await GetPlainTextWithImages(doc.DocumentNode);
                // Added only if the final row received at least one word or image.
                if (flexLayout.Children.Count > 0)
                {
                    detailsStack.Children.Add(flexLayout);
                }

                if (formattedString.Spans.Count > 0)
                {
                    formattedLabel.FormattedText = formattedString;
                    detailsStack.Children.Add(formattedLabel);
                }
                return (detailsStack, htmlCode);
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
            }
            return (detailsStack, htmlCode);
        }

        /// <summary>
        /// Descends through the last child at each level and returns the rightmost leaf; for
        /// &lt;p&gt;a&lt;b&gt;c&lt;/b&gt;&lt;/p&gt; it returns the text node c. A childless node is
        /// its own result, and null input or any exception gives null.
        /// </summary>
        private HtmlNode FindLastNode(HtmlNode node)
        {
            try
            {
                if (node == null)
                    return null;

                if (node.HasChildNodes)
                {
                    for (int i = node.ChildNodes.Count - 1; i >= 0; i--)
                    {
                        var lastNode = FindLastNode(node.ChildNodes[i]);
                        if (lastNode != null)
                            return lastNode;
                    }
                }

                return node;
            }
            catch (Exception ex)
            {

                return null;
            }
        }

        private static string DecodeHtmlEntities(string input)
        {
            try
            {
                // Matches decimal references only, such as &#169;; hexadecimal forms like &#xA9;
                // are left untouched.
                Regex regex = new Regex(@"&#[0-9]+;");
                return regex.Replace(input, match =>
                {
                    // Strips the leading &# and the trailing semicolon: &#169; has length 6, so
                    // Substring(2, 3) yields 169, which becomes ©. If any reference overflows
                    // Int32, Parse throws and the catch returns the whole input with nothing
                    // decoded.
                    return ((char)Int32.Parse(match.Value.Substring(2, match.Value.Length - 3))).ToString();
                });
            }
            catch (Exception ex)
            {

                return input;
            }
        }


        private static string ReplaceHtmlCharacterReferences(string input)
        {
            try
            {
                // Only purely alphabetic names match; names listed below are replaced and any
                // other, such as &hellip;, passes through unchanged.
                Regex regex = new Regex(@"&[a-zA-Z]+;");
                return regex.Replace(input, match =>
               {
                   string decoded = match.Value;

                   switch (decoded)
                   {
                       case "&nbsp;":
                           // A non-breaking space becomes an ordinary space so
                           // SliceWordsAndAddIntoFlex can split on it.
                           return " ";
                       case "&amp;":
                           return "&";
                       case "&quot;":
                           return "\"";
                       case "&lt;":
                           return "<";
                       case "&gt;":
                           return ">";
                       case "&reg;":
                           return "®";
                       case "&copy;":
                           return "©";
                       case "&bull;":
                           return "•";
                       case "&trade;":
                           return "™";

                       default:
                           return decoded;
                   }
               });
            }
            catch (Exception ex)
            {

                throw;
            }
        }
        /// <summary>
        /// Walks one node recursively, adding controls as a side effect and returning a plain-text
        /// rendering. Child calls go through Select into Task.WhenAll, but none of the awaited
        /// helpers ever suspends, so each child finishes before the next starts and controls keep
        /// document order. fromAnchorTag is true only for direct children of an a element.
        /// </summary>
        private async Task<string> GetPlainTextWithImages(HtmlNode node, bool fromAnchorTag = false)
        {
            try
            {
                Xamarin.Forms.Color defaultTextColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["az_black_text_color"];
                if (node == null)
                    return "";

                if (node.NodeType == HtmlNodeType.Text)
                {

                    // Only the direct parent's style is inspected, and any value containing color:
                    // selects the one fixed highlight colour whatever colour it names;
                    // style="COLOR: red" qualifies after lowercasing.
                    Xamarin.Forms.Color colorCode = (node.ParentNode.GetAttributeValue("style", "").ToLower().Contains("color:")) ? Xamarin.Forms.Color.FromHex("#6f7f00") : defaultTextColor;


                    // Bold is detected from the direct parent only, so text in
                    // <b><span>x</span></b> is handled as ordinary text.
                    if ((node.ParentNode.Name == "strong" || node.ParentNode.Name == "b"))
                    {
                        if (node.InnerText.Trim().Length > 0)
                        {
                            // Bold text always starts a new row: the current row is committed if
                            // it holds anything, and the bold words fill a fresh row that also
                            // gets a top margin.
                            if (flexLayout.Children.Count > 0)
                            {
                                detailsStack.Children.Add(flexLayout);
                            }
                            flexLayout = new Xamarin.Forms.FlexLayout()
                            {
                                AlignItems = Xamarin.Forms.FlexAlignItems.Center,
                                Direction = Xamarin.Forms.FlexDirection.Row,
                                JustifyContent = Xamarin.Forms.FlexJustify.Start,
                                Wrap = Xamarin.Forms.FlexWrap.Wrap
                            };
                            await SliceWordsAndAddIntoFlex(node.InnerText, flexLayout, (colorCode), true);
                        }

                    }
                    else if (node.ParentNode.Name == "a")
                    {
                        if (node.InnerText.Trim().Length > 0)
                        {
                            // A missing href falls back to the site root.
                            string href = node.ParentNode.GetAttributeValue("href", "https://www.showroom.example/");
                            // Separates absolute http or https links from relative ones, ignoring
                            // case.
                            System.Text.RegularExpressions.Regex re = new Regex(@"^(https?://)", RegexOptions.IgnoreCase);
                            Xamarin.Forms.TapGestureRecognizer tgr = new Xamarin.Forms.TapGestureRecognizer();
                            // One recognizer is shared by every word label of this text. A
                            // relative href such as /shop is appended to the site root; if opening
                            // throws, the site root itself is opened.
                            tgr.Tapped += async (s, e) =>
                            {
                                try
                                {
                                    if (re.IsMatch(href))
                                    {
                                        await Launcher.OpenAsync(href);
                                    }
                                    else
                                    {
                                        await Launcher.OpenAsync("https://www.showroom.example" + href);
                                    }
                                }
                                catch
                                {
                                    await Launcher.OpenAsync("https://www.showroom.example/");
                                }
                            };
                            // Link words join the current row in blue without breaking it.
                            await SliceWordsAndAddIntoFlex(node.InnerText, flexLayout, (Xamarin.Forms.Color.Blue), false, tgr);
                        }
                    }
                    else
                    {
                        if (node.InnerText.Trim().Length > 0)
                        {


                            await SliceWordsAndAddIntoFlex(node.InnerText, flexLayout, (colorCode), false);

                        }
                    }
                    // Runs of whitespace collapse to single spaces; every branch below returns
                    // this same string.
                    string plainTextWithImages = System.Text.RegularExpressions.Regex.Replace(node.InnerText, @"\s+", " ").Trim();
                    if (fromAnchorTag)
                    {
                        return plainTextWithImages;
                    }
                    else if (node.ParentNode.Name == "span")
                    {
                        return plainTextWithImages;
                    }
                    else
                    {
                        return plainTextWithImages;
                    }
                }
                else if (node.NodeType == HtmlNodeType.Element)
                {
                    // A line break commits the current row if non-empty and opens a new one; its
                    // children are not visited.
                    if (node.Name == "br")
                    {
                        if (flexLayout.Children.Count > 0)
                        {
                            detailsStack.Children.Add(flexLayout);
                        }
                        flexLayout = new Xamarin.Forms.FlexLayout()
                        {
                            AlignItems = Xamarin.Forms.FlexAlignItems.Center,
                            Direction = Xamarin.Forms.FlexDirection.Row,
                            JustifyContent = Xamarin.Forms.FlexJustify.Start,
                            Wrap = Xamarin.Forms.FlexWrap.Wrap
                        };
                        return "\n";
                    }
                    else if (node.Name == "div" || node.Name == "p")
                    {
                        // A block opens a new row only when it has text and its inner HTML is not
                        // a lone space, so an empty paragraph adds no break; its children are
                        // visited either way.
                        if (node.InnerText.Length > 0 && node.InnerHtml != " ")
                        {
                            if (flexLayout.Children.Count > 0)
                            {
                                detailsStack.Children.Add(flexLayout);
                            }
                            flexLayout = new Xamarin.Forms.FlexLayout()
                            {
                                AlignItems = Xamarin.Forms.FlexAlignItems.Center,
                                Direction = Xamarin.Forms.FlexDirection.Row,
                                JustifyContent = Xamarin.Forms.FlexJustify.Start,
                                Wrap = Xamarin.Forms.FlexWrap.Wrap
                            };
                        }

                        var childContents = node.ChildNodes.Select(n => GetPlainTextWithImages(n));
                        // The newline prefix marks the block boundary in the returned plain text.
                        string content = string.Join("", await Task.WhenAll(childContents));
                        return "\n" + content;
                    }
                    else if (node.Name == "a")
                    {
                        var childContents = node.ChildNodes.Select(n => GetPlainTextWithImages(n, true));
                        // The verbatim string @"\b" is the two characters backslash and b, not a
                        // backspace, and separates the texts of the link's children.
                        string content = string.Join(@"\b", await Task.WhenAll(childContents));
                        return " " + content + " ";
                    }
                    else if (node.Name == "img")
                    {
                        // A row holding any label is committed before the image, so an image never
                        // shares a row with earlier text; a row holding only images is kept, so
                        // consecutive images sit side by side.
                        if (flexLayout.Children.OfType<Label>().Any())
                        {
                            detailsStack.Children.Add(flexLayout);
                        }

                        await CreateImage(node);
                        // CreateImage leaves flexLayout alone, so this repeats the check above: a
                        // fresh row opens only when the old one was just committed.
                        if (flexLayout.Children.OfType<Label>().Any())
                        {
                            flexLayout = new Xamarin.Forms.FlexLayout()
                            {
                                AlignItems = Xamarin.Forms.FlexAlignItems.Center,
                                Direction = Xamarin.Forms.FlexDirection.Row,
                                JustifyContent = Xamarin.Forms.FlexJustify.Start,
                                Wrap = Xamarin.Forms.FlexWrap.Wrap
                            };
                        }
                        else
                        {
                            Console.WriteLine("The FlexLayout does not contain any Label elements.");
                        }



                        // Placed only when CreateImage found a non-blank src; clearing afterwards
                        // keeps a src-less img from re-adding the previous image.
                        if (createdImage != null)
                        {
                            flexLayout.Children.Add(createdImage);
                        }
                        createdImage = null;

                        HtmlAttribute srcAttribute = node.Attributes["src"];
                        // The image is marked by its raw src, e.g. img src="/a.png", or by an
                        // empty string when src is absent.
                        return srcAttribute != null ? $"img src=\"{srcAttribute.Value}\"" : "";
                    }
                }
                // Default case: return the plain text contents of the node
                return string.Join("", await Task.WhenAll(node.ChildNodes.Select(n => GetPlainTextWithImages(n))));
            }
            catch (Exception ex)
            {
                // Logged here and rethrown, so StartReading's handler logs the same failure again
                // before returning the partial stack.
                ExceptionHandling.writeExceptionData(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Splits on the space character only, dropping empty entries, and adds one Label per word
        /// so the wrapping row can break between any two words; " Hello  world" gives labels "Hello
        /// " and "world ". Tabs and other whitespace do not split. The method has no await and
        /// completes synchronously.
        /// </summary>
        public static async Task SliceWordsAndAddIntoFlex(string input, Xamarin.Forms.FlexLayout flexLayout, Xamarin.Forms.Color colorCode, bool isBold, TapGestureRecognizer gesture = null)
        {
            if (string.IsNullOrEmpty(input))
            {
                return;
            }

            string[] words = input.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> wordList = new List<string>(words);
            for (int j = 0; j < words.Length; j++)
            {

                var label = new Xamarin.Forms.Label()
                {
                    Text = (words[j] == "*N") ? words[j].Trim() : words[j].Trim()+" ",
                    FontFamily = "Arial",
                    FontSize = 17.5,
                    LineHeight = 1.2,
                    TextColor = colorCode,
                   VerticalOptions = LayoutOptions.Center
                };
                if (gesture != null)
                {
                    label.GestureRecognizers.Add(gesture);
                }
                if (isBold == true)
                {
                    label.FontAttributes = FontAttributes.Bold;
                    // For bold text the whole row, not the label, gets a 20-unit top margin, set
                    // again for each word.
                    flexLayout.Margin = new Thickness(0, 20, 0, 0);
                }
                flexLayout.Children.Add(label);
            }
        }

        /// <summary>
        /// Builds a CachedImage from an img node and stores it in createdImage for the walker to
        /// place; it adds the image nowhere itself.
        /// </summary>
        private async Task CreateImage(HtmlNode node)
        {
            try
            {
                CachedImage image = new CachedImage
                {
                    Margin = new Thickness(0, 15, 10, 15),
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Start
                };

                string src = node.Attributes.FirstOrDefault(x => x.Name.Equals("src", StringComparison.OrdinalIgnoreCase))?.Value;

                if (!String.IsNullOrWhiteSpace(src))
                {
                    // Sources containing USA, Made or madein replace the default image with one
                    // using a slightly negative left margin, left alignment and AspectFit; USA
                    // images also get a smaller bottom margin.
                    if (src.Contains("USA"))
                    {
                        image = new CachedImage
                        {
                            Margin = new Thickness(-3, 15, 0, 5),
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.Start,
                            Aspect = Aspect.AspectFit,
                        };
                    }
                    else if (src.Contains("Made") || src.Contains("madein"))
                    {
                        image = new CachedImage
                        {
                            Margin = new Thickness(-3, 15, 0, 15),
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.Start,
                            Aspect = Aspect.AspectFit,
                        };
                    }
                }
                if (node.Attributes.Any(x => x.Name.Equals("height", StringComparison.OrdinalIgnoreCase)))
                {
                    // The value is read after removing px, so 120px gives 120; an unparsable value
                    // leaves 0, and HeightRequest stays unset. FirstOrDefault cannot return null
                    // here because Any has just found the attribute.
                    double.TryParse(node.Attributes.FirstOrDefault(x => x.Name.Equals("height", StringComparison.OrdinalIgnoreCase)).Value.Replace("px", string.Empty), out double heightValue);

                    if (heightValue != 0)
                    {
                        image.HeightRequest = heightValue;
                    }
                    // USA images are forced to a height of 50, but only when the img has a height
                    // attribute at all.
                    if (!String.IsNullOrWhiteSpace(src) && src.Contains("USA"))
                    {
                        image.HeightRequest = 50;
                    }
                }
                if (node.Attributes.Any(x => x.Name.Equals("width", StringComparison.OrdinalIgnoreCase)))
                {
                    double.TryParse(node.Attributes.FirstOrDefault(x => x.Name.Equals("width", StringComparison.OrdinalIgnoreCase)).Value.Replace("px", string.Empty), out var widthValue);

                    if (widthValue != 0)
                    {
                        image.WidthRequest = widthValue;
                    }
                }
                if (node.Attributes.Any(x => x.Name.Equals("src", StringComparison.OrdinalIgnoreCase)))
                {
                    src = node.Attributes.FirstOrDefault(x => x.Name.Equals("src", StringComparison.OrdinalIgnoreCase)).Value;

                    if (!(String.IsNullOrWhiteSpace(src)))
                    {
                        // A src containing http is kept apart from leading slashes; otherwise
                        // leading slashes are stripped and App.site_url is prefixed, so /img/a.png
                        // becomes site_url followed by img/a.png. A malformed result makes the Uri
                        // constructor throw, which is logged and rethrown.
                        src = (src.Contains("http")) ? src.TrimStart('/') : App.site_url + src.TrimStart('/');
                        image.Source = ImageSource.FromUri(new Uri(src));
                        createdImage = image;
                    }
                }

                // An image inside a link gets the same tap behaviour as link text; when no image
                // was created the recognizer is built but attached to nothing.
                if (node.ParentNode.Name == "a")
                {
                    var href = node.ParentNode.GetAttributeValue("href", "https://www.showroom.example/");
                    System.Text.RegularExpressions.Regex re = new Regex(@"^(https?://)", RegexOptions.IgnoreCase);
                    TapGestureRecognizer tgr = new TapGestureRecognizer();
                    tgr.Tapped += async (s, e) =>
                    {
                        try
                        {
                            if (re.IsMatch(href))
                            {
                                await Launcher.OpenAsync(href);
                            }
                            else
                            {
                                await Launcher.OpenAsync("https://www.showroom.example" + href);
                            }
                        }
                        catch
                        {
                            await Launcher.OpenAsync("https://www.showroom.example/");
                        }
                    };
                    createdImage?.GestureRecognizers.Add(tgr);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.writeExceptionData(ex.ToString());
                throw;
            }
        }
    }
}
