// Stand-in for the preset service's data types in the maker's ServiceClient library.
using System;

namespace ServiceClient.WAFService
{
    public class Preset
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// The preset's settings as XML, such as "&lt;FileName&gt;[N]&lt;/FileName&gt;".
        /// </summary>
        public string Data { get; set; }
    }

    public class PresetsByUserRequest
    {
        public Guid ComponentId { get; set; }
        public User User { get; set; }
    }

    public class User
    {
        public string Domain { get; set; }
        public string Name { get; set; }
    }
}
