using Galterex.Process.Data;
using Galterex.Services;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.Text;
using ARLConsultaAfiliado;
using AppEngine.Web;
using Tools;

/// <summary>
/// Descripción breve de ConsultaAfiliado
/// </summary>
[ServiceContract(Namespace = "https://ws.provider.example/srv/ARL", Name = "ConsultaAfiliado")]
[ServiceBehavior(Namespace = "https://ws.provider.example/srv/ARL")]
public class ConsultaAfiliado : SOAPServiceBase
{

    [OperationContract]
    [ServiceKnownType(typeof(InvalidTokenResult))]
    [ServiceKnownType(typeof(AfiliadoInfoResult))]
    [ServiceKnownType(typeof(ErrorResult))]
    public Galterex.Services.Response ExisteAfiliado(string doc_afiliado, string doc_empresa)
    {

        // Token check comes first so no query or log entry happens for a rejected token.
        if (!HaveTokenValid())
        {
            return new InvalidTokenResult();
        }

        ARLTools.AffiliateInfo info = ARLTools.QueryAffiliate(doc_afiliado, doc_empresa);

        Response response;



        MemoryStream mem = new MemoryStream();
        
        // An empty query_error is the success signal from QueryAffiliate.
        if (string.IsNullOrEmpty(info.query_error))
        {
            AfiliadoInfoResult prd = new AfiliadoInfoResult();
            prd.FirstName = info.first_name;
            prd.LastName = info.last_name;
            prd.FullName = info.first_name + " " + info.last_name;
            prd.Company = info.company_name;
            prd.Exist = true;

            response = prd;

            // The response is serialized here only to store its XML text in the query log.
            DataContractSerializer productoSerializer = new DataContractSerializer(typeof(AfiliadoInfoResult));
            productoSerializer.WriteObject(mem, prd);
        }
        else
        {
            ErrorResult prd = new ErrorResult();

            prd.ErrorDescription = info.query_error;

            // Exact text match; any other error keeps the default 500.
            if(info.query_error == "NOT FOUND")
            {
                prd.ResultCode = 404;
            }

            response = prd;

            DataContractSerializer productoSerializer = new DataContractSerializer(typeof(ErrorResult));
            productoSerializer.WriteObject(mem, prd);
        }
        // The log is written after the response is built, so a log failure surfaces as a fault
        // instead of a result.
        string result = Encoding.UTF8.GetString(mem.ToArray());
        ARLTools.RegisterLog(this.GetIPAddress(), doc_afiliado, doc_empresa, this.CurrentToken, result);

        return response;
    }

    [OperationContract]
    [ServiceKnownType(typeof(InvalidTokenResult))]
    [ServiceKnownType(typeof(IncapacidadInfoResult))]
    [ServiceKnownType(typeof(ErrorResult))]
    public Galterex.Services.Response ConsultaIncapacidad(string doc_afiliado, string doc_empresa, string date_ini, string date_fin)
    {
        if (!HaveTokenValid())
        {
            return new InvalidTokenResult();
        }

        DateTime start, end;

        try
        {
            start = Tools.Text.ToDate(date_ini);
            end = Tools.Text.ToDate(date_fin);
        }
        catch (Exception ex)
        {
            // Parse failures return early and are never logged.
            return new ErrorResult() { Exist = false, ErrorDescription = "Error en conversión de fechas. Formato requerido yyyy-MM-dd. " + ex.Message };
        }

        bool exist = false;

        try
        {
            exist = ARLTools.QueryDisability(doc_afiliado, doc_empresa, start, end);
        }
        catch (Exception ex)
        {
            // Query errors also skip the log entry.
            return new ErrorResult() { Exist = false, ErrorDescription = ex.Message };
        }
        

        Response response = new IncapacidadInfoResult() { Exist = exist };

        DataContractSerializer productoSerializer = new DataContractSerializer(typeof(IncapacidadInfoResult));
        MemoryStream mem = new MemoryStream();
        productoSerializer.WriteObject(mem, response);

        string result = Encoding.UTF8.GetString(mem.ToArray());
        // This overload records the requested date range alongside the result.
        ARLTools.RegisterLog(this.GetIPAddress(), doc_afiliado, doc_empresa,start,end, this.CurrentToken, result);


        return response;
    }
}
