/*
 * Paging request in which PageIndex defaults to 1 and PageSize to 10; the setters store any value
 * without range checks.
 */
using System;

namespace SendEmailDelay.Models
{
    public class RequestFolio
    {
        private Int32 _PageIndex=1;
        public Int32 PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }

        }
        private Int32 _PageSize = 10;
        public Int32 PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }

        }
    }
}
