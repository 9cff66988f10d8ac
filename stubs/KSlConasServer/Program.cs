// Stand-in for the Kactus application server: hosts IKSlConasWCF over net.tcp on Mono, answering from SQLite.
namespace KSlConasServer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Dispatcher;
    using System.Threading;
    using Mono.Data.Sqlite;
    using KSlConasBD.ServiceReference;

    public static class Program
    {
        public static void Main(string[] args)
        {
            KSlConasWCF.g_conexion = new SqliteConnection("Data Source=:memory:");
            KSlConasWCF.g_conexion.Open();
            string lStScript = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "kactus.sql"));
            new SqliteCommand(lStScript, KSlConasWCF.g_conexion).ExecuteNonQuery();

            string lStDireccion = "net.tcp://localhost:" + args[0] + "/KSlConasWCF";
            ServiceHost lHost = new ServiceHost(typeof(KSlConasWCF));
            ServiceEndpoint lEndpoint = lHost.AddServiceEndpoint(typeof(IKSlConasWCF), new NetTcpBinding(SecurityMode.None), lStDireccion);
            foreach (OperationDescription lOperacion in lEndpoint.Contract.Operations)
            {
                lOperacion.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                lOperacion.Behaviors.Add(new SerializadorTiposConocidos(lOperacion));
            }
            lHost.Open();
            foreach (ChannelDispatcher lDispatcher in lHost.ChannelDispatchers)
            {
                lDispatcher.ErrorHandlers.Add(new ManejadorErrores());
            }
            Console.WriteLine("KSlConasServer escuchando en " + lStDireccion);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    // Mono never hands an operation's [ServiceKnownType] to its serializer: an object[] inside an object would kill the session.
    public class SerializadorTiposConocidos : DataContractSerializerOperationBehavior
    {
        private OperationDescription g_operacion;

        public SerializadorTiposConocidos(OperationDescription pOperacion) : base(pOperacion)
        {
            g_operacion = pOperacion;
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
        {
            return new DataContractSerializer(type, name, ns, g_operacion.KnownTypes);
        }
    }

    // Mono's fault has no RelatesTo header and an empty code, so the client would wait for it until its timeout.
    public class ManejadorErrores : IErrorHandler
    {
        public bool HandleError(Exception error)
        {
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
            MessageFault lFault = MessageFault.CreateFault(new FaultCode("Sender"), error.Message);
            fault = Message.CreateMessage(version, lFault, "http://www.w3.org/2005/08/addressing/soap/fault");
            if (OperationContext.Current != null)
            {
                fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
            }
        }
    }
}
