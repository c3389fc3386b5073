/*
 * Request body pairing an integer manufacturer id with an identification string.
 */
using System;

namespace Privevex.Noah.NoahServerRESTModel.Requests
{
    public class DeletePatientIdentification
    {
        public int ManufacturerId { get; set; }
        public String Identification { get; set; }
    }
}
