namespace Privevex.Noah.NoahServerRESTModel.NoahDataObjects
{
    // The REST model's objects under the names of the server's data objects (NoahDataObjects), as
    // the client maps them.
    public class Patient : NoahServerRESTModel.Patient { }
    public class User : NoahServerRESTModel.User { }
    public class Action : NoahServerRESTModel.Action { }
    public class FastView : NoahServerRESTModel.FastView { }
    public class UnBoundAction : NoahServerRESTModel.UnBoundAction { }
    public class HIPAALogRec : HIPAALogRecord { }
    public class LicenseInfo : NoahServerRESTModel.LicenseInfo { }
    public class DataProcessingAgreement : NoahServerRESTModel.DataProcessingAgreement { }
    public class AcceptDataProcessingAgreement : NoahServerRESTModel.AcceptDataProcessingAgreement { }
}
