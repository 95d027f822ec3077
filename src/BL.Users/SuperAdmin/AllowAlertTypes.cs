/*
 * Holds the alert-type names read from the JSON key "allowAlertTypes"; the constructor starts with
 * an empty list, so code that iterates it gets no null before deserialization.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using WeR.Infrastructure.Converters;
using System.ComponentModel;

namespace BL.Users.SuperAdmin
{
    [TypeConverter(typeof(ClassJsonCreationConverter<AllowAlertTypes>))]
    public class AllowAlertTypes
    {
        public AllowAlertTypes() => AlertTypesWhiteList = new List<string>();

        /// <summary>
        /// Required.AllowNull means the JSON must contain the key, though its value may be null,
        /// which leaves the list null.
        /// </summary>
        [JsonProperty("allowAlertTypes", Required = Required.AllowNull)]
        public List<string> AlertTypesWhiteList { get; set; }
    }
}
