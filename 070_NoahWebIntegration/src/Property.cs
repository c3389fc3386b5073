/*
 * Data-contract name/value string pair used for serialization.
 */
using System.Runtime.Serialization;

namespace NoahWebIntegration
{
    [DataContract] public class Property
    {
        [DataMember] public string Name; 
        [DataMember] public string Value; 
    }
}
