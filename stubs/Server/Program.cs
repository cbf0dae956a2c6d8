// Working replacement of the company server for the App2 transfer protocol.
// Usage: dotnet run --project stubs/Server -- [--urls https://127.0.0.1:PORT] [--daten FOLDER] [--zertifikat FILE.pem]
//   --urls        where it listens (default https://127.0.0.1:5443; port 0 picks a free port, logged as "Now listening on: ...")
//   --daten       folder with stammdaten.json and the files it lists under Dateien/ (default: beside the program)
//   --zertifikat  file for the PEM of the self-signed certificate made at start (or env SERVER_ZERTIFIKAT_PEM);
//                 trust it with SSL_CERT_FILE=FILE.pem or curl --cacert FILE.pem
// Every /App2Services request needs firmenId and kennwort (plain text) in the query: unknown company -> 401
// (empfangeUrl answers url "127.0.0.1"), wrong password -> 401. GET /test/gehalten shows all that the app posted;
// POST /test/ausfall?an=true|false makes the server drop every /App2Services connection, as one that is down;
// POST /test/urlaubsantrag?uuid=..&antragstatus=..&genehmiger=..&bemerkung=.. decides a held leave request as the office.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;

namespace Fentetor.Server
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
			builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
			string datenordner = builder.Configuration["daten"] ?? AppContext.BaseDirectory;
			string pemPfad = builder.Configuration["zertifikat"] ?? Environment.GetEnvironmentVariable("SERVER_ZERTIFIKAT_PEM");
			if (string.IsNullOrEmpty(builder.Configuration["urls"]))
			{
				builder.WebHost.UseUrls("https://127.0.0.1:5443");
			}
			X509Certificate2 zertifikat = Zertifikat.Erzeuge(pemPfad);
			builder.WebHost.ConfigureKestrel(k => k.ConfigureHttpsDefaults(h => h.ServerCertificate = zertifikat));

			JObject daten = LeseJson(File.ReadAllBytes(Path.Combine(datenordner, "stammdaten.json")));
			string firmenId = (string)daten["firma"]["id"];
			string kennwort = (string)daten["firma"]["kennwort"];
			var stammdaten = (JObject)daten["stammdaten"];
			List<JObject> dateien = daten["dateien"].Select(d => new JObject((JObject)d)
			{
				["daten"] = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(datenordner, "Dateien", (string)d["dateiname"]))),
			}).ToList();
			var speicher = new Speicher(stammdaten);
			bool ausgefallen = false;

			WebApplication app = builder.Build();

			app.Use(async (ctx, weiter) =>
			{
				if (ctx.Request.Path.StartsWithSegments("/App2Services"))
				{
					if (ausgefallen)
					{
						ctx.Abort();
						return;
					}
					bool firmaBekannt = ctx.Request.Query["firmenId"] == firmenId;
					if (!firmaBekannt && ctx.Request.Path.StartsWithSegments("/App2Services/allgemein/empfangeUrl"))
					{
						await Antworte(new JObject { ["empfangeUrl"] = new JObject { ["url"] = "127.0.0.1" } }).ExecuteAsync(ctx);
						return;
					}
					if (!firmaBekannt || ctx.Request.Query["kennwort"] != kennwort)
					{
						ctx.Response.StatusCode = StatusCodes.Status401Unauthorized;
						return;
					}
				}
				await weiter();
			});

			// The app takes "https://" + url as base address for the rest of its batch.
			app.MapGet("/App2Services/allgemein/empfangeUrl", (HttpContext ctx) =>
				Antworte(new JObject { ["empfangeUrl"] = new JObject { ["url"] = ctx.Request.Host.Host + ":" + ctx.Connection.LocalPort } }));

			app.MapPost("/App2Services/eingabedaten", async (HttpRequest r) =>
			{
				using (var leser = new BsonDataReader(new MemoryStream(await LeseKoerper(r))))
				{
					speicher.NimmEingabedaten(JObject.Load(leser));
				}
				return Results.NoContent();
			});

			// Always the complete master data, one object a section, whatever neuerAls says (the app replaces whole tables).
			app.MapGet("/App2Services/stammdaten", () =>
				Antworte(new JArray(stammdaten.Properties().Select(p => new JObject(new JProperty(p.Name, p.Value))))));

			app.MapPost("/App2Services/bewegungsdaten", async (HttpRequest r) =>
			{
				speicher.NimmErfassungsdaten(LeseJson(await LeseKoerper(r)));
				return Results.NoContent();
			});

			app.MapGet("/App2Services/bewegungsdaten", (HttpRequest r) =>
				Antworte(speicher.Bewegungsdaten(int.Parse(r.Query["geraeteId"]), Zahl(r.Query["urlaubsantraegeNeuerAls"]))));

			// neuerAls and CreatedAt are Unix ticks; the app replaces all its resource files with the list it gets.
			app.MapGet("/App2Services/dateien", (HttpRequest r) =>
			{
				long neuerAls = Zahl(r.Query["neuerAls"]) ?? 0;
				return dateien.Any(d => (long)d["CreatedAt"] > neuerAls)
					? Antworte(new JObject { ["dateien"] = new JArray(dateien) })
					: Results.StatusCode(StatusCodes.Status304NotModified);
			});

			app.MapPost("/App2Services/medien", async (HttpRequest r) =>
			{
				speicher.NimmMedien(LeseJson(await LeseKoerper(r)));
				return Results.NoContent();
			});

			app.MapGet("/App2Services/anwesenheitsliste", (HttpRequest r) =>
				Antworte(speicher.Anwesenheitsliste((int)(Zahl(r.Query["tageZurueck"]) ?? 0))));

			app.MapGet("/App2Services/zeitdaten", (HttpRequest r) =>
				Antworte(speicher.Zeitdaten(int.Parse(r.Query["mitarbeiterId"]), Datum(r.Query["vonDatum"]), Datum(r.Query["bisDatum"]))));

			app.MapGet("/test/gehalten", () => Antworte(speicher.Gehalten()));

			app.MapPost("/test/ausfall", (HttpRequest r) =>
			{
				ausgefallen = r.Query["an"] == "true";
				return Results.NoContent();
			});

			// The office's decision on a leave request, for tests: the app gets it with the next bewegungsdaten.
			app.MapPost("/test/urlaubsantrag", (HttpRequest r) =>
			{
				speicher.EntscheideUrlaubsantrag(r.Query["uuid"], r.Query["antragstatus"], r.Query["genehmiger"], r.Query["bemerkung"]);
				return Results.NoContent();
			});

			app.Run();
		}

		private static IResult Antworte(JToken inhalt) => Results.Text(inhalt.ToString(Formatting.None), "application/json; charset=utf-8");

		private static long? Zahl(string text) => long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long zahl) ? zahl : null;

		private static DateTime Datum(string text) => DateTime.ParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture);

		/// <summary>
		/// The request body, unpacked when the app sent it with Content-Encoding gzip (medien).
		/// </summary>
		private static async Task<byte[]> LeseKoerper(HttpRequest r)
		{
			Stream quelle = r.Headers.ContentEncoding.ToString().Contains("gzip") ? new GZipStream(r.Body, CompressionMode.Decompress) : r.Body;
			var puffer = new MemoryStream();
			await quelle.CopyToAsync(puffer);
			return puffer.ToArray();
		}

		/// <summary>
		/// Dates stay text as sent (DateParseHandling.None), so answers carry the app's own formats back.
		/// </summary>
		private static JObject LeseJson(byte[] inhalt)
		{
			using (var leser = new JsonTextReader(new StreamReader(new MemoryStream(inhalt))) { DateParseHandling = DateParseHandling.None })
			{
				return JObject.Load(leser);
			}
		}
	}
}
