namespace KactusDiscovery
{
    using System.ServiceModel;

    public class ServiceWrapper<T>
    {
        private T g_channel;

        public ServiceWrapper(string pStServidor, string pStServicio)
        {
            NetTcpBinding lBinding = new NetTcpBinding(SecurityMode.None);
            EndpointAddress lDireccion = new EndpointAddress("net.tcp://" + pStServidor + "/" + pStServicio);
            g_channel = new ChannelFactory<T>(lBinding, lDireccion).CreateChannel();
        }

        public T Channel
        {
            get { return g_channel; }
        }
    }
}
