namespace Fenrilor.ExternalService.Extensiones
{
	/// <summary>
	/// Token of the access service, kept for the rest of the process.
	/// </summary>
	public class TokenService
	{
		public bool IsValidated { get; set; }
		public string Message { get; set; }
		public string Token { get; set; }
	}

	public static class Utility
	{
		public static TokenService TokenServiceData { get; set; }
	}
}
