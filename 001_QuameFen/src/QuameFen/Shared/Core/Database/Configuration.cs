using SQLite;
using BririDex.Shared.Core.Database;
using System;

namespace QuameFen.Shared.Core.Database
{
    /// <summary>
    /// One configuration value per key, kept as its JSON so any value type reads back as stored.
    /// </summary>
    public class Configuration : BaseTable
    {
        [PrimaryKey]
        public String Key { get; set; }

        public String Value { get; set; }
    }
}
