using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// Conversions of enum values.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The value's display name: its Display or Description attribute, else its name.
        /// </summary>
        public static string GetDisplayString(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            if (field == null)
            {
                return value.ToString();
            }

            return field.GetCustomAttribute<DisplayAttribute>()?.GetName()
                   ?? field.GetCustomAttribute<DescriptionAttribute>()?.Description
                   ?? value.ToString();
        }

        /// <summary>
        /// The activity type of an activity-type number sent by a panel.
        /// </summary>
        public static ActvtTypes ToActvtTypes(this int activityType)
        {
            return (ActvtTypes)activityType;
        }
    }
}
