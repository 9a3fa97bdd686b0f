// Stand-in for the MessagingToolkit QR code library (not served by any registry): only the
// encoder call the program makes, handed on to the QRCoder package from NuGet.
using System.Drawing;
using QRCoder;

namespace MessagingToolkit.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public Bitmap Encode(string content)
        {
            using (var generador = new QRCodeGenerator())
            using (var datos = generador.CreateQrCode(content, QRCodeGenerator.ECCLevel.M))
            using (var codigo = new QRCoder.QRCode(datos))
                return codigo.GetGraphic(4);
        }
    }
}
