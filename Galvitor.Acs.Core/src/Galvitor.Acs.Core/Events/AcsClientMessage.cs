/*
 * Pairs a topic string with a payload string; the constructor sets both, and each property reads
 * or replaces its field.
 */
namespace Galvitor.Acs.Core.Events
{
    public class AcsClientMessage
    {
        string topic;
        string payload;
        public AcsClientMessage(string topic, string payload)
        {
            this.topic = topic;
            this.payload = payload;
        }

        public string Topic { get => topic; set => topic = value; }
        public string Payload { get => payload; set => payload = value; }
    }
}
