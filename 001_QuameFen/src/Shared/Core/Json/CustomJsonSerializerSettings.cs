using Newtonsoft.Json;

namespace Shared.Core
{
    namespace Json
    {
        public class CustomJsonSerializerSettings
        {
            /// <summary>
            /// The JSON serializer settings -- our default rule is
            /// to always serialize objects with their embedded type
            /// information. This way, the receiving client can always
            /// safely deserialize at it's own level without having to
            /// explicitly declare the expected value to be deserialized
            /// in parent if it's a child of any hierarchy.
            /// </summary>
            /// <value>The preserve types settings.</value>
            public static JsonSerializerSettings PreserveTypesSettings
            {
                // Each access builds new settings, so a caller that changes them affects no one
                // else.
                get => new JsonSerializerSettings ()
                {
                    // Use for both serializer and deserializer to preserve as 
                    // child objects rather then their base type
                    TypeNameHandling = TypeNameHandling.All,

                    // Read metadata properties ahead so that the deserializer
                    // finds the type information wherever it is placed
                    MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead
                };
            }

            public static JsonSerializerSettings DebugSettings
            {
                // Also built new on each access. Cyclic references are skipped rather than
                // failing.
                get => new JsonSerializerSettings ()
                {
                    Formatting = Formatting.Indented,
                    ContractResolver = CustomJsonContractResolvers.DebugResolver,
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,

                    // Adding this error handler so that serializer will continue when it encounters
                    // the dreaded "serialize partial value types" exception that has been causing us
                    // so much grief.
                    Error = (sender, args) =>
                    {
                        // Every serialization error is marked handled, so failing members are
                        // silently left out and the output may be incomplete.
                        args.ErrorContext.Handled = true;
                    }
                };
            }
        }

        /// <summary>
        /// Reference loops through items of this object are skipped instead of throwing.
        /// </summary>
        [JsonObject (ItemReferenceLoopHandling = ReferenceLoopHandling.Ignore)]
        public class SafeJson<T> : QuameFen.Shared.Common.ObjectBase
        {
            public T Payload { get; set; }

            [Newtonsoft.Json.Serialization.OnError]
            internal void OnError (System.Runtime.Serialization.StreamingContext context, Newtonsoft.Json.Serialization.ErrorContext errorContext)
            {
                // Swallows any error raised while this object is serialized or deserialized, so
                // Payload may then be missing or only partly filled.
                errorContext.Handled = true;
            }
        }
    }
}
