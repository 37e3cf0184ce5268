using System;

using Galvitor.Acs.Core.Http;
using Galvitor.Model;
using Galvitor.Utils;

namespace Galvitor.Acs.Core.Events
{
    /// <summary>
    /// Response Event Args
    /// </summary>
    public class ResponseEventArgs:EventArgs
    {
        private readonly string responseJson;
        private readonly Topic topic;

        /// <summary>
        /// ctsor
        /// </summary>
        /// <param name="response"></param>
        /// <param name="topic"></param>
        public ResponseEventArgs(string response,Topic topic)
        {
            this.responseJson = response;
            this.topic = topic;
        }

        /// <summary>
        /// TOPIC
        /// </summary>
        public Topic Topic => topic;

        /// <summary>
        /// RESPONSE
        /// </summary>
        public string ResponseJson => responseJson;
    }

    /// <summary>
    /// Response Event Args
    /// </summary>
    public class ResponseEventArgs<Response>:ResponseEventArgs 
        where Response : IResponse
    {
        private readonly Response responseModel;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="response"></param>
        /// <param name="topic"></param>
        public ResponseEventArgs(string response,Topic topic):base(response,topic)
        {
            // The response is parsed here in the constructor, so parse errors surface at event
            // creation. The raw text stays available through ResponseJson.
            responseModel = DynamicJson.Parse(response);
        }

        /// <summary>
        /// RESPONSE MODEL
        /// </summary>
        public Response ResponseModel => responseModel;
    }

}
