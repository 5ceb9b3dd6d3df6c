// Stand-in for the shop's REST server: `dotnet run --project stubs/ShopServer [url]`.
ShopServer.ShopServerApp.Build(args.FirstOrDefault() ?? "http://localhost:5080").Run();
