using Xunit;

namespace SendEmailDelay.Tests
{
    public class InicioTests
    {
        [Fact]
        public void ElFormularioCargaYSeCierraConUnProceso()
        {
            Assert.Equal(0, Entorno.Ejecutar("SenEmailDelay"));
        }
    }
}
