using System.ServiceModel;

namespace KactusDiscovery
{
    public class ServiceWrapper<T>
    {
        public T Channel { get; private set; }

        public ServiceWrapper(string hostAndPort, string serviceName)
        {
            var address = new EndpointAddress("net.tcp://" + hostAndPort + "/" + serviceName);
            // Transport security must match the server's binding, or the channel fails to open.
            this.Channel = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.Transport), address).CreateChannel();
        }
    }
}
