/*
 * Requests a token from the generated ServiceAccessClient, passing an account name and password
 * read from app settings.
 */
using System.Configuration;
using SendEmailDelay.ServiceAccess;

namespace Fenrilor.ExternalService
{
	public class EnlaceServiceAccess
	{
		private readonly ServiceAccessClient serviceAccess;
		/// <summary>
		/// Field initializers run for each new instance, so settings are read per instance; a
		/// missing key yields null.
		/// </summary>
		readonly string user = ConfigurationSettings.AppSettings["userService"];
		readonly string password =
			 ConfigurationSettings.AppSettings["ServiceAccessPassword"];

		public EnlaceServiceAccess()
		{
			serviceAccess = new ServiceAccessClient();
		}

		public RespuestaValidacionT AsignarToken()
		{
			return serviceAccess.AsignarToken(user, password);
		}
	}
}
