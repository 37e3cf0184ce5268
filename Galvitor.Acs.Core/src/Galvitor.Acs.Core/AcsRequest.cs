/*
 * Parses a request's JSON once to read its method, keeps the raw text, and builds routing topics
 * from that method and the device options. The request topic is built once and stored; the reply
 * topic is built on demand.
 */
using Galvitor.Model;
using Galvitor.Acs.Core.Http;

namespace Galvitor.Acs.Core
{
    public class AcsRequest
    {
        private IDeviceOptions deviceOptions;

        private string method;

        private Topic topic;

        private string requestJson;

        /// <summary>
        /// The IRequest is turned into text with ToString and passed to the string constructor, so
        /// both paths store and parse the same JSON.
        /// </summary>
        public AcsRequest(IRequest request, IDeviceOptions deviceOptions) : this(request.ToString(), deviceOptions)
        {
        }

        public AcsRequest(string request, IDeviceOptions deviceOptions)
        {
            Request r = Model.ModelBase.Parse(request);
            this.requestJson = request;
            this.deviceOptions = deviceOptions;
            this.method = r.method;
            // This must come last because getTopic reads method and deviceOptions, which are
            // assigned above.
            this.topic = this.getTopic();
        }

        public Topic Topic
        {
            get
            {
                return this.topic;
            }
        }

        public Topic ResponseTopic
        {
            get
            {
                // Unlike Topic, a new reply topic is built on every read instead of being stored.
                return getTopic(true);
            }
        }

        public string RequestJson
        {
            get { return requestJson; }
        }

        private Topic getTopic(bool reply = false)
        {
            return new Topic().WithMethod(this.method).WithDeviceOptions(this.deviceOptions).WithReply(reply);
        }
    }
}
