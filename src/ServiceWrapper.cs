using System;
using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Joins the library to its application server: a channel of contract T over NetTcpBinding
    /// without security, at net.tcp://host:port/Name, where Name is the contract's type name
    /// without its leading I.
    /// </summary>
    public class ServiceWrapper<T>
    {
        private ChannelFactory<T> factory;

        public ServiceWrapper(String host, String port)
        {
            String address = "net.tcp://" + host + ":" + port + "/" + typeof(T).Name.Substring(1);
            this.factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(address));
            KnownTypesSerializerBehavior.Apply(this.factory.Endpoint);
        }

        public T Channel
        {
            get { return this.factory.CreateChannel(); }
        }
    }
}
