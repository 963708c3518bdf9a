using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string servidor, string puerto)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress("net.tcp://" + servidor + ":" + puerto + "/KNmPccolWCF"));
            // The behaviours have to be swapped before CreateChannel builds the channel from the
            // contract description.
            TiposConocidos.Aplicar(factory.Endpoint.Contract);
            Channel = factory.CreateChannel();
        }
    }

    // Mono's WCF drops the ServiceKnownType list (object[]) of a synchronous operation before it
    // reaches the serializer; this behaviour hands it on, on the client and on the server.
    public class TiposConocidos : DataContractSerializerOperationBehavior
    {
        private readonly OperationDescription operacion;

        private TiposConocidos(OperationDescription operacion) : base(operacion)
        {
            this.operacion = operacion;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            // The knownTypes argument is ignored and the operation's own KnownTypes list is passed
            // instead.
            return base.CreateSerializer(type, name, ns, operacion.KnownTypes);
        }

        public static void Aplicar(ContractDescription contrato)
        {
            foreach (OperationDescription operacion in contrato.Operations)
            {
                // Removing the default behaviour first leaves TiposConocidos as the only
                // serializer behaviour on the operation.
                operacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                operacion.Behaviors.Add(new TiposConocidos(operacion));
            }
        }
    }
}
