/*
 * WCF SOAP client for two remote calls, an e-signature completion and an image upload. The calls
 * go over HTTPS to the HttpClient's base address. The binding itself carries no client
 * credentials; the only authentication comes from the endpoint behavior that the constructor adds
 * with the given user name and password.
 */
using System;
using System.Threading.Tasks;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.Net.Http;
using Vallalor.Babel;
using SapWasOriginSOAP;

namespace PellaLix.Session.http
{
    public class SapHttpClientOriginProtocol : ClientBase<RfcPortType>, RfcPortType
    {
        public HttpClient HttpClient { get; }

        /// <summary>
        /// Läuft jetzt ausschließlich über BASIC AUTH
        /// </summary>
        public SapHttpClientOriginProtocol(HttpClient httpClient, string username, string password)
            : base(CreateBinding(), new EndpointAddress(httpClient.BaseAddress))
        {
            // The HttpClient is only stored and exposed. The SOAP calls below go through the WCF
            // channel, which uses only its BaseAddress, so that address must be set.
            HttpClient = httpClient;

            // Nur noch ein einziger Endpoint Behavior, der "Authorization" zwingend setzt
            Endpoint.EndpointBehaviors.Add(
                new HttpBasicAuthEndpointBehavior(username, password)
            );
        }

        private static BasicHttpBinding CreateBinding()
        {
            var binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
            // 1,000,000 ms is 1000 seconds, about 16.7 minutes, for both send and receive.
            binding.SendTimeout = TimeSpan.FromMilliseconds(1000000);
            binding.ReceiveTimeout = TimeSpan.FromMilliseconds(1000000);

            binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
            return binding;
        }

        public virtual System.Threading.Tasks.Task<Z_MCT_SOAP_COMPLETE_ESIGNResponse> Z_MCT_SOAP_COMPLETE_ESIGNAsync(Z_MCT_SOAP_COMPLETE_ESIGNRequest request) {
            return base.Channel.Z_MCT_SOAP_COMPLETE_ESIGNAsync(request);
        }
        
        public virtual System.Threading.Tasks.Task<Z_MCT_SOAP_COMPLETE_UPLOAD_IMGResponse> Z_MCT_SOAP_COMPLETE_UPLOAD_IMGAsync(Z_MCT_SOAP_COMPLETE_UPLOAD_IMGRequest request) {
            return base.Channel.Z_MCT_SOAP_COMPLETE_UPLOAD_IMGAsync(request);
        }
    }
}
