extern alias server;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Hosting;
using Xunit;
using Zalrinor.Models;
using Zalrinor.Phone;
using Zalrinor.ViewModels;
using Zalrinor.Views;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zalrinor.Tests;

/// <summary>
/// The shop server stand-in on a free loopback port, for the whole run.
/// </summary>
public class Server : IDisposable
{
    /// <summary>
    /// Port 0 lets the OS choose a free port, so runs do not collide over a fixed port.
    /// </summary>
    private readonly Microsoft.AspNetCore.Builder.WebApplication _app = server::ShopServer.ShopServerApp.Build("http://127.0.0.1:0");

    public Server() => _app.Start();

    public string Address => _app.Urls.First() + "/api/";

    /// <summary>
    /// Waits so the server has stopped before disposal returns.
    /// </summary>
    public void Dispose() => _app.StopAsync().Wait();
}

/// <summary>
/// Each test starts the app on the phone stand-in as a new user, and uses it through its screen.
/// </summary>
public class AppTests(Server server) : IClassFixture<Server>
{
    /// <summary>
    /// xUnit creates a new class instance per test, so each test gets its own folder. Every Start
    /// within one test reuses it, and stored user data survives a restart.
    /// </summary>
    private readonly string _dataFolder = Directory.CreateTempSubdirectory().FullName;
    private Phone.Phone _phone;

    /// <summary>
    /// Calling this again replaces the phone with a new one on the same data folder, which acts as
    /// an app restart.
    /// </summary>
    private Phone.Phone Start() => _phone = new Phone.Phone(server.Address, _dataFolder);

    /// <summary>
    /// Static, so it reads the page of whichever app was started most recently.
    /// </summary>
    private static ProductsViewModel Products => AppHelper.DetailsPage.ProductsPage.ViewModel;

    /// <summary>
    /// Taps (or types text into) the element with that label on the first screen line holding line.
    /// </summary>
    private string Tap(string line, string label, string text = null)
    {
        // First throws when no line contains the text, which fails the test.
        var row = _phone.Settle().Split('\n').First(l => l.Contains(line));
        // Captures the element number before ": label". For example, the row "Apelsinjuice  Bravo,
        // 100cl  16.10 kr  [3: -]  1" with label "-" sends "3 ". An empty label matches the line's
        // first element, and a null text adds nothing after the space.
        _phone.Command(Regex.Match(row, @"\[(\d+): " + Regex.Escape(label)).Groups[1].Value + " " + text);
        // Settles again so the returned screen shows the command's result.
        return _phone.Settle();
    }

    private string Command(string command)
    {
        _phone.Command(command);
        return _phone.Settle();
    }

    [Fact]
    public void Start_ListsCategoriesAndCampaignsAndTheStoredUsersCartCount()
    {
        Start();
        Tap("Apelsinjuice", "Köp");
        // The second Start reuses the data folder, so the cart stored by the first run must show
        // as one item.
        var screen = Start().Settle();

        Assert.Equal(new[] { "Dryck", "Mejeri", "Skafferi" }, AppHelper.MasterPage.ViewModel.Categories.Select(c => c.Name));
        Assert.Contains("Kampanjer", screen);
        Assert.Contains("Varukorg (1)", screen);
        Assert.Contains("Apelsinjuice  Bravo, 100cl  16.10 kr  [3: -]  1", screen);
    }

    [Fact]
    public void Campaigns_PageWhenTheLastRowAppears_AndKampanjerReloadsFromTheFirstPage()
    {
        Start();
        // 21 is more than one page of 20, so a further page has already been fetched.
        Assert.Equal(21, Products.Products.Count);

        Command("menu");
        Tap("Mejeri", "row");
        Command("menu");
        var screen = Tap("Kampanjer", "Kampanjer");

        Assert.Contains("=== Kampanjer", screen);
        // No duplicate ids, so Kampanjer replaced the list from the first page instead of
        // appending to it.
        Assert.Equal(21, Products.Products.Select(p => p.Product.Id).Distinct().Count());
        Assert.Equal(21, Products.Products.Count);
    }

    [Fact]
    public void CategoryProducts_ListTheCategoryPagedBy20()
    {
        Start();
        Command("menu");
        var screen = Tap("Dryck", "row");

        Assert.Contains("=== Dryck", screen);
        // The 22 products span two pages of 20.
        Assert.Equal(Enumerable.Range(1, 22), Products.Products.Select(p => p.Product.Id));
    }

    [Fact]
    public void Search_AsYouType_PagesWithoutMixingOlderSearches()
    {
        Start();
        Tap("Kampanjer", "Filter");
        Tap("search", "search", "CL");

        var found = AppHelper.SearchProducts.ViewModel.Products.Products.Select(p => p.Product.BrandAndSize).ToList();
        Assert.Equal(21, found.Count);
        // The key was typed as "CL" but the results contain "cl", so matching ignores case.
        Assert.All(found, b => Assert.Contains("cl", b));
        // As-you-type searches must not leave duplicate rows from earlier keys.
        Assert.Equal(21, AppHelper.SearchProducts.ViewModel.Products.Products.Select(p => p.Product.Id).Distinct().Count());
    }

    [Fact]
    public void ProductDetails_AddAndRemoveUpdateTheRowAndTheCartCount()
    {
        Start();
        Tap("Cola Zero", "row");
        Tap("Köp", "Köp");
        var screen = Tap("[1: -]", "+");
        Assert.Contains("[1: -]  2  [2: +]", screen);
        Assert.Contains("Varukorg (2)", screen);

        Tap("[1: -]", "-");
        screen = Command("back");
        Assert.Contains("Cola Zero  Coca-Cola, 150cl  20.90 kr  [9: -]  1", screen);
        Assert.Contains("Varukorg (1)", screen);
    }

    [Fact]
    public void ProductRow_BuyAddAndRemove_ChangeTheQuantityAndCartCount_AndVibrateOnAdd()
    {
        Start();
        // Vibrations is a static count across tests, so this takes a baseline. Köp and + are two
        // adds, giving +2.
        var vibrations = Phone.Haptics.Vibrations;
        Tap("Julmust", "Köp");
        Tap("Julmust", "+");
        Assert.Equal(vibrations + 2, Phone.Haptics.Vibrations);

        var screen = Tap("Julmust", "-");
        Assert.Contains("Julmust  Apotekarnes, 140cl  25.50 kr  [15: -]  1", screen);
        Assert.Contains("Varukorg (1)", screen);
        // Removing the last unit brings the Köp button back in place of the quantity controls.
        Assert.Contains("Julmust  Apotekarnes, 140cl  25.50 kr  [15: Köp]", Tap("Julmust", "-"));
    }

    [Fact]
    public void Scan_OpensTheProductByEan_AddingItWhileTheAutoAddSwitchIsOn()
    {
        Start();
        Command("tab 2");
        // Typing a code into the scanner entry completes it like a scan. The switch starts on, so
        // the product is also added.
        var screen = Tap("Streckkod", "", "7310000000023");
        Assert.Contains("Havredryck", screen);
        Assert.Contains("[1: -]  1  [2: +]", screen);
        Assert.Contains("Varukorg (1)", screen);

        Command("back");
        Command("back");
        // Tapping the switch turns auto-add off, so the next scan only opens the product and the
        // cart stays at 1.
        Tap("Lägg skannade", "on");
        Tap("Skanna]", "Skanna");
        screen = Tap("Streckkod", "", "7310000000024");
        Assert.Contains("Mellanmjölk", screen);
        Assert.Contains("[1: Köp]", screen);
        Assert.Contains("Varukorg (1)", screen);
    }

    [Fact]
    public void Cart_ListsEachShopCheapestFirst_AndEmptyCartEmptiesItEverywhere()
    {
        Start();
        Tap("Apelsinjuice", "Köp");
        Tap("Havredryck", "Köp");
        var screen = Command("tab 3");
        // Sorted by total, so 35.30 comes before 35.60, which comes before 39.40.
        Assert.Matches(@"Matkassen  35.30 kr.*\n.*Hörnbutiken  35.60 kr.*\n.*Snabbhandeln  39.40 kr", screen);

        screen = Tap("===", "Töm");
        Assert.Contains("Varukorgen är tom", screen);
        Assert.Contains("Varukorg (0)", screen);
        // Emptying also resets every product row, and the restart below shows the server's cart is
        // empty too.
        Assert.All(Products.Products, p => Assert.Equal(0, p.Quantity));
        Assert.Contains("Varukorg (0)", Start().Settle());
    }

    [Fact]
    public void WebShopCart_ShowsReplacements_ChangesQuantities_AndTransfersTheCart()
    {
        Start();
        Tap("Apelsinjuice", "Köp");
        Tap("Havredryck", "Köp");
        Command("tab 3");
        var screen = Tap("Hörnbutiken", "Visa");
        // This shop has no Havredryck, so it offers Mellanmjölk in its place.
        Assert.Contains("Havredryck  Oatly, 100cl  ersatt med Mellanmjölk  Arla, 150cl  19.50 kr", screen);

        screen = Tap("Apelsinjuice", "+");
        Assert.Contains("Apelsinjuice  Bravo, 100cl  16.10 kr  [2: -]  2", screen);
        // 2 × 16.10 + 19.50 for the replacement gives 51.70.
        Assert.Contains("Totalt 51.70 kr", screen);
        // Going from 1 to 0 removes the row.
        Assert.DoesNotContain("Havredryck", Tap("Havredryck", "-"));

        Tap("Överför", "Överför");
        // The token is the anonymous user's id, and Hörnbutiken's webshop id is 3.
        Assert.Equal("https://www.shop.example/purchase/transfercart?token=" + AppHelper.AnonymousUserId + "&webshopId=3",
            _phone.Platform.OpenedUris.Last().ToString());
    }

    [Fact]
    public void Settings_ShowTheStoredPostalCode_AndANewCodeReplacesTheDeliveryList()
    {
        Start();
        Command("tab 4");
        // "____" is how the empty postal code entry is drawn.
        var screen = Tap("____", "", "11432");
        Assert.Matches(@"Snabbhandeln  DeliveryAndPickup.*\n.*Matkassen  OnlyDelivery.*\n.*Hörnbutiken  OnlyPickup", screen);

        // Restarting shows the code and the delivery list come from storage and the server.
        Start();
        screen = Command("tab 4");
        Assert.Contains("[1: 11432]", screen);
        Assert.Contains("Matkassen  OnlyDelivery", screen);
    }

    [Fact]
    public void Settings_AShortCodeSendsNothing_AndTheServersErrorIsShown()
    {
        Start();
        Command("tab 4");
        Assert.Contains("[2: row] Snabbhandeln  NoDelivery", Tap("____", "", "54321"));

        // Four digits are too short to send, so there is no error and the list is unchanged.
        var screen = Tap("54321", "", "1234");
        Assert.DoesNotContain("giltigt", screen);
        screen = Tap("1234", "", "12a45");
        // Five characters are sent, the server rejects them, and the previous list stays.
        Assert.Contains("Postnumret är inte giltigt", screen);
        Assert.Contains("Snabbhandeln  NoDelivery", screen);
        Start();
        // Neither rejected value replaced the stored code.
        Assert.Contains("[1: 54321]", Command("tab 4"));
    }

    [Fact]
    public void Scan_AnUnknownCodeShowsThePlaceholderWithTheCode_AndHidesBothButtonsUntilAFoundProductLoads()
    {
        Start();
        Command("tab 2");
        var screen = Tap("Streckkod", "", "999");

        Assert.Contains("(image NotFound.png)\nProdukten hittades inte :-(\n999\n", screen);
        Assert.DoesNotContain("[1:", screen);

        var details = ((ProductDetailsPage)_phone.Shown).ViewModel;
        // Loading a found EAN after a not-found one restores the buttons. Auto-add is on, so the
        // quantity is 1.
        _phone.MainThread.Post(async _ => await details.Load("7310000000024"), null);
        Assert.Contains("Mellanmjölk\nArla, 150cl\n[1: -]  1  [2: +]", _phone.Settle());
        // Loading by id after a failed EAN load shows the product with Köp, since that path does
        // not add to the cart.
        _phone.MainThread.Post(async _ => { await details.Load("999"); await details.Load(1); }, null);
        Assert.Contains("Apelsinjuice\nBravo, 100cl\n16.10 kr\n[1: Köp]", _phone.Settle());
    }

    [Fact]
    public void Search_AShortKeyClearsTheList_AndANewerSearchDropsAnOlderOnesResults()
    {
        Start();
        Tap("Kampanjer", "Filter");
        Tap("search", "search", "schweppes");
        // A one-letter key is too short to search and empties the list.
        Assert.DoesNotContain("row]", Tap("search", "search", "s"));

        var products = AppHelper.SearchProducts.ViewModel.Products;
        _phone.MainThread.Post(async _ =>
        {
            var older = products.Search("cola");
            Thread.Sleep(500); // the older reply arrives before the newer search starts
            await products.Search("schweppes");
            // The older search is awaited last, and its results must not replace the newer ones.
            await older;
        }, null);
        _phone.MainThread.RunUntilIdle();
        Assert.Equal(new[] { "Tonic", "Ginger ale" }, products.Products.Select(p => p.Product.Name));
    }

    [Fact]
    public void WebShopCart_KeepsRowsByProductId_UpdatingKeptRowsAndRemovingGoneOnes()
    {
        var model = new WebShopCartViewModel();
        model.Cart = new WebShopCartModel { CartItems = new() { new() { ProductId = 1, Quantity = 1 }, new() { ProductId = 2 } } };
        var kept = model.CartItems[0];

        // Product 2 is gone, product 3 is new, and product 1 is kept with quantity 4.
        model.Cart = new WebShopCartModel { CartItems = new() { new() { ProductId = 3 }, new() { ProductId = 1, Quantity = 4 } } };

        // The kept row stays first and the new row follows, whatever order the new cart lists them
        // in.
        Assert.Equal(new[] { 1, 3 }, model.CartItems.Select(r => r.CartItem.ProductId));
        // The row object is reused, not rebuilt.
        Assert.Same(kept, model.CartItems[0]);
        Assert.Equal(4, kept.CartItem.Quantity);
    }
}
