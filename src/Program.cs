using System;
using System.Windows.Forms;

namespace SendEmailDelay
{
    static class Program
    {
        /// <summary>
        /// Punto de entrada. Sin argumentos la ventana queda abierta para sus botones; con el
        /// nombre de un proceso, Form1 lo ejecuta al cargar y se cierra.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Bajo Mono, una llamada WCF sincronica hecha desde el hilo de la ventana con el
            // WindowsFormsSynchronizationContext instalado se queda a veces esperando hasta el
            // timeout (un minuto); sin ese contexto las llamadas responden.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            Application.Run(new Form1());
        }
    }
}
