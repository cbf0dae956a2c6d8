/*
 * Sends a batch of web service requests one after another over a single HttpClient. Every batch
 * starts with a server URL lookup, and its answer replaces the gateway address for the requests
 * that follow. For each request the code builds the URI with the device credentials, writes a body
 * for POST or PUT and gzips it when asked to. It then checks the status, decodes the reply and
 * reports progress. Any exception empties the queue and is passed on to the caller.
 */
namespace Fentetor.BusinessLayer.WebServiceAccess
{
	using Fentetor.BusinessLayer.Domainmodel;
	using Fentetor.BusinessLayer.WebServiceAccess.Requests;
	using Fentetor.Utils.Extensions;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.IO.Compression;
	using System.Net;
	using System.Net.Http;
	using System.Net.Http.Headers;
	using System.Text;
	using System.Threading;
	using System.Threading.Tasks;

	public class WebServiceRequestHandler : IDisposable
	{
		private readonly HttpClient _httpClient;
		/// <summary>
		/// Shared by ProcessRequestsAsync and ProcessQueue; calls on one instance must not overlap,
		/// because both would dequeue from this same queue.
		/// </summary>
		private readonly Queue<IWebServiceRequest> _queue;
		private readonly int _firmenId;
		private readonly string _kennwort;
		private readonly int _geraeteId;
		private readonly EGeraetetyp _geraetetyp;
		private readonly int _swVersion;
		/// <summary>
		/// Starts at the gateway address. It is replaced by the looked-up server only while it
		/// still equals the gateway, so a URL set earlier through SetzeServerUrl is kept.
		/// </summary>
		private string _serverUrl;

		public WebServiceRequestHandler(int firmenId, string kennwort, int geraeteId, EGeraetetyp geraetetyp, int swVersion)
		{
			_httpClient = new HttpClient();
			_queue = new Queue<IWebServiceRequest>();
			_firmenId = firmenId;
			_kennwort = kennwort;
			_geraeteId = geraeteId;
			_geraetetyp = geraetetyp;
			_swVersion = swVersion;
			_serverUrl = EmpfangeUrlWebServiceRequest.AddressPrimaryGateway;
		}

		public void SetzeServerUrl(string url)
		{
			_serverUrl = url;
		}

		public async Task ProcessRequestsAsync(IReadOnlyCollection<IWebServiceRequest> requests, IProgress<ProgressReport> progressReceiver, CancellationToken token)
		{
			// EmpfangeUrlWebServiceRequest an den Anfang der Warteschlange stellen
			_queue.Enqueue(new EmpfangeUrlWebServiceRequest());

			// Requests der Warteschlange hinzufügen
			foreach (IWebServiceRequest request in requests)
			{
				_queue.Enqueue(request);
			}

			try
			{
				await ProcessQueue(progressReceiver, token);
			}
			catch
			{
				// Drops the requests not yet sent, so the next call does not send them again after
				// its own lookup.
				_queue.Clear();
				throw;
			}
		}

		private async Task ProcessQueue(IProgress<ProgressReport> progressReceiver, CancellationToken token)
		{
			// MaxStep includes the lookup, so three requests give 4. The same instance is updated
			// and reported at each step.
			ProgressReport progress = new ProgressReport
			{
				MaxStep = _queue.Count,
			};

			while (_queue.Count > 0)
			{
				token.ThrowIfCancellationRequested();
				IWebServiceRequest r = _queue.Dequeue();

				HttpRequestMessage request = new HttpRequestMessage
				{
					RequestUri = CreateRequestUri(r),
					Method = RequestToHttpMethod(r.Method)
				};

				if (r.Method == ERequestMethod.PUT || r.Method == ERequestMethod.POST)
				{
					// Serializing leaves the position at the end, so the stream must be rewound
					// here; otherwise the body, compressed or not, would be sent empty.
					MemoryStream ms = new MemoryStream();
					await r.SerializeRequestIntoStreamAsync(ms);
					ms.Seek(0, SeekOrigin.Begin);

					if (r.Compress)
					{
						request.Content = await CompressAsync(ms);
					}
					else
					{
						request.Content = new StreamContent(ms);
					}

					request.Content.Headers.ContentType = new MediaTypeHeaderValue(r.ContentType);
				}

				HttpResponseMessage response = await _httpClient.SendAsync(request, token);

				// 200, 204 and 304 count as success. 401 becomes an authentication error with code
				// 3, and every other status a WebServiceAccessException.
				if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.NoContent && response.StatusCode != HttpStatusCode.NotModified)
				{
					if (response.StatusCode == HttpStatusCode.Unauthorized)
					{
						// Token ungültig => erneut einloggen
						throw new WebServiceAuthenticationException(3, "");
					}

					throw new WebServiceAccessException(response.StatusCode, response.ReasonPhrase, request.Content?.ToString(), response.Headers?.ToString(), response.Content?.ToString());
				}

				// Stored for every accepted reply, so a request can tell a 304 or 204 apart from a
				// reply that carries data.
				r.ResponseCode = response.StatusCode;
				if (response.StatusCode != HttpStatusCode.NotModified && response.StatusCode != HttpStatusCode.NoContent)
				{
					// Inhalt nur decodieren, falls etwas empfangen wurde
					string content = await response.Content.ReadAsStringAsync();
					r.DecodeJsonResponse(content);
				}

				if (r is EmpfangeUrlWebServiceRequest url && _serverUrl.Equals(EmpfangeUrlWebServiceRequest.AddressPrimaryGateway))
				{
					_serverUrl = "https://" + url.EmpfangeneUrl;
				}

				r.ProcessResponse();

				progress.CurrentStep++;
				progress.CurrentStepName = r.GetType().Name;
				progressReceiver.Report(progress);
			}
		}

		/// <summary>
		/// Die GRZ-Request-Parameter kommen nach den eigentlichen Parameters als Query-String. z.B.:
		/// https://primary-gateway.timeservice.example/App2Services/eingabedaten?requestTimeStamp=1473247717999&modus=MODUS&firmenId=12345&kennwort=PASSWORD&geraeteId=1&softwareVersion=1&geraeteTyp=2
		/// </summary>
		/// <param name="r">GrzRequest</param>
		/// <returns>Vollständige Uri</returns>
		private Uri CreateRequestUri(IWebServiceRequest r)
		{
			// The device ID and type set on a request take precedence over the handler's values.
			// Only the password and the extra parameters are escaped.
			string uncodedString = $"&firmenId={_firmenId}&kennwort={Uri.EscapeDataString(_kennwort ?? string.Empty)}&geraeteId={r.GeraeteId ?? _geraeteId}&geraeteTyp={(int)(r.Geraetetyp ?? _geraetetyp)}&softwareVersion={_swVersion}";

			StringBuilder sb = new StringBuilder();
			// The address falls back to _serverUrl when the request has none, and the timestamp is
			// the current UTC time in milliseconds.
			sb.AppendFormat("{0}{1}?requestTimeStamp={2}&modus={3}{4}", r.Address ?? _serverUrl, r.UriPath, DateTime.UtcNow.ToUnixTimestampMillis(), r.Modus, uncodedString);

			Dictionary<string, string> additionalParameters = r.AdditionalQueryStringCollection;
			if (additionalParameters != null)
			{
				foreach (KeyValuePair<string, string> pair in additionalParameters)
				{
					// For example, the pair tageZurueck/7 appends &tageZurueck=7; a null value is
					// sent as an empty one.
					sb.Append("&").Append(Uri.EscapeDataString(pair.Key)).Append("=").Append(Uri.EscapeDataString(pair.Value ?? string.Empty));
				}
			}

			return new Uri(sb.ToString());
		}

		private static async Task<StreamContent> CompressAsync(Stream streamIn)
		{
			MemoryStream msout = new MemoryStream();
			// leaveOpen keeps msout usable, and leaving the using block writes the gzip trailer
			// before the position is reset.
			using (GZipStream gzipStream = new GZipStream(msout, CompressionMode.Compress, true))
			{
				await streamIn.CopyToAsync(gzipStream);
				await gzipStream.FlushAsync();
			}

			msout.Position = 0;
			StreamContent content = new StreamContent(msout);
			content.Headers.Add("Content-Encoding", "gzip");

			return content;
		}

		private static HttpMethod RequestToHttpMethod(ERequestMethod request)
		{
			switch (request)
			{
				case ERequestMethod.POST:
					return HttpMethod.Post;
				case ERequestMethod.GET:
					return HttpMethod.Get;
				case ERequestMethod.PUT:
					return HttpMethod.Put;
				case ERequestMethod.DELETE:
					return HttpMethod.Delete;
			}

			// Any value not matched above falls back to GET.
			return HttpMethod.Get;
		}

		public void Dispose()
		{
			_httpClient.Dispose();
		}
	}
}
