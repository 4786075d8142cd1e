/*
 * Adds a writeLine helper that appends a newline before each message, so the text starts with a
 * line break.
 */
using System;
using System.Text;

namespace QuameFen.Shared.Common.Extensions
{
    public static class StringBuilderExtensions
    {
        /// <summary>
        /// Log helper extension method.
        /// </summary>
        public static void writeLine(this StringBuilder sb, string msg)
        {
            sb.Append(Environment.NewLine + msg);
        }
    }
}
