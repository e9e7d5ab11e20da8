// Stand-in for the preset service client of the maker's ServiceClient library, which can't be
// had. It answers from a preset store, Presets.xml beside the program, instead of the service.
// Each Preset element there has Id, Name and ComponentId, an optional ParentId and an optional
// Domain and User; its inner XML is the preset's Data.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml;
using ServiceClient.WAFService;

namespace ServiceClient
{
    public class PresetServiceClient
    {
        private readonly string storePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Presets.xml");

        /// <summary>
        /// The presets of the request's component that the request's user sees: those shared,
        /// which name no user, and the user's own. The store has nothing that the remaining
        /// options select, so they are not used.
        /// </summary>
        public Collection<Preset> GetPresetsByComponent(PresetsByUserRequest request, string oemId, bool includeHidden, string filter, bool refresh)
        {
            return FindPresets(request.ComponentId, delegate(XmlElement preset)
            {
                string user = preset.GetAttribute("User");
                string domain = preset.GetAttribute("Domain");
                return user == String.Empty || (String.Equals(user, request.User.Name, StringComparison.OrdinalIgnoreCase) && (domain == String.Empty || String.Equals(domain, request.User.Domain, StringComparison.OrdinalIgnoreCase)));
            });
        }

        /// <summary>
        /// The presets of the component whose parent is the given preset.
        /// </summary>
        public Collection<Preset> GetChildByComponent(Guid parentId, Guid componentId, string oemId)
        {
            return FindPresets(componentId, delegate(XmlElement preset)
            {
                string parent = preset.GetAttribute("ParentId");
                return parent != String.Empty && new Guid(parent) == parentId;
            });
        }

        /// <summary>
        /// A missing store gives no presets.
        /// </summary>
        private Collection<Preset> FindPresets(Guid componentId, Predicate<XmlElement> match)
        {
            Collection<Preset> presets = new Collection<Preset>();
            if (!File.Exists(storePath))
            {
                return presets;
            }

            XmlDocument store = new XmlDocument();
            store.Load(storePath);
            foreach (XmlElement preset in store.SelectNodes("/Presets/Preset"))
            {
                if (new Guid(preset.GetAttribute("ComponentId")) == componentId && match(preset))
                {
                    presets.Add(new Preset { Id = new Guid(preset.GetAttribute("Id")), Name = preset.GetAttribute("Name"), Data = preset.InnerXml });
                }
            }
            return presets;
        }
    }
}
