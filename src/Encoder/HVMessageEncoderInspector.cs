/*
 * Client-side endpoint behavior and message inspector that stamps every outgoing request with the
 * stored name/value pairs, each as a SOAP header in HVMessageEncodingConstant.KeyNamespace. Adding
 * a pair named HVMessageEncodingConstant.KeyName is how a request carries the id the encoder looks
 * up. Replies and the dispatch side are left untouched.
 */
using System.Collections.Generic;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using MelsaVex.Helper.Logger;

namespace MelsaVex.Helper.Encoder
{
    public class HVMessageEncoderInspector : IClientMessageInspector, IEndpointBehavior
    {
        /// <summary>
        /// Maps header name to value. AddHeader overwrites an existing name, so each name appears
        /// at most once per request.
        /// </summary>
        private System.Collections.Hashtable headers = null;

        public HVMessageEncoderInspector()
        {
            headers = new System.Collections.Hashtable();
        }

        public void AddHeader(string name, string value)
        {
            if (headers.ContainsKey(name))
                headers[name] = value;
            else
                headers.Add(name, value);
        }

        public bool RemoveHeader(string name)
        {
            if (headers.ContainsKey(name))
            {
                headers.Remove(name);
                return true;
            }
            return false;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }

        /// <summary>
        /// Runs for each request. Entries whose value is the empty string are skipped, and changes
        /// made through AddHeader or RemoveHeader affect the next request sent. Returns null, so
        /// AfterReceiveReply gets no correlation state.
        /// </summary>
        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            string value = "";
            foreach (string name in headers.Keys)
            {
                value = headers[name] as string;
                if (value != "")
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGINFO, "HVMessageEncoderInspector.BeforeSendRequest",
                            "Add Header : {0}={1}", name, value);

                    request.Headers.Add(MessageHeader.CreateHeader(name, HVMessageEncodingConstant.KeyNamespace, value));
                }
            }
            return null;
        }

        #region IEndpointBehavior

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        /// <summary>
        /// Registers this very instance, so the headers it holds are shared by every request
        /// through the endpoint.
        /// </summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(this);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
            // nothing to do
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        #endregion
    }
}
