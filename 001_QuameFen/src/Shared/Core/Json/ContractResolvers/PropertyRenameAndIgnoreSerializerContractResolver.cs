using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Shared.Core
{
    namespace Json.ContractResolvers
    {
        /// <summary>
        /// Leaves out of the JSON every property whose name is ignored globally, on whatever type
        /// it is declared (platform plumbing such as Handle or Class on wrapped Java objects).
        /// </summary>
        public class PropertyRenameAndIgnoreSerializerContractResolver : DefaultContractResolver
        {
            private readonly HashSet<string> m_oGlobalIgnores = new HashSet<string>(StringComparer.Ordinal);

            public void GlobalIgnoreProperty(params string[] sPropertyNames)
            {
                foreach (var sPropertyName in sPropertyNames)
                {
                    m_oGlobalIgnores.Add(sPropertyName);
                }
            }

            protected override JsonProperty CreateProperty(MemberInfo oMember, MemberSerialization eMemberSerialization)
            {
                JsonProperty oProperty = base.CreateProperty(oMember, eMemberSerialization);

                if (m_oGlobalIgnores.Contains(oProperty.PropertyName))
                {
                    oProperty.ShouldSerialize = i => false;
                    oProperty.Ignored = true;
                }

                return oProperty;
            }
        }
    }
}
