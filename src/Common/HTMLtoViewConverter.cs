/*
 * Turns an HTML string bound to a view into a vertical StackLayout of Xamarin.Forms views. Text
 * nodes become Labels, anchors become Labels with tappable blue spans that open a URL resolved
 * against App.site_url, img elements become CachedImage views, and paired p or br elements become
 * 15-unit transparent BoxView spacers. Convert parses the markup with HtmlAgilityPack and walks
 * every descendant in document order. Two local flags, isAnchorText and newlineBreak, decide
 * across nodes whether a text node is appended to the previous Label or starts a new one.
 * Afterwards it strips tag-like text from longer labels, and it hands the stack to HandleLinkBreak
 * when one label holds a certain location phrase, so three adjacent labels are merged into one
 * formatted label.
 */
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Essentials;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Web;
using FFImageLoading.Forms;
using DorraLio;

namespace DorraLio.Common
{
    /// <summary>
    /// One-way binding converter: only Convert produces a value, and ConvertBack returns null.
    /// </summary>
    public class HTMLtoViewConverter : IValueConverter
    {
        /// <summary>
        /// Holds the trailing-text pieces already rendered for paragraphs with several "click here"
        /// links, so a later anchor that maps to an identical piece adds nothing. Convert recreates
        /// it on every call, so it is instance state shared by any conversions that run at the same
        /// time on one converter.
        /// </summary>
        private List<string> addedViews;

        /// <summary>
        /// Returns the built StackLayout, or the stack as reshaped by HandleLinkBreak, or null when
        /// anything outside the inner try throws. A null or blank value yields an empty stack.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                addedViews = new List<string>();
                // Spacing is zero, so every vertical gap comes from label margins, image margins
                // or the BoxView spacers added for repeated p and br elements.
                var returnStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.Start,
                    Spacing = 0
                };
                // Parse or walk failures are logged here, and the partly built stack still goes
                // through the label clean-up below and is returned.
                try
                {
                    var document = new HtmlAgilityPack.HtmlDocument();
                    // System.Convert.ToString turns null into an empty string, so null input skips
                    // parsing and leaves the stack empty.
                    if (!string.IsNullOrWhiteSpace(System.Convert.ToString(value)))
                    {
                        // Removing newlines makes sibling tags that were on separate lines
                        // adjacent, so the PreviousSibling test for p and br sees the real
                        // previous element and not a newline text node. The multiplication sign
                        // and its entity both become the letter x before parsing.
                        document.LoadHtml(System.Convert.ToString(value).Replace("\n", string.Empty).Replace("×", "x").Replace("&times;", "x"));
                        // Set by span or em when no p or br has been seen since the last text;
                        // while it stays true, each later text node is glued onto the last Label
                        // instead of starting a new one.
                        bool isAnchorText = false;
                        // Counts p and br elements seen since the last text or image node; text,
                        // img and any element without its own case set it back to zero.
                        var newlineBreak = 0;
                        // Descendants yields nodes depth first in document order, so an element is
                        // visited before its text children. For <p><span>a</span></p> the order is
                        // p, span, then the #text "a". Text inside an anchor is visited here as
                        // well as the anchor itself.
                        document.DocumentNode.Descendants().ForEach(node =>
                        {
                            var nodeName = node.Name.ToLower();
                            switch (nodeName)
                            {
                                case "#text":
                                    // Ordinary text takes this branch. Its parent is not an anchor
                                    // (tested through the parent's end node name), neither the
                                    // text nor its parent mentions "click", the text itself does
                                    // not mention "here", and it is not the exterior-applications
                                    // sentence. Link wording and anchor text go to the stricter
                                    // else branch.
                                    if (node.ParentNode.EndNode.Name != "a" && !node.ParentNode.InnerText.ToLower().Contains("click") && !node.InnerText.ToLower().Contains("click") && !node.InnerText.ToLower().Contains("here") && !node.InnerText.Trim().Contains("for more information on Exterior Applications"))
                                    {
                                        // Glues the text onto the previous Label when a span or em
                                        // opened inline text with no break since. A leading comma
                                        // drops the joining space: "Tiles" plus ", grout" gives
                                        // "Tiles, grout", while "Tiles" plus "grout" gives "Tiles
                                        // grout". isAnchorText is not cleared by text nodes, so
                                        // several text nodes in a row keep appending.
                                        if (isAnchorText && newlineBreak == 0 && returnStack.Children.LastOrDefault() is Label)
                                        {
                                            var lastLabel = returnStack.Children.LastOrDefault() as Label;
                                            lastLabel.Text = $"{lastLabel.Text}{(System.Web.HttpUtility.HtmlDecode(node.InnerText).StartsWith(",") ? string.Empty: " ")}{System.Web.HttpUtility.HtmlDecode(node.InnerText)}";
                                        }
                                        else
                                        {
                                            // The label keeps whatever margin convertNodeToLabel
                                            // gave it, such as 16 on top for heading or bold
                                            // parents. The margin is zeroed when the label is the
                                            // first child or follows a spacer or image.
                                            var nodelabel = convertNodeToLabel(node);
                                            if ((((returnStack.Children != null && returnStack.Children.Count == 0)) || ((returnStack.Children.LastOrDefault() is BoxView) || (returnStack.Children.LastOrDefault() is Image))))
                                            {
                                                nodelabel.Margin = new Thickness(0, 0, 0, 0);
                                            }
                                            // Whitespace-only text nodes, such as spaces between
                                            // tags, produce no view.
                                            if (!string.IsNullOrWhiteSpace(nodelabel.Text))
                                            {
                                                returnStack.Children.Add(nodelabel);
                                            }
                                        }
                                        // Text ends a run of breaks, so the next p or br starts
                                        // counting from zero and a following span or em can mark
                                        // inline text again.
                                        newlineBreak = 0;
                                    }
                                    else
                                    {
                                        // Link-related text is merged the same way as ordinary
                                        // text when inline text is in progress.
                                        if (isAnchorText && newlineBreak == 0 && returnStack.Children.LastOrDefault() is Label)
                                        {
                                            var lastLabel = returnStack.Children.LastOrDefault() as Label;
                                            lastLabel.Text = $"{lastLabel.Text}{(System.Web.HttpUtility.HtmlDecode(node.InnerText).StartsWith(",") ? string.Empty : " ")}{System.Web.HttpUtility.HtmlDecode(node.InnerText)}";
                                        }
                                        else
                                        {
                                            var nodelabel = convertNodeToLabel(node);
                                            if ((((returnStack.Children != null && returnStack.Children.Count == 0)) || ((returnStack.Children.LastOrDefault() is BoxView) || (returnStack.Children.LastOrDefault() is Image))))
                                            {
                                                nodelabel.Margin = new Thickness(0, 0, 0, 0);
                                            }
                                            if (!string.IsNullOrWhiteSpace(nodelabel.Text))
                                            {
                                                // Link-related text becomes its own label only once
                                                // the stack already has more than two children, and
                                                // only if the last child is not a Label with the
                                                // same trimmed text. With zero to two children such
                                                // text is dropped. A repeated string, such as anchor
                                                // text already shown by the anchor case, is not
                                                // shown twice.
                                                var stackLabelsCount= returnStack.Children.Count();
                                                if (stackLabelsCount > 2)
                                                {
                                                    var myLabel = returnStack.Children[stackLabelsCount - 1] as Label;
                                                    if (myLabel == null || myLabel.Text?.Trim() != nodelabel.Text.Trim())
                                                    {
                                                        returnStack.Children.Add(nodelabel);
                                                    }
                                                }
                                            }

                                        }
                                        // Resets the break counter for the same reason as the
                                        // ordinary-text branch.
                                        newlineBreak = 0;
                                    }
                                    break;
                                // Anchors not directly inside a p build formatted labels here.
                                // Anchors directly inside a p are handed to AddAnchorToStack at
                                // the end of this case.
                                case "a":
                                    if (node.ParentNode.Name != "p")
                                    {
                                        // In the "(Click here to view)" layout, the first span is
                                        // the parent's first child text and the blue span is the
                                        // parent's last child text. Each further line of the
                                        // grandparent, split on <br>, then becomes a plain label.
                                        if (node.ParentNode.InnerText.Contains("(Click here to view)"))
                                        {
                                            var lastchild = node.ParentNode.LastChild;

                                            var linkNode = convertNodeToLabel(node);
                                            var formattedString = new FormattedString();

                                            var tapGestureRecognizer = new TapGestureRecognizer();
                                            tapGestureRecognizer.Tapped += async (s, e) =>
                                            {
                                                await Launcher.OpenAsync(new Uri(new Uri(App.site_url), node.GetAttributeValue("href", string.Empty)));
                                            };

                                            var NodeSpan = new Span();
                                            var LinkSpan = new Span();

                                            NodeSpan.Text = node.ParentNode.FirstChild.InnerText;

                                            LinkSpan.TextColor = Color.Blue;
                                            LinkSpan.Text = lastchild.InnerText;

                                            LinkSpan.GestureRecognizers.Add(tapGestureRecognizer);

                                            formattedString.Spans.Add(NodeSpan);
                                            formattedString.Spans.Add(LinkSpan);

                                            linkNode.FormattedText = formattedString;
                                            // The small negative top margin pulls the link label
                                            // up against the preceding view.
                                            linkNode.Margin = new Thickness(0, -3, 0, 0);

                                            returnStack.Children.Add(linkNode);

                                            // The "Additional Stocked Items:" heading and its
                                            // break are removed case-sensitively before splitting,
                                            // the first piece is skipped, and pieces that close an
                                            // anchor are ignored. For "<p>X<br>Item A<br>Item
                                            // B</p>" the pieces kept are "Item A" and "Item
                                            // B</p>", and the closing tag is removed below.
                                            string[] inners = node.ParentNode.ParentNode.OuterHtml.Replace("Additional Stocked Items:<br>", "").Split(new string[] { "<br>" },StringSplitOptions.RemoveEmptyEntries).Skip(1).ToArray();

                                            inners.ForEach(x =>
                                            {
                                                if(!x.Contains("</a>")){

                                                    var convertNode = convertTextToLabel(x.Replace("</p>",""));
                                                    returnStack.Children.Add(convertNode);

                                                }
                                                    
                                            });

                                            // break leaves the switch, so none of the other anchor
                                            // branches run for this node.
                                            break;
                                        }

                                       else if (node.ParentNode.InnerText.ToLower().Contains("click"))
                                        {
                                            // Splits the lowercased parent text on "click here" to
                                            // get the wording after each link. For "click here for
                                            // a. click here for b." the pieces are " for a. " and
                                            // " for b.", because the empty leading piece is
                                            // removed.
                                            var clickHereParts = node.ParentNode.InnerText.ToLower().Replace("additional stocked items:", "").Split(new string[] {"click here" },StringSplitOptions.RemoveEmptyEntries);
                                            // This anchor's position among the parent's direct
                                            // anchor children picks its piece. The second anchor
                                            // gets index 1, which is " for b." in the example
                                            // above.
                                            var linkIndex = node.ParentNode.Elements("a").ToList().IndexOf(node);

                                            // A single piece means one "click here" phrase, so the
                                            // label is rebuilt from the text around the word
                                            // "here".
                                            if (clickHereParts.Length == 1)
                                            {
                                                if (node.ParentNode.InnerText.ToLower().Contains("here"))
                                                {

                                                    var linkNode = convertNodeToLabel(node);

                                                    var NodeSpan = new Span();
                                                    var LinkSpan = new Span();
                                                    var TrailingSpan = new Span();

                                                    var tapGestureRecognizer = new TapGestureRecognizer();
                                                    var formattedString = new FormattedString();


                                                   // Split with StringSplitOptions.None keeps empty
                                                   // pieces, so txt[0] is the text before the first
                                                   // "here" and txt[1] the text between the first and
                                                   // any second "here". For "Click here to view" the
                                                   // spans are "click ", a blue "here" and " to view",
                                                   // lowercased because the source text was lowercased.
                                                   string[] txt = node.ParentNode.InnerText.ToLower().Replace("additional stocked items:", "").Split(new string[] { "here" }, StringSplitOptions.None);


                                                    NodeSpan.Text = txt[0];

                                                    LinkSpan.Text = "here";
                                                    LinkSpan.TextColor = Color.Blue;

                                                    TrailingSpan.Text = txt[1];

                                                    tapGestureRecognizer.Tapped += async (s, e) =>
                                                    {
                                                        await Launcher.OpenAsync(new Uri(new Uri(App.site_url), node.GetAttributeValue("href", string.Empty)));
                                                    };

                                                    LinkSpan.GestureRecognizers.Add(tapGestureRecognizer);

                                                    formattedString.Spans.Add(NodeSpan);
                                                    formattedString.Spans.Add(LinkSpan);
                                                    formattedString.Spans.Add(TrailingSpan);

                                                    linkNode.FormattedText = formattedString;

                                                    returnStack.Children.Add(linkNode);



                                                }
                                                else if (!node.ParentNode.InnerText.ToLower().Contains("here"))
                                                {
                                                    var linkNode = convertNodeToLabel(node);

                                                    var LinkSpan = new Span();

                                                    var tapGestureRecognizer = new TapGestureRecognizer();
                                                    var formattedString = new FormattedString();

                                                    LinkSpan.Text = node.ParentNode.InnerText.ToLower().Replace("additional stocked items:", "");
                                                    LinkSpan.TextColor = Color.Blue;

                                                    tapGestureRecognizer.Tapped += async (s, e) =>
                                                    {
                                                        await Launcher.OpenAsync(new Uri(new Uri(App.site_url), node.GetAttributeValue("href", string.Empty)));
                                                    };

                                                    LinkSpan.GestureRecognizers.Add(tapGestureRecognizer);

                                                    formattedString.Spans.Add(LinkSpan);

                                                    linkNode.FormattedText = formattedString;

                                                    returnStack.Children.Add(linkNode);

                                                }
                                            }
                                            else
                                            {
                                                    // With several links, each label reads "Click " plus
                                                    // a blue "here" plus this anchor's piece. A piece
                                                    // that is only "(" shows as empty.
                                                    if (node.ParentNode.InnerText.ToLower().Contains("here"))
                                                    {
                                                        var linkNode = convertNodeToLabel(node);

                                                        var NodeSpan = new Span();
                                                        var LinkSpan = new Span();
                                                        var TrailingSpan = new Span();

                                                        var tapGestureRecognizer = new TapGestureRecognizer();
                                                        var formattedString = new FormattedString();


                                                        NodeSpan.Text = "Click ";

                                                        LinkSpan.Text = "here";
                                                        LinkSpan.TextColor = Color.Blue;

                                                        TrailingSpan.Text = clickHereParts[linkIndex].Trim() != "(" ? clickHereParts[linkIndex] : "";

                                                        tapGestureRecognizer.Tapped += async (s, e) =>
                                                        {
                                                            await Launcher.OpenAsync(new Uri(new Uri(App.site_url), node.GetAttributeValue("href", string.Empty)));
                                                        };

                                                        LinkSpan.GestureRecognizers.Add(tapGestureRecognizer);

                                                        formattedString.Spans.Add(NodeSpan);
                                                        formattedString.Spans.Add(LinkSpan);
                                                        formattedString.Spans.Add(TrailingSpan);

                                                        linkNode.FormattedText = formattedString;

                                                        // A piece already in addedViews means an identical
                                                        // label was added for an earlier anchor. break then
                                                        // leaves the switch without adding a second one.
                                                        if (addedViews.Contains(clickHereParts[linkIndex]))
                                                        {
                                                            break;
                                                        }
                                                        returnStack.Children.Add(linkNode);
                                                        addedViews.Add(clickHereParts[linkIndex]);
                                                    }
                                                    else
                                                    {

                                                        // Without the word "here", the label is a single
                                                        // blue "Click here" span that opens this anchor's
                                                        // href.
                                                        var linkNode = convertNodeToLabel(node);

                                                        var LinkSpan = new Span();

                                                        var tapGestureRecognizer = new TapGestureRecognizer();
                                                        var formattedString = new FormattedString();

                                                        LinkSpan.Text = "Click here";
                                                        LinkSpan.TextColor = Color.Blue;

                                                        tapGestureRecognizer.Tapped += async (s, e) =>
                                                        {
                                                            await Launcher.OpenAsync(new Uri(new Uri(App.site_url), node.GetAttributeValue("href", string.Empty)));
                                                        };

                                                        LinkSpan.GestureRecognizers.Add(tapGestureRecognizer);

                                                        formattedString.Spans.Add(LinkSpan);

                                                        linkNode.FormattedText = formattedString;

                                                        returnStack.Children.Add(linkNode);
                                                    }
                                            }
                                        }
                                        else
                                        {
                                            // Any other anchor shows the parent's last child text
                                            // as the blue link. That text may come from a node
                                            // other than this anchor.
                                            var lastchild = node.ParentNode.LastChild;
                                            var linkNode = convertNodeToLabel(node);
                                            var formattedString = new FormattedString();

                                            var LinkSpan = new Span();

                                            var tapGestureRecognizer = new TapGestureRecognizer();
                                            tapGestureRecognizer.Tapped += async (s, e) =>
                                            {
                                                await Launcher.OpenAsync(new Uri(new Uri(App.site_url), node.GetAttributeValue("href", string.Empty)));
                                            };
                                            LinkSpan.TextColor = Color.Blue;
                                            LinkSpan.Text = lastchild.InnerText;
                                            LinkSpan.GestureRecognizers.Add(tapGestureRecognizer);
                                            formattedString.Spans.Add(LinkSpan);

                                            linkNode.FormattedText = formattedString;

                                            returnStack.Children.Add(linkNode);
                                        }

                                    
                                    }

                                    else if (node.Name == "a" && node.OuterHtml.Contains("</a>"))
                                    {
                                        // Anchors directly inside a p are re-read from their raw
                                        // markup, and only when that markup contains a closing
                                        // tag.
                                        AddAnchorToStack(node.OuterHtml, returnStack);
                                    }
                                    break;
                                case "span":
                                case "em":
                                    // span or em marks inline text only while no p or br has been
                                    // seen since the last text. In "<p>a<span>b</span></p>", p
                                    // sets the counter to 1, "a" resets it and adds a label, span
                                    // sets the flag, and "b" is appended to give "a b".
                                    isAnchorText = newlineBreak == 0;
                                    break;
                                case "p":
                                    // A spacer needs the previous sibling to have the same element
                                    // name, as in consecutive p siblings. The second of the pair
                                    // adds one 15-unit BoxView and resets the counter.
                                    newlineBreak++;
                                    if (newlineBreak >= 1)
                                    {
                                        if (node.PreviousSibling?.Name == node?.Name && !string.IsNullOrWhiteSpace(node?.Name))
                                        {
                                            newlineBreak = 0;
                                            returnStack.Children.Add(new BoxView()
                                            {
                                                VerticalOptions = LayoutOptions.Start,
                                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                                HeightRequest = 15,
                                                Margin = new Thickness(0, 0, 0, 0),
                                                BackgroundColor = Color.Transparent
                                            });
                                        }
                                    }
                                    break;
                                case "br":
                                    // Same rule for br: "<br><br>" adds one spacer, but
                                    // "<br>text<br>" does not, because the second br's previous
                                    // sibling is a text node.
                                    newlineBreak++;
                                    if (newlineBreak >= 1)
                                    {
                                        if (node.PreviousSibling?.Name == node?.Name && !string.IsNullOrWhiteSpace(node?.Name))
                                        {
                                            newlineBreak = 0;
                                            returnStack.Children.Add(new BoxView()
                                            {
                                                VerticalOptions = LayoutOptions.Start,
                                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                                HeightRequest = 15,
                                                Margin = new Thickness(0, 0, 0, 0),
                                                BackgroundColor = Color.Transparent
                                            });
                                        }
                                    }
                                    break;
                                case "img":
                                    // An image ends both inline text and any run of breaks.
                                    isAnchorText = false;
                                    newlineBreak = 0;
                                    // The default image has 16 units above and below. A src
                                    // containing "USA", "Made" or "madein" gets a tight -3 left
                                    // margin, Start alignment and AspectFit instead.
                                    var image = new CachedImage
                                    {
                                        Margin = new Thickness(0, 16, 0, 16),
                                        HorizontalOptions = LayoutOptions.StartAndExpand,
                                        VerticalOptions = LayoutOptions.Start
                                    };
                                    var imageSrc = node.Attributes.FirstOrDefault(x => x.Name.Equals("src", StringComparison.OrdinalIgnoreCase))?.Value;
                                    if (!string.IsNullOrWhiteSpace(imageSrc) && imageSrc.Contains("USA"))
                                    {
                                        image = new CachedImage
                                        {
                                            Margin = new Thickness(-3, 0, 0, 0),
                                            HorizontalOptions = LayoutOptions.Start,
                                            VerticalOptions = LayoutOptions.Start,
                                            Aspect = Aspect.AspectFit
                                        };
                                    }
                                    else if (!string.IsNullOrWhiteSpace(imageSrc) && (imageSrc.Contains("Made") || imageSrc.Contains("madein")))
                                    {
                                        image = new CachedImage
                                        {
                                            Margin = new Thickness(-3, 0, 0, 0),
                                            HorizontalOptions = LayoutOptions.Start,
                                            VerticalOptions = LayoutOptions.Start,
                                            Aspect = Aspect.AspectFit
                                        };
                                    }

                                    if (node.Attributes.Any(x => x.Name.Equals("height", StringComparison.OrdinalIgnoreCase)))
                                    {
                                        // The height attribute is parsed after removing "px", so
                                        // height="120px" gives 120. An unparsable or zero value
                                        // leaves the height unset.
                                        double.TryParse(node.Attributes.FirstOrDefault(x => x.Name.Equals("height", StringComparison.OrdinalIgnoreCase)).Value.Replace("px", string.Empty), out var height);
                                        if (height != 0)
                                        {
                                            image.HeightRequest = height;
                                        }
                                        // A "USA" image is forced to 50 high, but only when a
                                        // height attribute is present.
                                        if (!string.IsNullOrWhiteSpace(imageSrc) && imageSrc.Contains("USA"))
                                        {
                                            image.HeightRequest = 50;
                                        }
                                    }
                                    if (node.Attributes.Any(x => x.Name.Equals("width", StringComparison.OrdinalIgnoreCase)))
                                    {
                                        // Width follows the same parsing rule as height.
                                        double.TryParse(node.Attributes.FirstOrDefault(x => x.Name.Equals("width", StringComparison.OrdinalIgnoreCase)).Value.Replace("px", string.Empty), out var width);
                                        if (width != 0)
                                        {
                                            image.WidthRequest = width;
                                        }
                                    }
                                    if (node.Attributes.Any(x => x.Name.Equals("src", StringComparison.OrdinalIgnoreCase)))
                                    {
                                        imageSrc = node.Attributes.FirstOrDefault(x => x.Name.Equals("src", StringComparison.OrdinalIgnoreCase)).Value;
                                        if (!string.IsNullOrWhiteSpace(imageSrc))
                                        {
                                            // Any src containing "http" is used as given after
                                            // removing leading slashes. Otherwise the src, without
                                            // leading slashes, is appended straight to
                                            // App.site_url with no separator added, so
                                            // "/img/a.png" becomes site_url followed by
                                            // "img/a.png". Images without a usable src add
                                            // nothing.
                                            imageSrc = imageSrc.Contains("http") ? imageSrc.TrimStart('/') : $"{App.site_url}{imageSrc.TrimStart('/')}";
                                            image.Source = ImageSource.FromUri(new Uri(imageSrc));
                                            returnStack.Children.Add(image);
                                        }
                                    }
                                    break;
                                default:
                                    newlineBreak = 0;
                                    isAnchorText = false;
                                    break;
                            }
                        });
                        // After the walk, a final image keeps its 16-unit top margin but loses its
                        // bottom margin. One trailing spacer is removed, so the stack does not end
                        // in a blank gap.
                        if (returnStack.Children != null && returnStack.Children.LastOrDefault() is Image)
                        {
                            (returnStack.Children.LastOrDefault() as Image).Margin = new Thickness(0,16, 0, 0);
                        }
                        else if (returnStack.Children != null && returnStack.Children.LastOrDefault() is BoxView)
                        {
                            returnStack.Children.Remove(returnStack.Children.LastOrDefault());
                        }
                    }
                }
                catch (Exception e)
                {
                    // Logged rather than rethrown, so the binding still receives whatever views
                    // were built before the failure.
                    ExceptionHandling.writeExceptionData(e.ToString());
                }
                // Tag-like text is removed from labels longer than ten characters using a
                // non-greedy pattern. "Size <b>12</b>" (14 characters) becomes "Size 12", while an
                // 8-character "<b>x</b>" is left alone. Raw tags can reach a label through decoded
                // entities or through anchor text taken from raw markup.
                foreach(var item in returnStack.Children)
                {
                    if(item is Label)
                    {
                        var label = (Label)item;
                        String stripHTMLPattern = @"<.*?>";
                        if (label != null && label.Text != null && label.Text.Length > 10 )
                        {
                            label.Text = Regex.Replace(label.Text, stripHTMLPattern, "");
                        }
                    }
                }
                var SpaceIndex = new List<int>();
                for (int i=0; i< returnStack.Children.Count; i++)
                {
                    if(returnStack.Children[i] is BoxView)
                    {
                        Console.WriteLine("Index : " + i);
                        SpaceIndex.Add(i);
                        
                    }
                }
                
                foreach (var child in returnStack.Children)
                {

                    Label label = child as Label;

                    // The first label containing the location phrase sends the whole stack to
                    // HandleLinkBreak with a fixed absolute URL. Returning inside the loop ends
                    // the enumeration.
                    if (label != null && label.Text != null && label.Text.Contains("IxvaVan location"))
                    {

                        return HandleLinkBreak(returnStack, "https://tile-dealer.example/locations/");
                    }
                
                }

                return returnStack;
            }
            catch (Exception e)
            {
                // Any failure outside the inner try, including during clean-up, is logged and
                // gives the binding null.
                ExceptionHandling.writeExceptionData(e.ToString());
                return null;
            }
        }
        /// <summary>
        /// Opens a URI with the platform launcher and logs a failure instead of letting it
        /// propagate.
        /// </summary>
        public async Task OpenBrowser(Uri uri)
        {
            try
            {
                await Launcher.OpenAsync(uri);
            }
            catch (Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
            }
        }
        /// <summary>
        /// Converting a view back to HTML is not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
        // Add anchor Label in Stack.
        public void AddAnchorToStack(string htmlAnchor, StackLayout stackLayout)
        {
            try
            {
                // The href is found by plain string search and must be in double quotes. For '<a
                // href="/tiles">Tiles</a>', hrefStart is 9 and hrefEnd is 15, so url is "/tiles".
                int hrefStart = htmlAnchor.IndexOf("href=\"") + "href=\"".Length;
                int hrefEnd = htmlAnchor.IndexOf("\"", hrefStart);

                if (hrefStart != -1 && hrefEnd != -1)
                {
                    string url = htmlAnchor.Substring(hrefStart, hrefEnd - hrefStart);

                    // The text runs from after the first '>' to "</a>". In the same example that
                    // is index 17 up to 22, giving "Tiles". Nested tags stay in the text and are
                    // removed later by the clean-up pattern only if the label is longer than ten
                    // characters.
                    int textStart = htmlAnchor.IndexOf(">") + 1;
                    int textEnd = htmlAnchor.IndexOf("</a>", textStart);

                    if (textStart != -1 && textEnd != -1)
                    {
                        string linkLabel = htmlAnchor.Substring(textStart, textEnd - textStart);

                        Label label = new Label
                        {
                            Text = linkLabel,
                            TextColor = Color.Blue,
                            Margin = new Thickness(0, 4, 0, 0)
                        };

                        label.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = new Command(async () =>
                            {
                                // Uri(base, relative) resolves the href against App.site_url. An
                                // absolute href replaces the base.
                                await Launcher.OpenAsync(new Uri(new Uri(App.site_url), url));
                            })
                        });
                        var childCount = stackLayout.Children.Count;
                        var lastChild = childCount > 0 ? stackLayout.Children.ElementAt(childCount - 1) : null;
                        // A link that follows a Label gets the regular font resource and size 17,
                        // matching body text. After anything else it keeps the default font.
                        if (lastChild is Label)
                        {
                            label.FontFamily = (string)Application.Current.Resources["Arial-Regular"];
                            label.FontSize = 17;
                            label.Text = label.Text;
                        }
                        stackLayout.Children.Add(label);
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows to Convert, whose inner catch logs the error and keeps the views built
                // so far.
                throw;
            }
        }

        // Convert Text to Label.
        public Label convertTextToLabel(string node)
        {
            // HTML entities are decoded, so "&amp;" shows as "&". The fallback label keeps the raw
            // string and has no line height.
            try
            {
                return new Label
                {
                    Text = System.Web.HttpUtility.HtmlDecode(node),
                    FontSize = 17,
                    LineHeight = 1.2,
                   
                    TextColor = (Color)App.Current.Resources["az_black_text_color"]
                };
            }
            catch (Exception e)
            {
                ExceptionHandling.writeExceptionData(e.ToString());
                return new Label
                {
                    Text = node,
                    FontSize = 17,
                    TextColor = (Color)App.Current.Resources["az_black_text_color"]
                };
            }
        }
        // Convert Node to Label.
        public Label convertNodeToLabel(HtmlAgilityPack.HtmlNode node)
        {
            // Bold font and a 16-unit top margin are chosen from the parent element's name. Any
            // name beginning with "h" or "b" counts, such as h2, b, body or blockquote. Everything
            // else gets the regular font resource.
            try
            {

                var returnLabel = new Label()
                {
                  Text = System.Web.HttpUtility.HtmlDecode(node.InnerText),
                    FontSize = 17,
                    LineHeight = 1.2,
                    TextColor = (Color)App.Current.Resources["az_black_text_color"]
                };

                if (node.ParentNode.Name.ToLower().StartsWith("h") || node.ParentNode.Name.ToLower().StartsWith("strong") || node.ParentNode.Name.ToLower().StartsWith("b"))
                {
                    returnLabel.FontFamily = (string)Application.Current.Resources["Arial-Bold"];
                    returnLabel.Margin = new Thickness(0, 16, 0, 0);
                }
                else
                {
                    returnLabel.FontFamily = (string)Application.Current.Resources["Arial-Regular"];
                }
                // Only the parent's inline style is read, split on ';'. "text-transform:
                // uppercase" upper-cases the text, and a color given as a '#' hex value sets
                // TextColor. For style="color:#336699;text-transform:uppercase" both apply. Named
                // colors, rgb() values and rules with extra colons are ignored.
                if (node.ParentNode.Attributes.Any(x => x.Name.Equals("style", StringComparison.OrdinalIgnoreCase)))
                {
                    var styleRules = node.ParentNode.Attributes.FirstOrDefault(x => x.Name.Equals("style", StringComparison.OrdinalIgnoreCase)).Value.Split(';');
                    if (styleRules.Any(x => x.Trim().ToLower().StartsWith("text-transform")))
                    {
                        var styleRule = styleRules.FirstOrDefault(x => x.Trim().ToLower().StartsWith("text-transform"));
                        if (styleRule.Split(':').Length == 2 && styleRule.Split(':')[1].Trim().Equals("uppercase", StringComparison.OrdinalIgnoreCase))
                        {
                            returnLabel.Text = returnLabel.Text.ToUpper();
                        }
                    }
                    if (styleRules.Any(x => x.Trim().ToLower().StartsWith("color")))
                    {
                        var styleRule = styleRules.FirstOrDefault(x => x.Trim().ToLower().StartsWith("color"));
                        if (styleRule.Split(':').Length == 2 && styleRule.Split(':')[1].Trim().StartsWith("#"))
                        {
                            returnLabel.TextColor = Color.FromHex(styleRule.Split(':')[1].Trim());
                        }
                    }
                }
                return returnLabel;
            }
            catch (Exception e)
            {
                // Fallback label with the undecoded inner text, regular default font and no parent
                // styling.
                ExceptionHandling.writeExceptionData(e.ToString());
                return new Label
                {
                    Text = node.InnerText,
                    FontSize = 17,
                    TextColor = (Color)App.Current.Resources["az_black_text_color"]
                };
            }
        }

        /// <summary>
        /// Builds one span for each p element and one for each anchor directly inside a p. Anchor
        /// text therefore appears twice: for "&lt;p&gt;See &lt;a
        /// href=\"/x\"&gt;this&lt;/a&gt;&lt;/p&gt;" the spans are "See this" and "this (/x)".
        /// </summary>
        private FormattedString ExtractAndFormat(string html)
        {
            var doc = new HtmlAgilityPack.HtmlDocument();
            doc.LoadHtml(html);

            FormattedString formattedString = new FormattedString();

            foreach (var node in doc.DocumentNode.DescendantsAndSelf())
            {
                if (node.Name == "p" || (node.Name == "a" && node.ParentNode.Name == "p"))
                {
                    string content = ExtractNodeContent(node);
                    formattedString.Spans.Add(new Span
                    {
                        Text = content,
                        FontAttributes = (node.Name == "strong") ? FontAttributes.Bold : FontAttributes.None
                    });
                }
            }

            return formattedString;
        }

        /// <summary>
        /// Returns the trimmed inner text, with an anchor's href added in parentheses. Null gives
        /// an empty string.
        /// </summary>
        private string ExtractNodeContent(HtmlAgilityPack.HtmlNode node)
        {
            if (node == null)
            {
                return string.Empty;
            }

            string content = node.InnerText.Trim();

            if (node.Name == "a")
            {
                var href = node.GetAttributeValue("href", "");
                content += $" ({href})";
            }

            return content;
        }



        /// <summary>
        /// Slides a window of three adjacent Labels over the stack, from index 1 to the
        /// second-to-last child. Two fixed wording patterns are each merged into one label with
        /// black, blue and black spans, and the blue span opens hrefAttr, which is used as an
        /// absolute URI with no base. Any exception, such as a label with null Text, returns the
        /// stack as it stands, possibly with some labels already merged.
        /// </summary>
        public StackLayout HandleLinkBreak(StackLayout stack, string hrefAttr)
        {
            try
            {
                for (int i = 1; i < stack.Children.Count - 1; i++)
                {


                    if (stack.Children[i - 1] is Label && stack.Children[i] is Label && stack.Children[i + 1] is Label && stack.Children[i] is Label)
                    {
                        Label centerChild = (Label)stack.Children[i];


                        Label prevChild = (Label)stack.Children[i - 1];
                        Label nextChild = (Label)stack.Children[i + 1];




                        // Contact-sentence pattern: the previous, middle and next labels must
                        // contain the three expected fragments.
                        if (prevChild.Text.Contains("Please contact your Sales Representative") && centerChild.Text.Contains("IxvaVan location") && nextChild.Text.Contains("for more details"))
                        {
                            Label result = new Label();
                            result.HorizontalOptions = LayoutOptions.Start;
                            result.VerticalOptions = LayoutOptions.Start;
                            result.FontFamily = "Arial";
                            result.FontSize = 17;

                            FormattedString formattedString = new FormattedString();

                            // The three labels are removed and the merged label is inserted where
                            // the first one stood. With children [A, P, C, N, B] and i = 2,
                            // removal leaves [A, B] and the insert gives [A, M, B]. The loop then
                            // continues with the shorter stack.
                            stack.Children.Remove(prevChild);
                            stack.Children.Remove(centerChild);
                            stack.Children.Remove(nextChild);
                            // Add spans and different colors in FormattedString

                            string firstText = prevChild.Text.Trim();
                            // The link text is padded with spaces so it does not run into the
                            // surrounding black text.
                            string linkText = (" " + centerChild.Text.Trim() + " ");
                            string lastText = nextChild.Text.Trim();
 
                            Console.WriteLine($"Part 1: {firstText}, Part 2: {linkText}, Part 3: {lastText}");

                            Span firstSpan = new Span { Text = firstText, FontFamily = "Arial", FontSize = 17 ,TextColor = (Color)App.Current.Resources["az_black_text_color"] };
                            Span linkSpan = new Span { Text = linkText, FontFamily = "Arial", FontSize = 17 , TextColor = Color.Blue };
                            Span lastSpan = new Span { Text = lastText, FontFamily = "Arial", FontSize = 17, TextColor = (Color)App.Current.Resources["az_black_text_color"] };


                            var tapGestureRecognizer = new TapGestureRecognizer();

                            tapGestureRecognizer.Tapped += async (s, e) =>
                            {
                                await Launcher.OpenAsync(new Uri(hrefAttr));
                            };
                            linkSpan.GestureRecognizers.Add(tapGestureRecognizer);
                            formattedString.Spans.Add(firstSpan);
                            formattedString.Spans.Add(linkSpan);
                            formattedString.Spans.Add(lastSpan);

                            result.FormattedText = formattedString;

                            stack.Children.Insert(i - 1, result);

                        }

                        // "Click here" pattern for the exterior-applications sentence. It is still
                        // checked against the same three labels after a first-pattern merge.
                        if (prevChild.Text.Contains("Click") && centerChild.Text.Contains("here") && nextChild.Text.Contains("for more information on Exterior Applications"))
                        {
                            // Remove the old views from the StackLayout
                          
                            stack.Children.Remove(prevChild);
                            // After these removals the repeated Remove calls below find nothing
                            // left to remove.
                            stack.Children.Remove(centerChild);
                            stack.Children.Remove(nextChild);

                            Label result = new Label();
                            result.HorizontalOptions = LayoutOptions.Start;
                            result.VerticalOptions = LayoutOptions.Start;
                            result.FontFamily = "Arial";
                            result.FontSize = 17;

                            FormattedString formattedString = new FormattedString();

                            stack.Children.Remove(prevChild);
                            stack.Children.Remove(centerChild);
                            stack.Children.Remove(nextChild);
                            // Add spans and different colors in FormattedString

                            string firstText = prevChild.Text.Trim();
                            string linkText = (" " + centerChild.Text.Trim() + " ");
                            string lastText = nextChild.Text.Trim();

                            Console.WriteLine($"Part 1: {firstText}, Part 2: {linkText}, Part 3: {lastText}");

                            Span firstSpan = new Span { Text = firstText, FontFamily = "Arial", FontSize = 17, TextColor = (Color)App.Current.Resources["az_black_text_color"]  };
                            Span linkSpan = new Span { Text = linkText, FontFamily = "Arial", FontSize = 17, TextColor = Color.Blue };
                            Span lastSpan = new Span { Text = lastText, FontFamily = "Arial", FontSize = 17 , TextColor = (Color)App.Current.Resources["az_black_text_color"] };


                            var tapGestureRecognizer = new TapGestureRecognizer();

                            tapGestureRecognizer.Tapped += async (s, e) =>
                            {
                                await Launcher.OpenAsync(new Uri(hrefAttr));
                            };
                            linkSpan.GestureRecognizers.Add(tapGestureRecognizer);
                            formattedString.Spans.Add(firstSpan);
                            formattedString.Spans.Add(linkSpan);
                            formattedString.Spans.Add(lastSpan);

                            result.FormattedText = formattedString;

                            // Unlike the first pattern, the merged label is appended at the end of
                            // the stack, not put back in place.
                            stack.Children.Add(result);

                        }

                    }
                  
                }
                return stack;
            }
            catch (Exception e)
            {
                // On failure the stack is returned with whatever removals and inserts had already
                // happened.
                return stack;
            }
        }
    }
}
