// Stand-in for the Crystal Reports runtime (a report renderer, not served by any registry): only the
// members the program's report classes use. The .rpt layouts are not part of the program, so
// Export writes a plain one-page-per-60-lines PDF that lists the data rows given to SetDataSource.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Text;

namespace CrystalDecisions.Shared
{
    /// <summary>
    /// Mirrors only a few Crystal Reports types. The real ExportFormatType and
    /// ExportDestinationType offer many more formats and destinations, but here only
    /// PortableDocFormat to DiskFile gets through Export.
    /// </summary>
    public enum ExportFormatType { NoFormat, PortableDocFormat }
    public enum ExportDestinationType { NoDestination, DiskFile }
    public class DiskFileDestinationOptions { public string DiskFileName { get; set; } }
    public class RequestContext { }

    public class ExportOptions
    {
        public ExportFormatType ExportFormatType { get; set; }
        public ExportDestinationType ExportDestinationType { get; set; }
        public object DestinationOptions { get; set; }
    }
}

namespace CrystalDecisions.ReportSource
{
    public static class CachedReportConstants
    {
        public static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromMinutes(6);
    }

    public interface ICachedReport
    {
        bool IsCacheable { get; set; }
        bool ShareDBLogonInfo { get; set; }
        TimeSpan CacheTimeOut { get; set; }
        CrystalDecisions.CrystalReports.Engine.ReportDocument CreateReport();
        string GetCustomizedCacheKey(CrystalDecisions.Shared.RequestContext request);
    }
}

namespace CrystalDecisions.CrystalReports.Engine
{
    using CrystalDecisions.Shared;

    public class Section { }

    public class ReportDefinition
    {
        public List<Section> Sections { get; } = new List<Section>();
    }

    public class ReportDocument : Component
    {
        private DataTable datos;
        public ExportOptions ExportOptions { get; } = new ExportOptions();
        public ReportDefinition ReportDefinition { get; } = new ReportDefinition();
        public virtual string ResourceName { get; set; }
        public virtual string FullResourceName { get; set; }
        public virtual bool NewGenerator { get; set; }

        public void SetDataSource(DataTable dataTable) { datos = dataTable; }

        /// <summary>
        /// The real Export renders the report's layout into the chosen format. This one throws
        /// InvalidOperationException unless the format is PDF and the destination is a disk file.
        /// It writes only the resource name (or the type name) and each row's non-byte[] columns as
        /// "name: value" lines, 60 lines per page.
        /// </summary>
        public void Export()
        {
            var destino = ExportOptions.DestinationOptions as DiskFileDestinationOptions;
            if (ExportOptions.ExportFormatType != ExportFormatType.PortableDocFormat
                || ExportOptions.ExportDestinationType != ExportDestinationType.DiskFile || destino == null)
                throw new InvalidOperationException("Only PDF export to a disk file is supported.");
            var lineas = new List<string> { ResourceName ?? GetType().Name };
            if (datos != null)
                foreach (DataRow fila in datos.Rows)
                {
                    lineas.Add("");
                    foreach (DataColumn columna in datos.Columns)
                        if (!(fila[columna] is byte[]))
                            lineas.Add(columna.ColumnName + ": " + fila[columna]);
                }
            File.WriteAllBytes(destino.DiskFileName, Pdf(lineas));
        }

        public void Close() { datos = null; }

        private static byte[] Pdf(List<string> lineas)
        {
            var objetos = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" };
            var paginas = new List<int>();
            for (int i = 0; i < lineas.Count || i == 0; i += 60)
            {
                var texto = new StringBuilder("BT /F1 9 Tf 40 800 Td 12 TL\n");
                for (int j = i; j < Math.Min(i + 60, lineas.Count); j++)
                    texto.Append('(').Append(lineas[j].Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '\n");
                texto.Append("ET");
                objetos.Add("<< /Length " + Encoding.GetEncoding(1252).GetByteCount(texto.ToString()) + " >>\nstream\n" + texto + "\nendstream");
                objetos.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (objetos.Count) + " 0 R >>");
                paginas.Add(objetos.Count);
            }
            objetos[1] = "<< /Type /Pages /Count " + paginas.Count + " /Kids [" + string.Join(" ", paginas.ConvertAll(p => p + " 0 R")) + "] >>";
            var salida = new MemoryStream();
            var cp = Encoding.GetEncoding(1252);
            Action<string> escribir = s => { var b = cp.GetBytes(s); salida.Write(b, 0, b.Length); };
            escribir("%PDF-1.4\n");
            var posiciones = new List<long>();
            for (int k = 0; k < objetos.Count; k++)
            {
                posiciones.Add(salida.Position);
                escribir((k + 1) + " 0 obj\n" + objetos[k] + "\nendobj\n");
            }
            long xref = salida.Position;
            escribir("xref\n0 " + (objetos.Count + 1) + "\n0000000000 65535 f \n");
            foreach (var p in posiciones) escribir(p.ToString("D10") + " 00000 n \n");
            escribir("trailer\n<< /Size " + (objetos.Count + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return salida.ToArray();
        }
    }

    public class ReportClass : ReportDocument { }
}
