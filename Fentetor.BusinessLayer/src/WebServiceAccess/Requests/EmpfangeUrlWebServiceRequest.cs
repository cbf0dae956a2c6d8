namespace Fentetor.BusinessLayer.WebServiceAccess.Requests
{
	using Fentetor.BusinessLayer.Domainmodel;
	using Newtonsoft.Json.Linq;

	public class EmpfangeUrlWebServiceRequest : WebServiceRequestBase
	{
		/// <summary>The gateway; the environment variable FENTETOR_GATEWAY points a run at another one.</summary>
		internal static readonly string AddressPrimaryGateway =
			System.Environment.GetEnvironmentVariable("FENTETOR_GATEWAY") ?? "https://primary-gateway.timeservice.example";
		private string _empfangeneUrl;

		public string EmpfangeneUrl => _empfangeneUrl;
		public override string Address => AddressPrimaryGateway;
		public override string UriPath => "/App2Services/allgemein/empfangeUrl";
		public override ERequestMethod Method => ERequestMethod.GET;
		public override string ContentType => ContentTypeJson;

		public override void DecodeJsonResponse(string content)
		{
			try
			{
				JObject jObject = JObject.Parse(content);
				// Eigentliche Response befindet sich im Parameter "empfangeUrl"
				_empfangeneUrl = (string)jObject["empfangeUrl"]["url"];

				if (_empfangeneUrl == "127.0.0.1")
				{
					// Diese Firmen-ID ist unbekannt
					throw new WebServiceFirmaUnbekanntException("Response: " + content);
				}
			}
			catch (Newtonsoft.Json.JsonReaderException)
			{
				//das ist von FentetorMob nicht erreichbar
				throw new WebServiceNotReachableException("Response: " + content);
			}
		}
	}
}
