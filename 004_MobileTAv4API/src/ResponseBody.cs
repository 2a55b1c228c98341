/*
 * Plain response shapes for the API: ResponseBody pairs an integer code with a message,
 * ResponseObject carries a success flag, message, untyped payload and re-authentication flag, and
 * TestDTO holds two identifiers.
 */
using System;
using System.Collections.Generic;

namespace MobileTAv4.API
{
    public class TestDTO
    {
        public string employeeId { get; set; }
        public int organizationId { get; set; }
    }
    public class ResponseBody
    {
        private int _returnCode;
        public int returnCode
        {
            get
            {
                return this._returnCode;
            }
            set
            {
                this._returnCode = value;
            }
        }
        public string returnMessage { get; set; }
    }
    public class ResponseObject
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public Object Data { get; set; }
        public bool NeedAuthen { get; set; }
        public bool HasData
        {
            get
            {
                if (Data == null)
                {
                    return false;
                }
                else
                {
                    // Only the non-generic ICollection count is checked: null or an empty array or
                    // list gives false, while a string or any other non-collection object gives
                    // true.
                    if(Data is System.Collections.ICollection && (Data as System.Collections.ICollection).Count <= 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                
            }
        }
    }
}
