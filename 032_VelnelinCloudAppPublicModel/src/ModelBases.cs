namespace Velnelin.Cloud.App.Public.Model
{
    public class ActionPublicDataContent { }

    public class ManufacturerBase { }

    public class PatientIdentificationBase { }

    public class PatientSetupBase { }
}
