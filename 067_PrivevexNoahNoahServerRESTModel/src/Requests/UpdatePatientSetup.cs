/*
 * Request body carrying the patient setup as a single string.
 */
using System;

namespace Privevex.Noah.NoahServerRESTModel.Requests
{
    public class UpdatePatientSetup
    {
        public String PatientSetup { get; set; }
    }
}
