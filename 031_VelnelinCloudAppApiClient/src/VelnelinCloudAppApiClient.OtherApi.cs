using Velnelin.Cloud.Common.Public;
namespace Velnelin.Cloud.App.ApiClient
{
    

    public partial class VelnelinCloudAppApiClient : ApiClientBase,IVelnelinCloudAppApiClient
    {
        public async System.Threading.Tasks.Task UpdateClient(int clientId)
        {
            return;
        }
        public async System.Threading.Tasks.Task DeleteClient(int clientId)
        {
            return;
        }

        public async System.Threading.Tasks.Task<Velnelin.Cloud.Common.Public.Model.ClientVO> GetClient(int? clientId = 0)
        {
            return null;
        }

        public async System.Threading.Tasks.Task UpdateApplication(int applicationId)
        {
            return;
        }

        public async System.Threading.Tasks.Task DeleteApplication(int applicationId)
        {
            return ;
        }

        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.ApplicationVO> GetApplication(int applicationId)
        {
            return null;
        }

        public async System.Threading.Tasks.Task UpdateBuildStrategy(int buildStrategyId)
        {
            return;
        }

        public async System.Threading.Tasks.Task DeleteBuildStrategy(int buildStrategyId)
        {
            return;
        }

        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.BuildStrategyVO> GetBuildStrategy(int buildStrategyId)
        {
             return null;
        }

        public async System.Threading.Tasks.Task UpdateRuntimeStrategy(int runtimeStrategyId)
        {
              return;
        }

        public async System.Threading.Tasks.Task DeleteRuntimeStrategy(int runtimeStrategyId)
        {
            return;
        }

        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.RuntimeStrategyVO> GetRuntimeStrategy(int runtimeStrategyId)
        {
            return null;
        }

        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.Runtime> GetRuntime(string runtimeId, string versionId)
        {
            return null;
        }

        public async System.Threading.Tasks.Task DeleteRuntime(string runtimeId, string versionId)
        {
             return;
        }

        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.RuntimeVO> RuntimeFindOne(string ID)
        {
            return null;
        }

        public async System.Threading.Tasks.Task UpdateRuntime(int runtimeId)
        {
             return;
        }

        public async System.Threading.Tasks.Task DeleteRuntime(int runtimeId)
        {
            return;
        }

        public async System.Threading.Tasks.Task<Velnelin.Cloud.App.Public.Model.RuntimeVO> GetRuntime(int runtimeId)
        {
            return null;
        }
    }
}
