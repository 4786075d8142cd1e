/*
 * Records a status and a list of event strings. ToString joins the events with no separator:
 * Status OK with events a and b gives Status=OK^Events=ab, and null Events gives Events= followed
 * by nothing.
 */
using System.Collections.Generic;

namespace Shared.Legacy.Merged.Droid.Services.AppEnvironments
{
    public class Execution
    {
        public List<string> Events { get; set; }

        public override string ToString()
        {
            string events = null;
            if (this.Events != null)
            {
                events = string.Join("", this.Events);
            }

            return $"Status={this.Status}^Events={events}";
        }

        public string Status { get; set; } = string.Empty;

        public Execution()
        {
            this.Events = new List<string>();
        }
    }
}
