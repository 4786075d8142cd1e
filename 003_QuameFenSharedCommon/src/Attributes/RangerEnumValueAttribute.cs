/*
 * Attribute for enum members that attaches a text code and a description; both start as empty
 * strings.
 */
using System;

namespace QuameFen.Shared.Common.Attributes
{
    public class RangerEnumValueAttribute : Attribute
    {
        public string Description { get; set; }
        public string Code { get; set; }

        public RangerEnumValueAttribute()
        {
            this.Description = string.Empty;
            this.Code = string.Empty;
        }
    }
}
