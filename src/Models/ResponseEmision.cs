/*
 * Result model of a document emission: flags, identifiers, QR and document number, links to the
 * PDF, XML and ZIP, and lists of validation errors and status codes. It has no logic, and several
 * fields that could hold one value are typed as lists of strings.
 */
using System.Collections.Generic;

namespace SendEmailDelay.Models
{
    public class ResponseEmision
    {
        public bool isSuccess { get; set; }
        public bool isDuplicateDocumentRequest { get; set; }
        public string requestId { get; set; }
        public IList<string> shortRequestId { get; set; }
        public IList<string> fileNameInteroperability { get; set; }
        public string UUID { get; set; }
        public string QR { get; set; }
        public string documentNumber { get; set; }
        public string LDF { get; set; }
        public string URL { get; set; }
        public IList<string> UBL { get; set; }
        public string UrlPdf { get; set; }
        public string UrlXml { get; set; }
        public string UrlZip { get; set; }
        public string AckXml { get; set; }
        public IList<string> AckNumber { get; set; }
        public string pdfFileName { get; set; }
        public string xmlFileName { get; set; }
        public IList<string> validatingErrorMessages { get; set; }
        public IList<string> dianStatusCode { get; set; }
    }
}
