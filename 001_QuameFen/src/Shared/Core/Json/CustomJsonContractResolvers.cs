/*
 * Builds the debug contract resolver used by the debug serializer settings. It registers the
 * listed platform member names, such as Handle and PeerReference, through GlobalIgnoreProperty,
 * and the getter returns a newly built resolver on each access.
 */
using Shared.Core.Json.ContractResolvers;
using Newtonsoft.Json.Serialization;

namespace Shared.Core
{
    namespace Json
    {

        public class CustomJsonContractResolvers
        {
            public static PropertyRenameAndIgnoreSerializerContractResolver DebugResolver
            {
                get
                {
                    var resolver = new PropertyRenameAndIgnoreSerializerContractResolver ();
                    resolver.GlobalIgnoreProperty ("Class", "ClassLoader", "JniPeerMembers", "PeerReference", "JniIdentityHashCode", "Handle");

                    return resolver;
                }
            }
        }
    }
}
