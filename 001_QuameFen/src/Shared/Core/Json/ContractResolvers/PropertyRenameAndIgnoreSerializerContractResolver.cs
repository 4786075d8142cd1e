using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Shared.Core.Json.ContractResolvers
{
    /// <summary>
    /// A contract resolver that leaves out properties by name, on every type, when serializing.
    /// </summary>
    public class PropertyRenameAndIgnoreSerializerContractResolver : DefaultContractResolver
    {
        private readonly HashSet<string> m_oGlobalIgnores = new HashSet<string> ();

        /// <summary>
        /// Leaves the named properties out of every serialized object.
        /// </summary>
        public void GlobalIgnoreProperty (params string[] sPropertyNames)
        {
            foreach (var sName in sPropertyNames)
            {
                m_oGlobalIgnores.Add (sName);
            }
        }

        protected override JsonProperty CreateProperty (MemberInfo oMember, MemberSerialization eMemberSerialization)
        {
            var oProperty = base.CreateProperty (oMember, eMemberSerialization);

            if (m_oGlobalIgnores.Contains (oProperty.PropertyName))
            {
                oProperty.ShouldSerialize = o => false;
                oProperty.Ignored = true;
            }

            return oProperty;
        }
    }
}
