using System;
using System.Threading.Tasks;

using Galvitor.Acs.Core.Http;
using Galvitor.Model;
using Galvitor.Utils;

namespace Galvitor.Acs.Core.Events
{
    /// <summary>
    /// Request Event Args
    /// </summary>
    public class RequestEventArgs : EventArgs
    {
        private readonly DefaultAcsClient defaultAcsClient;
        private readonly string requestJson;
        private readonly Topic topic;

        /// <summary>
        /// ctsor
        /// </summary>
        /// <param name="request"></param>
        /// <param name="topic"></param>
        /// <param name="client"></param>
        public RequestEventArgs(string request, Topic topic, object client)
        {
            this.requestJson = request;
            this.topic = topic;
            // The cast fails at construction if client is not a DefaultAcsClient. A null client
            // passes here but fails later in ResponseAsync.
            defaultAcsClient = (DefaultAcsClient)client;
        }

        /// <summary>
        /// REQUEST TOPIC
        /// </summary>
        public Topic Topic => topic;

        /// <summary>
        /// REQUEST JSON
        /// </summary>
        public string RequestJson => requestJson;

        /// <summary>
        /// ResponseAsync
        /// </summary>
        public async Task ResponseAsync(string response)
        {
            // This changes the Topic object held by this instance, so later reads of Topic also
            // see Reply set. The flag is set before ToString so that the reply topic is the one
            // published.
            topic.Reply = true;
            await defaultAcsClient.PublishAsync(topic.ToString(), response);
        }
    }

    /// <summary>
    /// Request Event Args
    /// </summary>
    public class RequestEventArgs<Request, Response> : RequestEventArgs
        where Request : IRequest where Response : IResponse
    {

        private readonly Request requestModel;
        private readonly Method method;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="request"></param>
        /// <param name="topic"></param>
        /// <param name="client"></param>
        public RequestEventArgs(string request, Topic topic, object client) : base(request, topic, client)
        {
            // The request is parsed here in the constructor, so a malformed request or bad method
            // fails at event creation.
            requestModel = DynamicJson.Parse(request);
            method = Method.Parse(requestModel.method);

        }

        /// <summary>
        /// ResponseAsync
        /// </summary>
        /// <param name="response"></param>
        public async Task ResponseAsync(Response response)
        {
            // The text published is whatever Response.ToString returns, so that override must
            // produce the wire payload.
            await ResponseAsync(response.ToString());
        }


        /// <summary>
        /// Method
        /// </summary>
        public Method Method => method;

        /// <summary>
        /// Request
        /// </summary>
        public Request RequestModel => requestModel;
    }

}
