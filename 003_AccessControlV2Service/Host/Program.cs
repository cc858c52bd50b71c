using System;
using System.Configuration;
using System.ServiceModel;
using System.Threading;

namespace AccessControl_V2_Service.Host
{
    /// <summary>
    /// Does IIS's part for the service: opens Ac_AccessControlService on the net.tcp endpoint of the
    /// appSetting ServiceAddress (duplex, security None) and runs until stopped.
    /// </summary>
    public class Program
    {
        public static ServiceHost Open()
        {
            NetTcpBinding binding = new NetTcpBinding(SecurityMode.None);
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            ServiceHost host = new ServiceHost(typeof(Ac_AccessControlService));
            // The throttle .NET 4 gives a host by default. Mono's own (10 sessions) stops accepting
            // kiosks once ten sessions are open, and it keeps aborted sessions open.
            host.Description.Behaviors.Add(new System.ServiceModel.Description.ServiceThrottlingBehavior { MaxConcurrentCalls = 16 * Environment.ProcessorCount, MaxConcurrentSessions = 100 * Environment.ProcessorCount });
            host.AddServiceEndpoint(typeof(IAc_AccessControlService), binding, ConfigurationManager.AppSettings["ServiceAddress"]);
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = Open();
            Console.WriteLine("Ac_AccessControlService listening on " + ConfigurationManager.AppSettings["ServiceAddress"]);
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            host.Close();
        }
    }
}
