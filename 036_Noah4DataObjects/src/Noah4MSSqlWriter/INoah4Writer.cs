/*
 * Declares the contract for a writer that takes Noah4DataObjects records one kind at a time. It
 * has one Put method per record type, from users and patients through sessions and actions to
 * unbound action references. It also has prepare and finish steps, database creation,
 * delete-and-compact, and a settable identity-insert flag.
 */
namespace Noah4MSSqlWriter
{
    internal interface INoah4Writer
    {
        void PrepareWriter();                                                  

        void PutUser(Noah4DataObjects.User user);                                    

        void PutUserSetup(Noah4DataObjects.UserSetup usersetup);                      

        void PutPatient(Noah4DataObjects.Patient patient);                            

        void PutSession(Noah4DataObjects.Session session);                            

        void PutAction(Noah4DataObjects.Action action);                               

        void PutActionReference(Noah4DataObjects.ActionReference actionreference);    

        void PutPatientSetup(Noah4DataObjects.PatientSetup patientsetup);             

        void PutUnBoundAction(Noah4DataObjects.UnboundAction unboundaction);          

        void PutUnBoundActionReference(Noah4DataObjects.UnboundActionReference unboundactionreference);  

        void FinishWriter();

        void CreateDatabase();

        void DeleteAndCompact();

        bool IdentityInsertOn { get; set; }
    }
}
