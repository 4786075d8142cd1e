/*
 * Gives any implementing type a readable and writable LastAlertDateTime.
 */
using System;

namespace QuameFen.Shared.Core.Database.RalvoBex.Common
{
    public interface ILastAlertDateTime
    {
        DateTime LastAlertDateTime { get; set; }
    }
}
