/*
 * Adds SOAP headers to every outgoing WCF client request. When the class is registered as an
 * endpoint behavior, ApplyClientBehavior adds this same instance to the client runtime's inspector
 * list. BeforeSendRequest then adds a header carrying SELSANIXClient.GetID, plus one header per
 * entry in the headers table, all in the HeaderNamespace namespace. The table starts with
 * ClientVersion, and AddHeader and RemoveHeader change it.
 */
using MelsaVex.Helper.Logger;
using System;
using System.Collections.Generic;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Description;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Collections;

namespace MelsaVex.Helper.Client
{
    public class SELSANIXMessageInspector : IClientMessageInspector, IEndpointBehavior
    {

        public static readonly string HeaderNamespace = "http://www.intel.com/";
        public static readonly string DefaultHeaderName = "DahsboardId";
        public static readonly string CacheHeaderName = "CacheData";
        public static readonly string SessionId = "SessionId";
        public static readonly string SessionKey = "SessionKey";
        public static readonly string SessionIV = "SessionIV";
        public static readonly string ClientVersion = "ClientVersion";
        public static readonly string SrcIps = "SrcIps";
        public static readonly string CheckReflector = "checkreflector";
		
        /// <summary>
        /// Maps a header name to a string value; Hashtable enumeration order is unspecified, so
        /// headers are not added in insertion order.
        /// </summary>
        private Hashtable headers;
        
        public SELSANIXMessageInspector()
        {
            headers = new Hashtable();
            headers.Add(ClientVersion, SELSANIXClient.Version);
        }

        /// <summary>
        /// Add additional header
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public void AddHeader(string name, string value)
        {
            // Adding a name that already exists overwrites its value, so each name yields at most
            // one header.
            if (headers.ContainsKey(name))
            {
                headers[name] = value;
            }
            else
            {
                headers.Add(name, value);
            }
        }

        /// <summary>
        /// Remove additional header
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool RemoveHeader(string name)
        {
            // Returns false when the name was absent, leaving the table unchanged.
            if (headers.ContainsKey(name))
            {
                headers.Remove(name);
                return true;
            }

            return false;
        }

        public void AfterReceiveReply(ref System.ServiceModel.Channels.Message reply, object correlationState)
        {
        }

        public object BeforeSendRequest(ref System.ServiceModel.Channels.Message request, IClientChannel channel)
        {
            string uuid = SELSANIXClient.GetID();
            // Without a client ID the request goes out with none of the headers, not even
            // ClientVersion.
            if (uuid == "")
            {
                SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGERROR, "SELSANIXMessageInspector.BeforeSendRequest", "No ClientID available");
                return null;
            }

            SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGINFO, "SELSANIXMessageInspector.BeforeSendRequest", "Add Default Header");

            MessageHeader hdr = MessageHeader.CreateHeader(DefaultHeaderName, HeaderNamespace, uuid);
            request.Headers.Add(hdr);

            //Add additional header
            string strHeaderValue = "";
            foreach (string name in headers.Keys)
            {
                strHeaderValue = headers[name] as string;
                // Entries whose value is an empty string are skipped, so AddHeader(name, "")
                // suppresses a header without removing it.
                if (strHeaderValue != "")
                {
                    SELSANIXLogger.GetLogger().Log(SELSANIXLogLevel.LOGINFO, "SELSANIXMessageInspector.BeforeSendRequest", "Add Header : {0}", name);
                    request.Headers.Add(MessageHeader.CreateHeader(name, HeaderNamespace, strHeaderValue));
                }
            }

            // No correlation state is needed, since AfterReceiveReply does nothing.
            return null;
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            // Because the behavior registers itself, this instance's header table is the one used
            // by every request on the endpoint.
            clientRuntime.MessageInspectors.Add(this);
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        public void Validate(ServiceEndpoint endpoint)
        {
        }
		
	
    }
}
