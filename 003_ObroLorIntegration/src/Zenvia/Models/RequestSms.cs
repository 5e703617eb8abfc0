/*
 * JSON body shapes for the SMS send call: RequestSms wraps a single SendSmsRequest, whose property
 * names become the JSON field names as written.
 */
using System;
using System.Linq;

namespace ObroLor.Integration.Zenvia.Models
{
    public class RequestSms
    {
        public SendSmsRequest sendSmsRequest { get; set; }
    }

    public class SendSmsRequest
    {
        public string from { get; set; }
        public string to { get; set; }
        public DateTime schedule { get; set; }
        public string msg { get; set; }
        public string callbackOption { get; set; }
        public string id { get; set; }
        public object aggregateId { get; set; }
        public bool flashSms { get; set; }
    }
}
