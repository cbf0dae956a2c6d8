/*
 * Describes one web service call: its target (address, path, extra query entries), its method and
 * encoding, the device sending it, and the handling of the reply. The body is written to a stream
 * asynchronously, JSON replies go to DecodeJsonResponse, and ProcessResponseEvent passes the
 * request itself to subscribers.
 */
#region

using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Fentetor.BusinessLayer.Domainmodel;

#endregion

namespace Fentetor.BusinessLayer.WebServiceAccess.Requests
{
    public delegate void ProcessResponseHandler(IWebServiceRequest request);

    public interface IWebServiceRequest
    {
        string Address { get; }
        string UriPath { get; }
        ERequestMethod Method { get; }
        string ContentType { get; }
        string Modus { get; }
        bool Compress { get; }
        int? GeraeteId { get; }
        EGeraetetyp? Geraetetyp { get; }
        Dictionary<string, string> AdditionalQueryStringCollection { get; }
        /// <summary>
        /// The only settable member, so the calling side can record the HTTP status of the reply on
        /// the request.
        /// </summary>
        HttpStatusCode ResponseCode { get; set; }

        Task SerializeRequestIntoStreamAsync(Stream stream);
        void DecodeJsonResponse(string content);
        void ProcessResponse();

        event ProcessResponseHandler ProcessResponseEvent;
    }
}
