/*
 * Holds one session-failure result parsed from a JSON string: three string fields, a WillRetry
 * flag and an optional nested response object copied into a dictionary. The parsing constructor
 * stops early, leaving later fields at their defaults, when the string does not parse or when the
 * response node or its object view is missing. BuildJsonResponseFromString replaces JsonResponse
 * from a separate JSON string. GetJsonResponse renders it as compact text through AdjustUtils.
 */
using System;
using System.Collections.Generic;

namespace com.adjust.sdk
{
    public class AdjustSessionFailure
    {
        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public bool WillRetry { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }

        public AdjustSessionFailure() { }

        public AdjustSessionFailure(string jsonString)
        {
            var jsonNode = JSON.Parse(jsonString);

            if (jsonNode == null) { return; }

            // Mandatory fields.
            Adid = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyAdid);
            Message = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyMessage);
            Timestamp = AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyTimestamp);
            // Convert.ToBoolean accepts "true" or "false" in any case, with surrounding whitespace
            // allowed. A null string gives false, and any other text throws FormatException.
            WillRetry = Convert.ToBoolean(AdjustUtils.GetJsonString(jsonNode, AdjustUtils.KeyWillRetry));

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
