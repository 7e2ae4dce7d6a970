/*
 * Turns an enum value into display text, preferring its Description attribute.
 */
using System;
using System.ComponentModel;

namespace Shared
{
    public static class CommonUtilities
    {
        /// <summary>The Description attribute of the enum value, or its name.</summary>
        public static string GetDescription(Enum eValue)
        {
            // For combined flags or an undefined number, ToString names no field, so the plain
            // ToString text is returned.
            var oField = eValue.GetType().GetField(eValue.ToString());
            var oAttr = oField == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(oField, typeof(DescriptionAttribute));
            return oAttr == null ? eValue.ToString() : oAttr.Description;
        }
    }
}
