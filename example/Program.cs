// Example host: does the host's part for one request and prints the answer.
// Usage: dotnet run --project example -- EPKey [Header=Value ...]
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using TALNEREN.GetJALNEVIKLoadData.API;

Directory.SetCurrentDirectory(AppContext.BaseDirectory); // Init reads appSettings.json from the working folder
var plugin = new GetLoadData();
plugin.Init(new Sympraxis.Common.ConfigurationManager(), string.Empty, 0, string.Empty);
var request = new HttpRequestMessage();
foreach (var header in args.Skip(1).Select(arg => arg.Split('=', 2)))
    request.Headers.Add(header[0], header[1]);
var response = plugin.ProcessRequest("GET", args[0], request);
Console.WriteLine((int)response.StatusCode + " " + response.StatusCode);
foreach (var name in new[] { "Status", "ErrorMessage" })
    if (response.Headers.TryGetValues(name, out var values))
        Console.WriteLine(name + ": " + string.Join(", ", values));
Console.WriteLine(response.Content.ReadAsStringAsync().Result);
