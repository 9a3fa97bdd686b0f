// Stands in for the platform's sign-in service (ServiceAccess.IServiceAccess.AsignarToken): the
// configured user and password (settings usuarioFE / claveFE) get a new random token, kept in
// memory so the tax API stand-in (ApiFactura.cs) can check the User / AuthorizedToken headers.
using System;
using System.Collections.Concurrent;
using System.ServiceModel;
using System.Threading.Tasks;
using SendEmailDelay.ServiceAccess;

namespace Servicios
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true)]
    public class ServicioAcceso : IServiceAccess
    {
        /// <summary>Issued tokens and the user each one was issued to.</summary>
        public static readonly ConcurrentDictionary<string, string> Tokens = new ConcurrentDictionary<string, string>();

        public RespuestaValidacionT AsignarToken(string usuario, string contrasena)
        {
            var respuesta = new RespuestaValidacionT { Valido = false, Mensaje = "Usuario o contraseña no válidos" };
            if (usuario == Program.Config("usuarioFE") && contrasena == Program.Config("claveFE"))
            {
                respuesta = new RespuestaValidacionT { Valido = true, Token = Guid.NewGuid().ToString("N"), Mensaje = "Token asignado" };
                Tokens[respuesta.Token] = usuario;
            }
            Program.Registrar("serviceaccess.jsonl", new { fecha = DateTime.Now, usuario, respuesta.Valido });
            return respuesta;
        }

        public Task<RespuestaValidacionT> AsignarTokenAsync(string usuario, string contrasena) => Task.FromResult(AsignarToken(usuario, contrasena));
        /// <summary>
        /// Token validation and the numeroReferencia variants throw NotSupportedException in this
        /// stub, whereas the real sign-in service answers them.
        /// </summary>
        public RespuestaValidacionT ValidarAcceso(string usuario, string token, string nombreServicio, string nombreMetodo) => throw new NotSupportedException();
        public Task<RespuestaValidacionT> ValidarAccesoAsync(string usuario, string token, string nombreServicio, string nombreMetodo) => throw new NotSupportedException();
        public RespuestaValidacionT AsignarTokenRef(string usuario, string contrasena, long numeroReferencia) => throw new NotSupportedException();
        public Task<RespuestaValidacionT> AsignarTokenRefAsync(string usuario, string contrasena, long numeroReferencia) => throw new NotSupportedException();
        public RespuestaValidacionT ValidarAccesoRef(string usuario, string token, string nombreServicio, string nombreMetodo, long numeroReferencia) => throw new NotSupportedException();
        public Task<RespuestaValidacionT> ValidarAccesoRefAsync(string usuario, string token, string nombreServicio, string nombreMetodo, long numeroReferencia) => throw new NotSupportedException();
    }
}
