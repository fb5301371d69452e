using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalsaLiaLive.LiveActions
{
    // Reads the actions of a LiveHandActions from its JSON as JsonHelper writes it, without type
    // names: each kind is told by a member only it has.
    public class LiveActionJsonConverter : JsonConverter
    {
        public override bool CanWrite => false;

        public override bool CanConvert(Type objectType) => objectType == typeof(ILiveAction);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var json = JObject.Load(reader);
            var type = json["Street"] != null ? typeof(DealLive)
                : json["PoketCards"] != null ? typeof(ShowedCardsLive)
                : json["SummaryPlayerInfos"] != null ? typeof(SummaryLive)
                : typeof(ActionLive);
            return json.ToObject(type, serializer);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException("Live actions are written without a converter");
        }
    }
}
