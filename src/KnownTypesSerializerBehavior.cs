using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    /// <summary>
    /// Hands each operation's own known types ([ServiceKnownType]) to its serializer. Mono builds
    /// the serializers of synchronous operations with an empty known-type list, so an object[]
    /// sent in a parameter or result typed object fails without this. The client and the server
    /// endpoints both need it.
    /// </summary>
    public class KnownTypesSerializerBehavior : DataContractSerializerOperationBehavior
    {
        private OperationDescription operation;

        public KnownTypesSerializerBehavior(OperationDescription operation) : base(operation)
        {
            this.operation = operation;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, String name, String ns, IList<Type> knownTypes)
        {
            return base.CreateSerializer(type, name, ns, this.operation.KnownTypes);
        }

        /// <summary>
        /// Replaces the serializer behavior of every operation of the endpoint's contract.
        /// </summary>
        public static void Apply(ServiceEndpoint endpoint)
        {
            foreach (OperationDescription operation in endpoint.Contract.Operations)
            {
                operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operation.Behaviors.Add(new KnownTypesSerializerBehavior(operation));
            }
        }
    }
}
