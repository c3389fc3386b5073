namespace Privevex.Noah.Cloud.Model
{
   public enum BatchJobStatusType 
   { 
        NeverExecuted = 1,  
        Initializing = 2,  
        Running = 3,  
        Successful = 4,  
        Failed = 5, }
}
namespace Privevex.Noah.Cloud.Model
{
   public enum ConnectionStatusType 
   { 
        Connected = 1,  
        Disconnected = 2, }
}
namespace Privevex.Noah.Cloud.Model
{
   public enum ProvisionStatusType 
   { 
        Unknown = 1,  
        Activating = 2,  
        Active = 3,  
        Expired = 4, }
}
