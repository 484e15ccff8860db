/*
 * Holds one session-success result parsed from a JSON string. Three string fields are read through
 * AdjustUtils keys, and an optional nested response object is copied into a dictionary. The
 * parsing constructor returns early, leaving the remaining fields null, when the string does not
 * parse or when the response node or its object view is missing. BuildJsonResponseFromString swaps
 * in a fresh dictionary built from another JSON string. GetJsonResponse renders it as compact
 * text.
 */
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustSessionSuccess
    {
        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }

        public AdjustSessionSuccess() { }

        public AdjustSessionSuccess(string jsonString)
        {
            var jsonNode = JSON.Parse(jsonString);

            if (jsonNode == null) { return; }

            // Mandatory fields.
            Adid = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyAdid);
            Message = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyMessage);
            Timestamp = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyTimestamp);

            // Fields in JSON object.
            var jsonNodeResponse = jsonNode[AdjustUtils.KeyJsonResponse];

            if (jsonNodeResponse == null) { return; }
            if (jsonNodeResponse.AsObject == null) { return; }

            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonNodeResponse.AsObject, this.JsonResponse);
        }

        public void BuildJsonResponseFromString(string jsonResponseString)
        {
            var jsonNode = JSON.Parse(jsonResponseString);

            if (jsonNode == null) { return; }

            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(jsonNode.AsObject, this.JsonResponse);
        }

        public string GetJsonResponse()
        {
            return AdjustUtils.GetJsonResponseCompact(this.JsonResponse);
        }
    }
}
