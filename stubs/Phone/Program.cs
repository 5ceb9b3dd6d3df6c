// Stand-in for the phone that hosts the app: `dotnet run --project stubs/Phone [api address]`,
// then one command a line from standard input.
using Zalrinor.Phone;

var phone = new Phone(args.FirstOrDefault());
Console.Write(phone.Settle());
for (var line = Console.ReadLine(); line != null && line.Trim() != "quit"; line = Console.ReadLine())
{
    Console.WriteLine("> " + line);
    try
    {
        phone.Command(line);
        Console.Write(phone.Settle());
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
    }
}
