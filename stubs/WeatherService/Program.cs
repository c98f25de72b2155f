// Stand-in for the online weather service that the weather plug-in queries. A small HTTP server:
//   GET /locations?q=TEXT       one line "id|name" per place of its list whose name holds TEXT
//   GET /forecast?location=ID   one line "yyyy-MM-dd|min|max|condition" per day, five days from
//                               today, in degrees Celsius, computed from the place and the date.
// Start: dotnet run --project stubs/WeatherService [-- http://localhost:8642/]
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;

string prefix = args.Length > 0 ? args[0] : "http://localhost:8642/";
var places = new (string Name, double Latitude)[]
{
    ("Tel Aviv - Yafo , Israel", 32.1), ("Jerusalem , Israel", 31.8), ("Berlin , Germany", 52.5),
    ("Munich , Germany", 48.1), ("Hamburg , Germany", 53.6), ("Vienna , Austria", 48.2),
    ("Zurich , Switzerland", 47.4), ("Paris , France", 48.9), ("London , United Kingdom", 51.5),
    ("New York , United States", 40.7), ("Los Angeles , United States", 34.1), ("Sydney , Australia", -33.9),
    ("Cape Town , South Africa", -33.9), ("Reykjavik , Iceland", 64.1), ("Singapore , Singapore", 1.3),
};

var listener = new HttpListener();
listener.Prefixes.Add(prefix);
listener.Start();
Console.WriteLine("Weather service stand-in listening on " + prefix);
while (true)
{
    var context = listener.GetContext();
    string answer;
    int status = 200;
    switch (context.Request.Url.AbsolutePath.TrimEnd('/'))
    {
        case "/locations":
            string text = context.Request.QueryString["q"] ?? "";
            answer = string.Concat(places.Select((p, id) => (p, id))
                .Where(x => x.p.Name.Contains(text, StringComparison.OrdinalIgnoreCase))
                .Select(x => x.id + "|" + x.p.Name + "\n"));
            break;
        case "/forecast":
            if (int.TryParse(context.Request.QueryString["location"], out int location) && location >= 0 && location < places.Length)
                answer = string.Concat(Enumerable.Range(0, 5).Select(day => Forecast(location, places[location].Latitude, DateTime.Today.AddDays(day))));
            else
                (status, answer) = (404, "unknown location\n");
            break;
        default:
            (status, answer) = (404, "not found\n");
            break;
    }
    byte[] body = Encoding.UTF8.GetBytes(answer);
    context.Response.StatusCode = status;
    context.Response.ContentType = "text/plain; charset=utf-8";
    context.Response.OutputStream.Write(body, 0, body.Length);
    context.Response.Close();
}

// The mean temperature falls with the latitude and follows the season of the hemisphere; the
// day's spread and its weather come from a hash of the place and the date.
static string Forecast(int location, double latitude, DateTime date)
{
    double season = Math.Cos(2 * Math.PI * (date.DayOfYear - 200) / 365.0) * Math.Sign(latitude) * Math.Abs(latitude) / 90 * 18;
    int hash = (int)((uint)(location * 7919 + date.Year * 367 + date.DayOfYear) * 2654435761u % 1000);
    double mean = 28 - 0.45 * Math.Abs(latitude) + season + (hash % 7 - 3);
    double spread = 4 + hash % 6;
    string[] conditions = mean < 1 ? new[] { "Snow", "Cloudy" } : new[] { "Sunny", "Cloudy", "Rain", "Sunny" };
    return string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd}|{1:0}|{2:0}|{3}\n",
        date, mean - spread / 2, mean + spread / 2, conditions[hash / 10 % conditions.Length]);
}
