/*
 * Data-contract record of a job id with its pending and queued counts.
 */
using System.Runtime.Serialization;

namespace NoahWebIntegration
{
    [DataContract] public class JobStatus
    {
        [DataMember] public string jobid; 
        [DataMember] public int pending; 
        [DataMember] public int queued; 
    }
}
