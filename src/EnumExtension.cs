using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ComponentModel;

namespace DM2WebLib
{
    public static class EnumExtension
    {
        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static IEnumerable<T> GetValues<T>()
        {
            // T is not constrained to Enum, so a non-enum type argument throws at runtime.
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// Gets the custom attributes.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="enumVal">The enum val.</param>
        /// <returns></returns>
        public static T GetCustomAttributes<T>(this Enum enumVal) where T : Attribute
        {
            object attributes = null;
            // Variable to hold the attribute information
            var memInfo = enumVal.GetType().GetMember(enumVal.ToString());
            //Check whether attribute information exist
            if (memInfo != null && memInfo.Any())
            {
                //Retrieve the attribute
                var attrs = memInfo.First().GetCustomAttributes(
                    typeof(T), false);
                attributes = attrs != null && attrs.Any() ? attrs.First() : null;
            }
            // Return the first if there was a match
            if (attributes == null)
            {
                return default(T);
            }
            return (T)attributes;
        }

        /// <summary>
        /// Retrieve the description of the enum
        /// </summary>
        public static string Description(this System.Enum value)
        {
            DescriptionAttribute attribute = value.GetCustomAttributes<DescriptionAttribute>();
            // Returns null when the member has no DescriptionAttribute; it does not fall back to
            // the member name.
            return attribute?.Description;
        }
    }
}
