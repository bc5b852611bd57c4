/*
 * Exposes one WCF operation that builds a CexperData from a document type, document number and
 * plate, then returns its ExperienceCode wrapped in a serializable ExperinceCode reply.
 */
using System.ServiceModel;
using Tools;
using AppEngine.Data;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Data.SqlQueryBuilder;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using Galterex.Modules.CalculateExperience;
using System.ServiceModel.Activation;

/// <summary>
/// Descripción breve de Calcu
/// </summary>
[ServiceContract]

public class Experience
{
    public class ExperinceCode
    {
        public string codigoExperiencia { get; set; }
    }

    [OperationContract]
   
    public ExperinceCode GetExperiece(string docType, string docNumber, string plateNumber)
    {
        ExperinceCode experience = new ExperinceCode();
        // All lookup work happens inside CexperData. The three strings are not checked here, so
        // empty or null values pass straight through.
        CexperData cexperData = new CexperData(docType, docNumber, plateNumber);
        experience.codigoExperiencia = cexperData.ExperienceCode;
        return experience;
    }
}
