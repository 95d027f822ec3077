using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LORRITOR.EventUploader.BE.Serialization
{
    // json.net wasn't serializing JObject because it has an indexer and it's treated like a dictionary
    public class SerializableContractResolver : DefaultContractResolver
    {
        protected override IList<JsonProperty> CreateProperties(
            System.Type type,

            MemberSerialization memberSerialization)
        {

            var properties = base.CreateProperties(type, memberSerialization);

            // Clearing Ignored also brings back members the base resolver skipped, including those
            // marked JsonIgnore.
            foreach (var prop in properties)
            {
                // allow serializing non-public/non-settable members
                prop.Ignored = false;
            }
            return properties;
        }

        protected override JsonContract CreateContract(System.Type objectType)
        {
            var contract = base.CreateContract(objectType);

            // A type that would serialize as a single string gets an object contract instead, so
            // its members are written as properties.
            if (contract is JsonStringContract) // no idea why JObject is string contract
            {
                return CreateObjectContract(objectType);
            }

            return contract;
        }
    }
}
