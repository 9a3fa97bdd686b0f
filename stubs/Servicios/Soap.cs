// Hosts the SOAP stand-ins of the electronic invoicing platform (ServiceAccess, Rangos,
// GeneracionCodigosFE, RepresentacionGrafica) with WCF basicHttpBinding on
// http://127.0.0.1:<puertoSoap>/<Name>, each one with the program's own contract interface.
// Mono's WCF loads the generated "XAsync" methods as extra operations with the same Action;
// a request is dispatched to the first one (the sync method), so the interfaces host as they are.
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Servicios
{
    public static class Soap
    {
        static readonly List<ServiceHost> hosts = new List<ServiceHost>();

        public static void Iniciar()
        {
            Abrir(typeof(ServicioAcceso), typeof(SendEmailDelay.ServiceAccess.IServiceAccess), "ServiceAccess");
            Abrir(typeof(ServicioRangos), typeof(SendEmailDelay.Rangos.IRangos), "Rangos");
            Abrir(typeof(ServicioCodigosFE), typeof(SendEmailDelay.generacioncodigosfe.IGeneracionCodigosFE), "GeneracionCodigosFE");
            Abrir(typeof(ServicioRepresentacion), typeof(SendEmailDelay.representaciongrafica.IRepresentacionGrafica), "RepresentacionGrafica");
        }

        static void Abrir(Type servicio, Type contrato, string nombre)
        {
            // The PDF travels as a Base64 string: raise the default 64 KB message / 8 KB string limits.
            var binding = new BasicHttpBinding { MaxReceivedMessageSize = 20000000 };
            binding.ReaderQuotas.MaxStringContentLength = 20000000;
            binding.ReaderQuotas.MaxArrayLength = 20000000;
            var host = new ServiceHost(servicio, new Uri("http://127.0.0.1:" + Program.Config("puertoSoap") + "/" + nombre));
            host.AddServiceEndpoint(contrato, binding, "");
            host.Open();
            hosts.Add(host);
        }
    }
}
