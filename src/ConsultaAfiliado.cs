/*
 * SOAP service that exposes the affiliate and disability checks to token holders. Each operation
 * first checks the caller's token through the base class and returns InvalidTokenResult, with no
 * record, when it fails. It then calls ARLTools for the lookup. Results that reach the end of an
 * operation are serialized with DataContractSerializer to a UTF-8 string. That string goes to
 * ARLTools.RegisterLog with the caller's IP and token, so the stored record holds the same message
 * that is returned.
 */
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

        if (!HaveTokenValid())
        {
            return new InvalidTokenResult();
        }

        // Connection failures come back as query_error text rather than exceptions. Other database
        // exceptions from QueryAffiliate are not caught here.
        ARLTools.AffiliateInfo info = ARLTools.QueryAffiliate(doc_afiliado, doc_empresa);

        Response response;



        MemoryStream mem = new MemoryStream();
        
        // An empty query_error means success. FullName is the first and last names joined by one
        // space.
        if (string.IsNullOrEmpty(info.query_error))
        {
            AfiliadoInfoResult affiliate = new AfiliadoInfoResult();
            affiliate.FirstName = info.first_name;
            affiliate.LastName = info.last_name;
            affiliate.FullName = info.first_name + " " + info.last_name;
            affiliate.Company = info.company_name;
            affiliate.Exist = true;

            response = affiliate;

            DataContractSerializer serializer = new DataContractSerializer(typeof(AfiliadoInfoResult));
            serializer.WriteObject(mem, affiliate);
        }
        else
        {
            ErrorResult error = new ErrorResult();

            error.ErrorDescription = info.query_error;

            // NOT FOUND becomes 404. Any other error text keeps the 500 set by the ErrorResult
            // constructor.
            if(info.query_error == "NOT FOUND")
            {
                error.ResultCode = 404;
            }

            response = error;

            DataContractSerializer serializer = new DataContractSerializer(typeof(ErrorResult));
            serializer.WriteObject(mem, error);
        }
        // The serializer writes UTF-8 by default, so decoding the buffer yields the message text
        // that is stored with the record.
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
            // A parse failure on either date becomes an ErrorResult that quotes the expected
            // yyyy-MM-dd format and the exception message. Nothing is recorded for it.
            start = Tools.Text.ToDate(date_ini);
            end = Tools.Text.ToDate(date_fin);
        }
        catch (Exception ex)
        {
            return new ErrorResult() { Exist = false, ErrorDescription = "Error en conversión de fechas. Formato requerido yyyy-MM-dd. " + ex.Message };
        }

        bool exist = false;

        try
        {
            // QueryDisability logs and rethrows. Here the exception message becomes the
            // ErrorDescription, and the method returns without calling RegisterLog.
            exist = ARLTools.QueryDisability(doc_afiliado, doc_empresa, start, end);
        }
        catch (Exception ex)
        {
            return new ErrorResult() { Exist = false, ErrorDescription = ex.Message };
        }
        

        Response response = new IncapacidadInfoResult() { Exist = exist };

        DataContractSerializer serializer = new DataContractSerializer(typeof(IncapacidadInfoResult));
        MemoryStream mem = new MemoryStream();
        serializer.WriteObject(mem, response);

        string result = Encoding.UTF8.GetString(mem.ToArray());
        // This overload stores the parsed window with the record instead of the current time.
        ARLTools.RegisterLog(this.GetIPAddress(), doc_afiliado, doc_empresa,start,end, this.CurrentToken, result);


        return response;
    }
}
