/*
 * Same shape as DeletePatientIdentification: an integer manufacturer id and an identification
 * string.
 */
using System;

namespace Privevex.Noah.NoahServerRESTModel.Requests
{
    public class UpdatePatientIdentification
    {
        public int ManufacturerId { get; set; }
        public String Identification { get; set; }
    }
}
