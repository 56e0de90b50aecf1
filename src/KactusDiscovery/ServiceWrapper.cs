using System.ServiceModel;

namespace KactusDiscovery
{
    /// <summary>
    /// Builds the WCF channel to the application server at pStServidor:pStPuerto.
    /// </summary>
    public class ServiceWrapper<T>
    {
        #region "VARIABLES"
        private readonly T channel;
        #endregion

        #region "METODOS"
        public ServiceWrapper(string pStServidor, string pStPuerto)
        {
            ChannelFactory<T> factory = new ChannelFactory<T>(new NetTcpBinding(SecurityMode.None),
                new EndpointAddress(string.Format("net.tcp://{0}:{1}/", pStServidor, pStPuerto)));
            this.channel = factory.CreateChannel();
        }

        /// <summary>
        /// The contract channel; it also implements IClientChannel.
        /// </summary>
        public T Channel
        {
            get { return this.channel; }
        }
        #endregion
    }
}
