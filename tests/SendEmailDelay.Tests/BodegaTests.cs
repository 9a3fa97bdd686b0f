using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace SendEmailDelay.Tests
{
    /// <summary>
    /// Sincronizacion con la bodega (WMS) al cargar: clientes (tipo 1) y proveedores (tipo 5) en
    /// cli_clientes, productos (tipo 2) en inv_producto. El stand-in sirve out/stubs/wms.json.
    /// </summary>
    public class BodegaTests : IDisposable
    {
        static string Archivo => Path.Combine(Entorno.Salida, "wms.json");

        public BodegaTests()
        {
            Entorno.Sql("DELETE FROM inv_producto");
            Entorno.Sql("DELETE FROM cli_clientes");
        }

        // Cada arranque del programa sincroniza: el archivo no debe quedar para otras pruebas.
        public void Dispose() => File.Delete(Archivo);

        /// <summary>
        /// All handlers run on one Form1 in the given order. Each must be a parameterless
        /// non-public instance method; a wrong name makes GetMethod return null, and the Invoke
        /// then throws.
        /// </summary>
        static void Sincronizar(params string[] metodos)
        {
            using (var form = new Form1())
                foreach (var metodo in metodos)
                    typeof(Form1).GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
        }

        /// <summary>
        /// Joins a row's values with "|" in invariant culture, so decimals print as 10.00 and NULL
        /// columns as empty, e.g. "800100200|Nombre Propio|Pedro|||".
        /// </summary>
        static string Fila(DataRow fila) => string.Join("|", fila.ItemArray.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)));

        /// <summary>
        /// Rows[0] throws when no client has that idecli.
        /// </summary>
        static int Codcli(string idecli) => Convert.ToInt32(Entorno.Consultar("SELECT codcli FROM cli_clientes WHERE idecli = @p0", idecli).Rows[0][0]);

        [Fact]
        public void SincronizaClientesProveedoresYProductosAlCargar()
        {
            Entorno.Sql("INSERT INTO cli_clientes (idecli, nombre_compania) VALUES ('800100200', 'Cliente Existente SAS')");
            Entorno.Sql("INSERT INTO inv_producto (codigo, nombre) VALUES ('P-001', 'Caja existente')");
            File.WriteAllText(Archivo, @"{
                ""1"": [{""nit"": 800100200, ""nombre_cliente"": ""Cliente Existente SAS""}, {""nit"": 800100201, ""nombre_cliente"": ""Cliente Nuevo SAS""}],
                ""5"": [{""nit"": 900500600, ""nombre_cliente"": ""Proveedor Uno Ltda""}],
                ""2"": [{""nit"": 900500600, ""codigo"": ""P-001""}, {""nit"": 900500600, ""codigo"": ""P-002""}, {""nit"": 123456789, ""codigo"": ""P-003""}]}");

            // Both runs read the same file, and the second must leave the same rows, so an
            // existing NIT or product code is never inserted twice.
            for (int carga = 0; carga < 2; carga++)
            {
                Assert.Equal(0, Entorno.Ejecutar("SenEmailDelay"));
                var clientes = Entorno.Consultar("SELECT idecli FROM cli_clientes ORDER BY idecli").AsEnumerable().Select(r => (string)r[0]);
                Assert.Equal(new[] { "800100200", "800100201", "900500600" }, clientes);
                var productos = Entorno.Consultar("SELECT codigo, codcliprov FROM inv_producto ORDER BY codigo").AsEnumerable().Select(r => r[0] + "=" + r[1]);
                int proveedor = Codcli("900500600");
                // P-003's nit 123456789 matches no client, so its codcliprov falls back to 1049.
                // P-001 was already there and still takes the supplier's codcli.
                Assert.Equal(new[] { "P-001=" + proveedor, "P-002=" + proveedor, "P-003=1049" }, productos);
            }
        }

        [Fact]
        public void AlCargarMuestraLaConfiguracionSinSusClaves()
        {
            using (var form = new Form1())
            {
                // Form1_Load is private, so it is called through reflection with the form itself
                // as sender. The private textBox1 then holds the configuration text.
                typeof(Form1).GetMethod("Form1_Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
                string texto = ((System.Windows.Forms.TextBox)typeof(Form1).GetField("textBox1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Text;
                Assert.Contains("EmailPassWord: ********", texto);
                Assert.Contains("Password=********", texto);
                // Neither the raw SMTP password nor the connection string's Password=sa may
                // appear; both are shown as eight asterisks.
                Assert.DoesNotContain("clave-smtp", texto);
                Assert.DoesNotContain("Password=sa", texto);
            }
        }

        [Fact]
        public void ClientesYProveedoresSoloSeInsertanLosFaltantes()
        {
            Entorno.Sql("INSERT INTO cli_clientes (idecli, nombre_compania, nomcli) VALUES ('800100200', 'Nombre Propio', 'Pedro')");
            File.WriteAllText(Archivo, @"{
                ""1"": [{""nit"": 800100200, ""nombre_cliente"": ""Otro Nombre"", ""nombre_vendedor"": ""Ana""},
                        {""nit"": 800100201, ""nombre_cliente"": ""Cliente Nuevo"", ""nombre_vendedor"": ""Luis"", ""telefono"": ""3004445566"", ""direccion"": ""Cl 10 # 20-30""},
                        {""nit"": 800100201, ""nombre_cliente"": ""Repetido"", ""nombre_vendedor"": ""Otro""}],
                ""5"": [{""nit"": 800100200, ""nombre_cliente"": ""Ya Es Cliente""},
                        {""nit"": 900500600, ""nombre_cliente"": ""Proveedor Uno"", ""nombre_vendedor"": ""Marta"", ""telefono"": ""6011234567"", ""direccion"": ""Av 68 # 1-1""}]}");

            // Clients are synced before suppliers, so supplier 800100200, already a client, is not
            // inserted again.
            Sincronizar("WMSClientes_Click", "WMSProveedores_Click");

            var filas = Entorno.Consultar("SELECT idecli, nombre_compania, nomcli, celcli, dircli, codciu FROM cli_clientes ORDER BY idecli")
                .AsEnumerable().Select(Fila);
            // Existing client 800100200 keeps its own name and contact, and the second 800100201
            // entry is ignored. New rows get codciu BOG. The supplier's nombre_vendedor Marta does
            // not reach nomcli, while the client's Luis does.
            Assert.Equal(new[]
            {
                "800100200|Nombre Propio|Pedro|||",
                "800100201|Cliente Nuevo|Luis|3004445566|Cl 10 # 20-30|BOG",
                "900500600|Proveedor Uno||6011234567|Av 68 # 1-1|BOG"
            }, filas);
        }

        [Fact]
        public void ErrorDeLaSincronizacionQuedaRegistrado()
        {
            // The log table is emptied so that Rows[0] below can only be a message from this sync.
            Entorno.Sql("DELETE FROM env_logfacturaelectronica");
            // La bodega responde con error (500) a sus propios datos dañados.
            File.WriteAllText(Archivo, "{");

            Sincronizar("WMSClientes_Click");

            Assert.Contains("Error no controlado WMSClientes", (string)Entorno.Consultar("SELECT mensaje FROM env_logfacturaelectronica").Rows[0][0]);
        }

        [Fact]
        public void ProductoTomaElCodigoDelProveedorO1049()
        {
            Entorno.Sql("INSERT INTO cli_clientes (idecli, nombre_compania) VALUES ('900500600', 'Proveedor Uno')");
            Entorno.Sql("INSERT INTO inv_producto (codigo, nombre, precio, codcliprov) VALUES ('P-001', 'Nombre Propio', 10, 77)");
            File.WriteAllText(Archivo, @"{""2"": [
                {""nit"": 123456789, ""codigo"": ""P-001"", ""descripcion"": ""Otro Nombre"", ""Costo_x_unidad"": 999},
                {""nit"": 900500600, ""codigo"": ""P-002"", ""descripcion"": ""Caja nueva"", ""cod_en_prov"": """", ""Costo_x_unidad"": 1500.5, ""costo_und_venta"": 9003, ""und_venta"": 6, ""empaque"": 4},
                {""nit"": 123456789, ""codigo"": ""P-003"", ""descripcion"": ""Sin proveedor"", ""cod_en_prov"": ""Z9"", ""Costo_x_unidad"": 200, ""costo_und_venta"": 2400, ""und_venta"": 12, ""empaque"": 1}]}");

            // P-001 already exists, so only its codcliprov changes, from 77 to 1049, because nit
            // 123456789 is not a client; its name and price stay. New products take precio from
            // Costo_x_unidad, cantidad from und_venta, costo from costo_und_venta and upc from
            // cod_en_prov, plus codcli 1049 and udm 3. unidadmedida is empaque X und_venta, so
            // empaque 4 and und_venta 6 give "4X6".
            Sincronizar("WMSProductos_Click");

            int proveedor = Codcli("900500600");
            var filas = Entorno.Consultar("SELECT codigo, nombre, precio, codcli, upc, cantidad, costo, udm, codcliprov, unidadmedida FROM inv_producto ORDER BY codigo")
                .AsEnumerable().Select(Fila);
            Assert.Equal(new[]
            {
                "P-001|Nombre Propio|10.00||||||1049|",
                "P-002|Caja nueva|1500.50|1049||6.00|9003.00|3|" + proveedor + "|4X6",
                "P-003|Sin proveedor|200.00|1049|Z9|12.00|2400.00|3|1049|1X12"
            }, filas);
        }
    }
}
