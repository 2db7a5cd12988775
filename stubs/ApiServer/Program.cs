// Stand-in for the dealer's REST API: answers every GET the app makes (home, banners, gallery, product types and
// categories, product lists and details, keyword search, predictive terms, product finder, locations) from
// catalog.json and the request, and serves placeholder media files (/media/...) for the URLs in its answers.
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace DorraLio.ApiServer;

public record Cat(string id, string key, string name, string parent, bool? tile, bool outer, bool tab, string desc, string[] products);
public record Prod(string id, string key, string name, string[] cats, bool isNew, string desc, string[] colors, string[] sizes, string[] finishes,
    string[] shapes, string[] thickness, string[] uses, string[] trims, string[] related, string videoId, string videoHeader, bool sheet, string moreDetails, bool noImage, bool noPhotos, bool noVariations);
public record Img(string id, string key, string name, string cat, string[] products, bool isNew, string desc, string top, string bottom);
public record Strip(string headline, string description, string cta, string[] items);
public record Home(Strip[] featureCategories, Strip newProducts, Strip trendingNow);
public record Catalog(Dictionary<string, Dictionary<string, string>> facets, Cat[] productCategories, Prod[] products, Cat[] gallerySections,
    Cat[] galleryCategories, Img[] galleryImages, JsonObject banners, Home home, JsonArray locations);

public static class Server
{
    static readonly JsonSerializerOptions Json = new() { DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static void Main(string[] args) => Build(args).Run();

    /// <summary>Builds the server (not started); pass "--urls http://127.0.0.1:0" for a free port and read app.Urls after StartAsync.</summary>
    public static WebApplication Build(string[] args, string catalogPath = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var app = builder.Build();
        var c = JsonSerializer.Deserialize<Catalog>(File.ReadAllText(catalogPath ?? Path.Combine(AppContext.BaseDirectory, "catalog.json")));

        // Lookups, and the URLs the app branches on: it counts the parts of url.Split('/') and finds a category's children
        // by Contains(its url), so a product type is /products/{type}/, a category /products/{type}/{cat}/ (each level one
        // more part), a product /products/{type}/{cat}/{key} (no trailing slash), a gallery section /gallery/{section}/,
        // a gallery category /gallery/{section}/{cat}/ and a gallery image /gallery/{section}/{cat}/{image}/.
        string[] A(string[] a) => a ?? [];
        bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        string Norm(string s) => Regex.Replace((s ?? "").ToLowerInvariant(), "[^a-z0-9]", "");
        Cat PCat(string key) => c.productCategories.FirstOrDefault(x => Eq(x.key, key));
        Cat GCat(string key) => c.galleryCategories.Concat(c.gallerySections).FirstOrDefault(x => Eq(x.key, key));
        Prod P(string id) => c.products.FirstOrDefault(x => Eq(x.id, id));
        Img GImg(string id) => c.galleryImages.FirstOrDefault(x => Eq(x.id, id));
        IEnumerable<Cat> Chain(Cat x) { for (; x != null; x = PCat(x.parent)) yield return x; }
        Cat Prim(Prod p) => PCat(p.cats[0]);
        bool IsTile(Cat x) => Chain(x).Select(y => y.tile).FirstOrDefault(t => t != null) ?? true;
        string F(string facet, string key) => c.facets[facet].GetValueOrDefault(key ?? "", key);
        string CatUrl(Cat x) => "/products/" + string.Join("/", Chain(x).Reverse().Select(y => y.key)) + "/";
        string PUrl(Prod p) => CatUrl(Prim(p)) + p.key;
        string GUrl(Cat g) => g.parent == null ? $"/gallery/{g.key}/" : $"/gallery/{g.parent}/{g.key}/";
        string IUrl(Img i) => GUrl(GCat(i.cat)) + i.key + "/";
        string PImg(Prod p) => $"/media/products/{p.key}.jpg";
        string Swatch(string color) => $"/media/swatches/{color}.jpg?w=120&h=120&quality=80";
        object Sq(string src, string alt) => new { src, alt, title = alt };
        object Photo(string src, string title) => new { mediaUrl = src, mediaTitle = title, mediaAlt = title };
        object KV(string facet, string key) => new { key, displayName = F(facet, key) };
        object PType(string id, string key, string name, string url, string desc, string img, bool? isTile) =>
            new { id, key, displayName = name, url, description = desc ?? "", squareImage = Sq(img, name), isTile };
        object CatType(Cat x, bool trailingSlash = true) => PType(x.id, x.key, x.name, trailingSlash ? CatUrl(x) : CatUrl(x).TrimEnd('/'), x.desc, $"/media/categories/{x.key}.jpg", IsTile(x));
        object GalType(Cat g) => PType(g.id, g.key, g.name, GUrl(g), g.desc, $"/media/gallery/{g.key}.jpg", g.tile);
        bool InCat(Prod p, string key) => p.cats.Any(k => Chain(PCat(k)).Any(x => Eq(x.key, key)));
        bool ShowsProduct(Img i, Prod p) => A(i.products).Contains(p.id);

        // Projections, one per class the app deserializes into.
        object ProductBO(Prod p) => new { id = p.id, key = p.key, displayName = p.name, description = p.desc, category = Prim(p).name, productcategory = Prim(p).name, squareImage = p.noImage ? null : Sq(PImg(p), p.name), isNew = p.isNew };
        object ProductsList(string id, string url, string name, Cat cat, string desc, bool isNew, string img, string img2) =>
            new { id, url, displayName = name, categoryId = cat.id, categoryName = cat.name, description = desc, newProduct = isNew, squareImage = Sq(img, name), secondarySquareImage = Sq(img2, name) };
        object ProductItem(Prod p) => ProductsList(p.id, PUrl(p), p.name, Prim(p), p.desc, p.isNew, PImg(p), $"/media/products/{p.key}-room.jpg");
        object ImageItem(Img i) => ProductsList(i.id, IUrl(i), i.name, GCat(i.cat), i.desc ?? i.top, i.isNew, $"/media/gallery/{i.key}.jpg", $"/media/gallery/{i.key}-detail.jpg");
        object Finder(string id, string key, string url, string name, string desc, string img, bool isNew, bool product, Cat cat) =>
            new { id, key, url, displayName = name, description = desc, squareImage = Sq(img, name), newProducts = isNew, isProduct = product, isGallery = !product, categoryId = cat.id, categoryName = cat.name };
        object ProductFinder(Prod p) => Finder(p.id, p.key, PUrl(p), p.name, p.desc, PImg(p), p.isNew, true, Prim(p));
        object GalleryImageRow(Img i, int n) => new
        {
            id = i.id, key = i.key, url = IUrl(i), displayName = i.name, category = GCat(i.cat).name, categorySys = i.cat, squareImage = Sq($"/media/gallery/{i.key}.jpg", i.name),
            sortOrder = n, description = i.desc ?? i.top, isNew = i.isNew,
            products = A(i.products).Select(P).Select(p => new { ID = int.Parse(p.id), type = "product", name = p.name, subtitle = Prim(p).name, description = Regex.Replace(p.desc ?? "", "<[^>]+>", ""),
                options = p.colors.Select(k => new { name = F("colors", k), image = Swatch(k) }) })
        };
        object Attr(string facet, string one, string many, string[] keys, Func<string, string> image) => keys.Length == 0 ? null :
            new { label = new { singular = one, plural = many }, terms = keys.Select(k => new { key = k, name = F(facet, k), image = image(k) }) };
        object VariationData(Prod p)
        {
            var trims = A(p.trims);
            int n = 0;
            return new
            {
                attributes = new
                {
                    pa_color = Attr("colors", "Color", "Colors", A(p.colors), Swatch),
                    pa_size = Attr("sizes", "Size", "Sizes", A(p.sizes), _ => "false"),
                    pa_finishes = Attr("finishes", "Finish", "Finishes", A(p.finishes), _ => null),
                },
                default_attributes = new { pa_color = A(p.colors).FirstOrDefault() ?? "", pa_size = A(p.sizes).FirstOrDefault() ?? "", pa_finishes = A(p.finishes).FirstOrDefault() ?? "" },
                stocked_trim = trims.Length == 0 ? null : new { label = new { singular = "Stocked Trim", plural = "Stocked Trims" }, attributes = trims.Select(t => new { key = t, name = F("trims", t) }) },
                variations = (from col in A(p.colors).DefaultIfEmpty("") from size in A(p.sizes).DefaultIfEmpty("") from fin in A(p.finishes).DefaultIfEmpty("")
                              select new
                              {
                                  variation_id = 1000 * int.Parse(p.id) + ++n,
                                  attributes = new { attribute_pa_color = col, attribute_pa_size = size, attribute_pa_finishes = fin },
                                  gallery = new[] { new { thumb = $"/media/products/{p.key}-{col}-{fin}.jpg", caption = $"{p.name} {F("colors", col)} {F("sizes", size)} {F("finishes", fin)}".Trim() } },
                                  stocked_trim = trims.Select(t => new { key = t, name = F("trims", t), gallery = new[] { new { thumb = $"/media/trims/{p.key}-{t}-{col}.jpg", caption = $"{p.name} {F("trims", t)} {F("colors", col)}".Trim() } } }),
                              }).ToList(),
            };
        }
        string List(string title, string facet, string[] keys) => keys == null || keys.Length == 0 ? "" : $"<p><strong>{title}:</strong> {string.Join(", ", keys.Select(k => F(facet, k)))}</p>";
        object Products(Prod p)
        {
            var prim = Prim(p);
            var photos = new[] { Photo(PImg(p), p.name), Photo($"/media/products/{p.key}-room.jpg", p.name + " installed") }
                .Concat(c.galleryImages.Where(i => ShowsProduct(i, p)).Select(i => Photo($"/media/gallery/{i.key}.jpg", i.name)));
            var material = IsTile(prim) ? new { key = "tile", displayName = "Tile" } : new { key = "slab", displayName = "Slab" };
            var uses = List("Recommended uses", "uses", p.uses);
            return new
            {
                productId = p.id, key = p.key, url = PUrl(p), displayName = p.name, description = p.desc, newProduct = p.isNew, categoryOrder = Array.IndexOf(c.products, p),
                category = prim.name, categorySys = prim.key, parentDisplayName = PCat(prim.parent)?.name ?? prim.name,
                squareImage = p.noImage ? null : Sq(PImg(p), p.name), galleryPhotos = p.noPhotos ? null : photos,
                categories = new[] { material }.Concat(p.cats.SelectMany(k => Chain(PCat(k)).Reverse()).Distinct().Select(x => new { key = x.key, displayName = x.name })),
                colors = A(p.colors).Select(k => KV("colors", k)), recommendedUses = A(p.uses).Select(k => KV("uses", k)),
                showProductDetails = true,
                productDetailsCol1 = $"<h4>Product Details</h4><p><strong>Material:</strong> {string.Join(" / ", Chain(prim).Reverse().Select(x => x.name))}</p>" + List("Colors", "colors", p.colors),
                productDetailsCol2 = List("Sizes", "sizes", p.sizes) + List("Thickness", "thickness", p.thickness),
                productDetailsCol3 = List("Finishes", "finishes", p.finishes) + List("Shapes", "shapes", p.shapes) + uses,
                showTechSpecs = true, techSpecs = "<h4>Technical Specifications</h4>" + List("Sizes", "sizes", p.sizes) + List("Thickness", "thickness", p.thickness) + List("Finishes", "finishes", p.finishes),
                showRecommendedUsesText = uses != "", recommendedUsesText = uses,
                showMoreDetails = p.moreDetails != null, moreDetails = p.moreDetails,
                productInfoSheetURL = p.sheet ? $"/media/sheets/{p.key}.pdf" : null,
                videoId = p.videoId, videoHeader = p.videoHeader, videoThumbnail = p.videoId == null ? null : new { src = $"/media/videos/{p.videoId}.jpg", title = p.videoHeader },
                relatedProducts = A(p.related).Select(P).Where(r => r != null).Select(r => new
                {
                    relatedProductId = r.id, relatedProductDisplayName = r.name, relatedProductType = Prim(r).name, id = r.id, key = r.key, url = PUrl(r),
                    categoryName = Prim(r).name, squareImage = Sq(PImg(r), r.name), secondarySquareImage = Sq($"/media/products/{r.key}-room.jpg", r.name), newProduct = r.isNew,
                }),
                variation_data = p.noVariations ? null : VariationData(p),
            };
        }
        object GalleryProduct(Img i) => new
        {
            productId = A(i.products).FirstOrDefault(), key = i.key, url = IUrl(i).TrimStart('/'), displayName = i.name, category = GCat(i.cat).name, categorySys = i.cat,
            description = i.desc, galleryTopDescription = i.top, galleryBottomDescription = i.bottom, newProduct = i.isNew,
            squareImage = Sq($"/media/gallery/{i.key}.jpg", i.name),
            galleryPhotos = new[] { Photo($"/media/gallery/{i.key}.jpg", i.name), Photo($"/media/gallery/{i.key}-detail.jpg", i.name + " detail") },
            variations = A(i.products).Select(P).Select(Variant),
        };
        object Variant(Prod p) => new
        {
            id = p.id, key = p.key, url = PUrl(p), displayName = p.name, squareImage = Sq(PImg(p), p.name),
            variations = p.colors.Select(k => new { id = $"{p.id}-{k}", key = k, url = PUrl(p), displayName = $"{p.name} {F("colors", k)}", squareImage = Sq($"/media/products/{p.key}-{k}.jpg", F("colors", k)),
                imageUrl = $"/media/products/{p.key}-{k}.jpg" }),
        };
        // E7 for a product id (browse-by-material leaves): the product in the gallery-image shape, url relative to site_url.
        object ProductGallery(Prod p) => new
        {
            productId = p.id, key = p.key, url = PUrl(p).TrimStart('/'), displayName = p.name, category = Prim(p).name, categorySys = Prim(p).key,
            description = p.desc, newProduct = p.isNew, squareImage = Sq(PImg(p), p.name),
            galleryPhotos = new[] { Photo(PImg(p), p.name), Photo($"/media/products/{p.key}-room.jpg", p.name + " installed") },
            variations = new[] { Variant(p) },
        };

        // Searching: every word of the query must appear in an item's text (names, keys, categories, facets, products shown).
        string PText(Prod p) => string.Join(" ", new[] { p.name, p.key }.Concat(p.cats.SelectMany(k => Chain(PCat(k))).SelectMany(x => new[] { x.name, x.key }))
            .Concat(A(p.colors).Select(k => F("colors", k))).Concat(A(p.finishes).Select(k => F("finishes", k))).Concat(A(p.shapes).Select(k => F("shapes", k))));
        bool Hit(string text, string[] words) => words.All(w => text.Contains(w, StringComparison.OrdinalIgnoreCase));
        IEnumerable<object> Search(string q)
        {
            var words = q.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return [];
            var products = c.products.Where(p => Hit(PText(p), words)).OrderBy(p => Array.IndexOf(c.productCategories, Prim(p))).Select(ProductFinder);
            var sections = c.gallerySections.Where(s => s.tab).ToList();
            var cats = c.galleryCategories.Where(g => sections.Any(s => s.key == g.parent) && Hit($"{g.name} {g.key} {GCat(g.parent).name}", words))
                .Select(g => Finder(g.id, g.key, GUrl(g), g.name, g.desc, $"/media/gallery/{g.key}.jpg", false, false, GCat(g.parent)));
            var images = c.galleryImages.Where(i => Hit($"{i.name} {i.key} {GCat(i.cat).name} " + string.Join(" ", A(i.products).Select(id => P(id).name)), words))
                .OrderBy(i => Array.IndexOf(c.galleryCategories, GCat(i.cat)))
                .Select(i => Finder(i.id, i.key, IUrl(i), i.name, i.desc ?? i.top, $"/media/gallery/{i.key}.jpg", i.isNew, false, GCat(i.cat)));
            return products.Concat(cats).Concat(images);
        }
        // Product finder: each parameter is a list of values (",", "|" or ";"); a product matches when, for every non-empty
        // parameter, one of its facet entries equals one of the values (compared on letters and digits only).
        IEnumerable<string> Facet(Prod p, string param) => param switch
        {
            "type" => p.cats.SelectMany(k => Chain(PCat(k))).SelectMany(x => new[] { x.key, x.name }).Append(IsTile(Prim(p)) ? "tile" : "slab"),
            "color" => A(p.colors).SelectMany(k => new[] { k, F("colors", k) }),
            "size" => A(p.sizes).SelectMany(k => new[] { k, F("sizes", k) }),
            "shape" => A(p.shapes).SelectMany(k => new[] { k, F("shapes", k) }),
            "thickness" => A(p.thickness).SelectMany(k => new[] { k, F("thickness", k) }),
            "use" => A(p.uses).SelectMany(k => new[] { k, F("uses", k) }),
            _ => A(p.finishes).SelectMany(k => new[] { k, F("finishes", k) }),
        };

        // Reading requests and writing answers.
        string Q(HttpRequest r, string name) => ((string)r.Query[name] ?? "").Trim().TrimStart('{').TrimEnd('}').Trim();
        IResult J(HttpRequest r, object o) => Results.Text(
            (o == null ? "null" : JsonSerializer.Serialize(o, Json)).Replace("\"/media/", $"\"{r.Scheme}://{r.Host}/media/"), "application/json; charset=utf-8");

        app.Use((ctx, next) =>
        {
            var path = Regex.Replace(ctx.Request.Path.Value ?? "/", "/{2,}", "/");
            ctx.Request.Path = path.Length > 1 ? path.TrimEnd('/') : path;
            return next();
        });
        app.UseRouting();

        var mobi = app.MapGroup("/api/v1/mobi");
        mobi.MapGet("/gethomepage", (HttpRequest r) => J(r, new
        {
            homePageBanner = new { slides = c.banners["home"] },
            featureCategoriesList = c.home.featureCategories.Select(f => new
            {
                headline = f.headline, description = f.description,
                featuredProductsList = f.items.Select(k => PCat(k) is Cat pc ? CatType(pc, false) : GalType(GCat(k))),
            }),
            newProducts = new { headline = c.home.newProducts.headline, description = c.home.newProducts.description, primaryCta = new { text = c.home.newProducts.cta },
                productsList = c.products.Where(p => p.isNew).Select(ProductItem) },
            trendingNow = new { headline = c.home.trendingNow.headline, description = c.home.trendingNow.description, primaryCta = new { text = c.home.trendingNow.cta },
                productsList = c.home.trendingNow.items.Select(id => P(id) is Prod p ? ProductItem(p) : ImageItem(GImg(id))) },
        }));
        mobi.MapGet("/getgalleryspagebanner", (HttpRequest r) => J(r, new { slides = c.banners["gallery"] }));
        mobi.MapGet("/getproductspagebanner", (HttpRequest r) => J(r, new { slides = c.banners["products"] }));
        mobi.MapGet("/getgallerysections", (HttpRequest r) => J(r, c.gallerySections.Where(s => s.tab).Select(s => new
        {
            id = s.id, category = s.key, url = GUrl(s), heading = s.name, body = s.desc, backgroundImage = Sq($"/media/gallery/{s.key}.jpg", s.name),
        })));
        mobi.MapGet("/getgallerysubcategories", (HttpRequest r) =>
        {
            var key = Q(r, "key");
            var group = c.galleryCategories.FirstOrDefault(g => Eq(g.key, key) && g.products != null);
            return J(r, group != null
                ? group.products.Select(P).Select(p => PType(p.id, p.key, p.name, "/gallery/browse-by-material/" + p.key, p.desc, PImg(p), null))
                : c.galleryCategories.Where(g => key != "" && Eq(g.parent, key)).Select(GalType));
        });
        mobi.MapGet("/getgalleryimages", (HttpRequest r) =>
        {
            var id = Q(r, "id");
            var cat = c.galleryCategories.Concat(c.gallerySections).FirstOrDefault(g => Eq(g.id, id));
            var images = cat == null ? c.galleryImages.Where(i => Eq(i.id, id)).ToList()
                : c.galleryImages.Where(i => i.cat == cat.key || GCat(i.cat).parent == cat.key || A(cat.products).Intersect(A(i.products)).Any()).ToList();
            if (images.Count == 0) return Results.NotFound();
            var top = cat ?? GCat(images[0].cat);
            return J(r, new { url = GUrl(top), key = top.key, type = "gallery", squareImage = Sq($"/media/gallery/{top.key}.jpg", top.name), galleryImages = images.Select(GalleryImageRow) });
        });
        mobi.MapGet("/getgalleryimagedetails", (HttpRequest r) => J(r, GImg(Q(r, "id")) is Img i ? GalleryProduct(i) : P(Q(r, "id")) is Prod p ? ProductGallery(p) : null));
        mobi.MapGet("/getproductdetails", (HttpRequest r) => J(r, P(Q(r, "id")) is Prod p ? Products(p) : null));
        mobi.MapGet("/getproducttypesandholders", (HttpRequest r) => J(r, c.productCategories.Where(x => x.parent == null && !x.outer).Select(x => CatType(x))
            .Concat(c.galleryCategories.Where(g => g.parent == "browse-by-material").Select(GalType))));
        mobi.MapGet("/getproductcategories", (HttpRequest r) => J(r, c.productCategories.Where(x => !x.outer).Select(x => CatType(x))));
        mobi.MapGet("/getouterlimits", (HttpRequest r) => J(r, c.productCategories.Where(x => x.outer).Select(x => CatType(x))));
        mobi.MapGet("/getproducts", (HttpRequest r) => J(r, c.products.Where(p => Q(r, "category") != "" && InCat(p, Q(r, "category"))).Select(ProductBO)));
        mobi.MapGet("/getnewproducts", (HttpRequest r) => J(r, c.products.Where(p => p.isNew).Select(ProductBO)));
        mobi.MapGet("/search", (HttpRequest r) => J(r, Search(Q(r, "key"))));
        mobi.MapGet("/getpredictivesearchterms", (HttpRequest r) => J(r, JsonSerializer.Serialize(
            c.products.Select(p => p.name).Concat(c.productCategories.Select(x => x.name))
                .Concat(c.galleryCategories.Where(g => c.gallerySections.Any(s => s.tab && s.key == g.parent)).Select(g => g.name))
                .Concat(c.galleryImages.Select(i => i.name)).Distinct(StringComparer.OrdinalIgnoreCase), Json)));
        app.MapGet("/api/v2/product/productfinder", (HttpRequest r) =>
        {
            var filters = new[] { "type", "color", "size", "shape", "thickness", "use", "finish" }
                .Select(k => (k, values: Q(r, k).Split([',', '|', ';'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Select(Norm).ToList()))
                .Where(f => f.values.Count > 0).ToList();
            return J(r, c.products.Where(p => filters.All(f => Facet(p, f.k).Any(v => f.values.Contains(Norm(v)))))
                .OrderBy(p => Array.IndexOf(c.productCategories, Prim(p))).Select(ProductFinder));
        });
        app.MapGet("/api/v1/locations", (HttpRequest r) => J(r, c.locations));

        // Media: a one-page PDF naming the sheet, a 1x1 GIF for any picture.
        app.MapGet("/media/{**path}", (string path) => path.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase)
            ? Results.Bytes(Pdf(CultureInfo.InvariantCulture.TextInfo.ToTitleCase(Path.GetFileNameWithoutExtension(path).Replace('-', ' ')) + " - Product Information Sheet"), "application/pdf")
            : Results.Bytes(Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACH5BAEAAAAALAAAAAABAAEAAAICRAEAOw=="), "image/gif"));
        return app;
    }

    static byte[] Pdf(string title)
    {
        var text = $"BT /F1 18 Tf 50 750 Td ({title.Replace("\\", "").Replace("(", "").Replace(")", "")}) Tj ET";
        string[] objs = ["<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {text.Length} >>\nstream\n{text}\nendstream", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"];
        var sb = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objs.Length; i++) { offsets.Add(sb.Length); sb.Append($"{i + 1} 0 obj\n{objs[i]}\nendobj\n"); }
        var xref = sb.Length;
        sb.Append($"xref\n0 {objs.Length + 1}\n0000000000 65535 f \n");
        foreach (var o in offsets) sb.Append($"{o:D10} 00000 n \n");
        sb.Append($"trailer\n<< /Size {objs.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(sb.ToString());
    }
}
