/*
 * Paged result holding ItemsFolio entries together with the page number, page size, total item
 * count and total pages; it contains only properties.
 */
using System;
using System.Collections.Generic;

namespace SendEmailDelay.Models
{
    public class ResponseFolio
    {
        public IList<ItemsFolio> items { get; set; }
        public int pageNumber { get; set; }
        public int pageSize { get; set; }
        public int totalItemCount { get; set; }
        public int totalPages { get; set; }
        public IList<object> additionalItems { get; set; }
    }

    /// <summary>
    /// One numbering range: its approbation number and dates, prefix, range bounds and current
    /// value, document type, and branch and process codes. Dates and bounds are strings, except
    /// createdOnDate, so comparing them needs parsing first.
    /// </summary>
    public class ItemsFolio
    {
        public string approbationNumber { get; set; }
        public string approbationStartingDate { get; set; }
        public string approbationEndingDate { get; set; }
        public string id { get; set; }
        public string prefix { get; set; }
        public string startingAt { get; set; }
        public string endingAt { get; set; }
        public string stringStartingAt { get; set; }
        public string stringEndingAt { get; set; }
        public string current { get; set; }
        public bool isAutomatic { get; set; }
        public string documentTypeCode { get; set; }
        public string documentTypePrefix { get; set; }
        public IList<string> processCodes { get; set; }
        public IList<string> branchCodes { get; set; }
        public bool enabled { get; set; }
        public string keyControl { get; set; }
        public string documentType { get; set; }
        public DateTime createdOnDate { get; set; }
    }
}
